using System.Collections.Generic;
using System.Xml.Serialization;
using Dalvovo.Application.PI.Replay.Core;

namespace Dalvovo.Application.Managers.Product
{
    /// <summary>
    /// The product description read from ProductInfo.xml: the sceneries and environment options on
    /// offer, sound, the input player and the replay limits.
    /// </summary>
    [XmlRoot("ProductInfo")]
    public class ProductInfo
    {
        [XmlArray("SceneryAvailable")]
        [XmlArrayItem("Scenery")]
        public List<string> SceneryAvailable { get; set; } = new List<string>();

        [XmlElement("EnvironmentAvailability")]
        public EnvironmentAvailability EnvironmentAvailability { get; set; } = new EnvironmentAvailability();

        [XmlElement("SoundSettings")]
        public SoundSettings SoundSettings { get; set; }

        [XmlElement("InputPlayerName")]
        public string InputPlayerName { get; set; }

        /// <summary>
        /// The Rewired custom controller of the cabin the stations are fitted with.
        /// </summary>
        [XmlElement("InputControllerName")]
        public string InputControllerName { get; set; } = "Babel";

        [XmlElement("ReplaySettings")]
        public ReplayInfo ReplaySettings { get; set; } = new ReplayInfo();
    }

    public class SoundSettings
    {
        /// <summary>
        /// Linear volume, 1 being full volume.
        /// </summary>
        [XmlElement("MasterVolume")]
        public float MasterVolume { get; set; } = 1f;
    }
}
