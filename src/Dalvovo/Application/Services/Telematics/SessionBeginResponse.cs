/*
 * Maps the SESSION_BEGIN_RESPONSE JSON object: return code, message and the new session id, which
 * is kept as a string.
 */
using Newtonsoft.Json;

namespace Dalvovo.Application.Services.Telematics
{
    public class SessionBeginResponseWrapper
    {
        [JsonProperty("SESSION_BEGIN_RESPONSE")]
        public SessionBeginResponse Response { get; set; }
    }

    public class SessionBeginResponse
    {
        [JsonProperty("RETURN_CODE")]
        public int ReturnCode { get; set; }

        [JsonProperty("RETURN_MESSAGE")]
        public string ReturnMessage { get; set; }

        [JsonProperty("SESSION_ID")]
        public string SessionId { get; set; }
    }

}
