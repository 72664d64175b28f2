/*
 * JSON shapes for the session listing: the wrapper reads the GET_SESSIONS_RESPONSE object, which
 * holds the session list with a return code and message. Every session field, including ids, the
 * date and the begin and end times, is a string, so deserializing does no date or number parsing,
 * and these values reach callers exactly as the JSON text gave them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dalvovo.Application.Services.Telematics
{
    [Serializable]
    public class Session
    {
        public string SESSION_ID { get; set; }
        public string MISSION_ID { get; set; }
        public string DATE { get; set; }
        public string BEGIN_TIME { get; set; }
        public string END_TIME { get; set; }
        public string STUDENT_ID { get; set; }
        public string STUDENT_NAME { get; set; }
        public string EXERCISE_ID { get; set; }
        public string EXERCISE_NAME { get; set; }
        public string SERIAL_NUMBER_SIM { get; set; }
    }

    [Serializable]
    public class GetSessionsResponse
    {
        public List<Session> SESSIONS { get; set; }
        public int RETURN_CODE { get; set; }
        public string RETURN_MESSAGE { get; set; }
    }

    [Serializable]
    public class GetSessionsResponseWrapper
    {
        [JsonProperty("GET_SESSIONS_RESPONSE")]
        public GetSessionsResponse Response { get; set; }
    }

}
