/*
 * Replay settings that ReplayManager deserializes from XML, with defaults for any element the file
 * leaves out.
 */
using System.Xml.Serialization;

namespace Dalvovo.Application.PI.Replay.Core
{
    [XmlRoot("ReplayInfo")]
    public class ReplayInfo
    {
        /// <summary>
        /// The XML element maps to this public field; the property below is marked XmlIgnore so the
        /// element is not serialized twice.
        /// </summary>
        [XmlElement("FilePath")] public string filePath;

        [XmlIgnore]
        public string FilePath
        {
            // Falls back to a fixed default path when the XML has no FilePath element.
            get => filePath ?? "C:/Projects/dravibex/tellador/Replays/Replay_20250120_174305.bin";
            set => filePath = value;
        }

        [XmlElement("MaximunSizeFolder")] public double MaximunSizeFolder { get; set; }
        [XmlElement("EnableLoop")] public bool EnableLoop { get; set; } = true;

        [XmlElement("MaximunTimeRecording")] public double MaximunTimeRecording { get; set; } = 1800;
    }
}
