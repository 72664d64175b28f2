/*
 * JSON shapes for the simulator listing: the wrapper reads the GET_SIMULATORS_RESPONSE object,
 * holding simulators identified by serial number and HWID with a return code and message.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dalvovo.Application.Services.Telematics
{
    [Serializable]
    public class Simulator
    {
        public string SERIAL_NUMBER { get; set; }
        public string HWID { get; set; }
    }

    [Serializable]
    public class GetSimulatorsResponse
    {
        public List<Simulator> SIMULATORS { get; set; }
        public int RETURN_CODE { get; set; }
        public string RETURN_MESSAGE { get; set; }
    }

    [Serializable]
    public class GetSimulatorsResponseWrapper { 
        [JsonProperty("GET_SIMULATORS_RESPONSE")]
        public GetSimulatorsResponse Response { get; set; }
    }

}
