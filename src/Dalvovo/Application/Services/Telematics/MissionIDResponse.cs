/*
 * Maps the MISSION_ID_RESPONSE JSON object: return code, message and the mission id, read here as
 * an int.
 */
using Newtonsoft.Json;

namespace Dalvovo.Application.Services.Telematics
{
    public class MissionIDResponseWrapper
    {
        [JsonProperty("MISSION_ID_RESPONSE")]
        public MissionIDResponse Response { get; set; }
    }

    public class MissionIDResponse
    {
        [JsonProperty("RETURN_CODE")]
        public int ReturnCode { get; set; }

        [JsonProperty("RETURN_MESSAGE")]
        public string ReturnMessage { get; set; }

        [JsonProperty("MISSION_ID")]
        public int MissionId { get; set; }
    }

}
