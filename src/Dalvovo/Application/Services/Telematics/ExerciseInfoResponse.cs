/*
 * Maps the EXERCISE_INFO_RESPONSE JSON object onto C# names: return code, message and
 * TM_FILE_PATH, which the telematic service's ExercisePath returns.
 */
using Newtonsoft.Json;

namespace Dalvovo.Application.Services.Telematics
{
    public class ExerciseInfoResponseWrapper
    {
        [JsonProperty("EXERCISE_INFO_RESPONSE")]
        public ExerciseInfoResponse Response { get; set; }
    }

    public class ExerciseInfoResponse
    {
        [JsonProperty("RETURN_CODE")]
        public int ReturnCode { get; set; }

        [JsonProperty("RETURN_MESSAGE")]
        public string ReturnMessage { get; set; }

        [JsonProperty("TM_FILE_PATH")]
        public string FilePath { get; set; }
    }

}
