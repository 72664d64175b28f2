/*
 * Telematic configuration holding a debug flag, the simulator's identity and prepared lists of
 * students, exercises, sessions, sceneries, vehicles and simulators. Its attributes name XML
 * elements, but the telematic service reads it with Newtonsoft JSON, which ignores them and binds
 * by property names. When Debug is true, the service passes this object to the editor interop
 * classes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalvovo.Application.Services.Telematics
{
    [Serializable]
    [XmlRoot("TelematicInfo")]
    public class TelematicInfo
    {
        [XmlElement("Debug")]
        public bool Debug { get; set; }

        [XmlElement("SimInfo")]
        public SimInfo SimInfo { get; set; }

        [XmlArray("Students"), XmlArrayItem("Student")]
        public List<Student> Students { get; set; }

        [XmlArray("Exercises"), XmlArrayItem("Exercise")]
        public List<Exercise> Exercises { get; set; }

        [XmlArray("Sessions"), XmlArrayItem("Session")]
        public List<Session> Sessions { get; set; }

        [XmlArray("Sceneries"), XmlArrayItem("Scenery")]
        public List<Scenery> Sceneries { get; set; }

        [XmlArray("Vehicles"), XmlArrayItem("Vehicle")]
        public List<Vehicle> Vehicles { get; set; }

        [XmlArray("Simulators"), XmlArrayItem("Simulator")]
        public List<Simulator> Simulators { get; set; }
    }

    [Serializable]
    public class SimInfo
    {
        [XmlElement("HWID")]
        public string HWID { get; set; }

        [XmlElement("SerialNumber")]
        public string SerialNumber { get; set; }

        [XmlElement("CustomerSn")]
        public string CustomerSn { get; set; }
    }
}
