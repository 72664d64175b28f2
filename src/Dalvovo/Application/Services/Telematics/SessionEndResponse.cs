/*
 * Maps the SESSION_END_RESPONSE JSON object, which carries only a return code and message.
 */
using Newtonsoft.Json;

namespace Dalvovo.Application.Services.Telematics
{
    public class SessionEndResponseWrapper
    {
        [JsonProperty("SESSION_END_RESPONSE")]
        public SessionEndResponse Response { get; set; }
    }

    public class SessionEndResponse
    {
        [JsonProperty("RETURN_CODE")]
        public int ReturnCode { get; set; }

        [JsonProperty("RETURN_MESSAGE")]
        public string ReturnMessage { get; set; }
    }
}
