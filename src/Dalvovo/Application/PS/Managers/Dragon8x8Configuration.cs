using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using File = System.IO.File;

namespace Dalvovo.Application.PS.Managers
{
    /// <summary>
    /// Configuration provide by XML config file.
    /// </summary>
    [XmlRoot("Dragon8x8Configuration")]
    public class Dragon8x8Configuration
    {
        /// <summary>
        /// Toggle to determine if uses Dragon8x8 SM server
        /// </summary>
        [XmlElement]
        public bool SMManagerEnabled { get; set; }
        
        /// <summary>
        /// Toggle to determine if Dragon 8x8 SM manager must write Logs 
        /// </summary>
        [XmlElement]
        public bool SMWriteLog { get; set; }
        
        /// <summary>
        /// Dragon 8x8 SM reading url
        /// </summary>
        [XmlElement]
        public string SMURLIn { get; set; } = "http://localhost";
        
        /// <summary>
        /// Dragon 8x8 SM writing url
        /// </summary>
        [XmlElement]
        public string SMURLOut { get; set; } = "http://localhost";
        
        /// <summary>
        /// Dragon 8x8 SM reading port
        /// </summary>
        [XmlElement]
        public int SMPortIn { get; set; } = 5000;
        
        /// <summary>
        /// Dragon 8x8 SM writing port
        /// </summary>
        [XmlElement]
        public int SMPortOut { get; set; } = 5001;
        
        /// <summary>
        /// Dragon 8x8 SM Getting values path for endpoint
        /// </summary>
        [XmlElement]
        public string SMPathIn { get; set; } = "";
        
        /// <summary>
        /// Dragon 8x8 SM Setting values path for endpoint
        /// </summary>
        [XmlElement]
        public string SMPathOut { get; set; } = "";
        
        /// <summary>
        /// Interval (seconds) time to check csm updates
        /// </summary>
        [XmlElement]
        public float Interval { get; set; } = 0.1f;
        
        /// <summary>
        /// Model available cameras  
        /// </summary>
        [XmlArray("CameraConfigurations"), XmlArrayItem("Camera")]
        public CameraConfiguration[] CameraConfigurations { get; set; }
    }
    
    /// <summary>
    /// Camera configuration to support Head Mounted Display SM show.
    /// </summary>
    public class CameraConfiguration
    {
        /// <summary>
        /// Camera Id.
        /// </summary>
        [XmlAttribute]
        public int Id { get; set; }
        
        /// <summary>
        /// Camera label.
        /// </summary>
        [XmlAttribute]
        public string Label { get; set; }

        /// <summary>
        /// Infrared support. (0: no support / 1: support)
        /// </summary>
        [XmlAttribute]
        public int SupportIR { get; set; }
        
        /// <summary>
        /// Allow all operations (0: Read Only / 1: All operations allowed)
        /// </summary>
        [XmlAttribute]
        public int AllowOperations { get; set; }
    }
}
