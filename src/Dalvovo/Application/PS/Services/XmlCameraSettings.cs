/*
 * XML-bound camera settings: a CameraConfig name that falls back to a fixed default when unset,
 * and a ClippingPlanes element with Near and Far attributes.
 */
using System.Xml.Serialization;

namespace Dalvovo.Application.PS.Services
{
    public class XmlCameraSettings
    {
        [XmlElement("CameraConfig")]
        public string _CameraConfig;
        [XmlIgnore]  // This is ignored during serialization
        public string CameraConfig 
        {
            get { return _CameraConfig ?? "OneScreen_LogicCameraSettings"; }
            set { _CameraConfig = value; }
        }
        
        /// <summary>
        /// Stays null when the element is absent; a missing attribute leaves its value 0.
        /// </summary>
        [XmlElement("ClippingPlanes")]
        public ClippingPlanes ClippingPlanes { get; set; }
        
    }
    
    public class ClippingPlanes
    {
        [XmlAttribute("Near")]
        public float Near { get; set; }

        [XmlAttribute("Far")]
        public float Far { get; set; }
    }
}
