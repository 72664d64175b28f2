using System.Xml.Serialization;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PS.Services;

namespace Dalvovo.Application.Core
{
    [XmlRoot("ApplicationInfo")]
    public class ApplicationInfo
    {
        /// <summary>
        /// Each default is kept when its element is missing from the XML, and it is also the
        /// fallback if the file fails to load.
        /// </summary>
        [XmlElement("ProfileMode")]
        public string ProfileMode { get; set; } = "NONE";
        
        [XmlElement("ProductID")]
        public string ProductID { get; set; } = "SIMESCOP";
        
        [XmlElement("Language")]
        public string Language { get; set; } = "ES-ES";

        /// <summary>
        /// Where the stations send their broadcasts. When the element is missing, the code's own
        /// broadcast address is used.
        /// </summary>
        [XmlElement("BroadcastAddress")]
        public string BroadcastAddress { get; set; }

        /// <summary>
        /// A simulator station's screens, camera configuration and adjustable camera parameters,
        /// which its sessions take. Each one that is missing is left unset.
        /// </summary>
        [XmlElement("HardwardSettings")]
        public HardwardSettings HardwardSettings { get; set; }

        [XmlElement("CameraSettings")]
        public XmlCameraSettings CameraSettings { get; set; }

        [XmlArray("CameraParameters"), XmlArrayItem("CameraParameter")]
        public CameraParametersEnum[] CameraParameters { get; set; }
    }
}
