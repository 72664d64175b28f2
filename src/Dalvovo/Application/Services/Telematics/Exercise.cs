/*
 * JSON shapes for the exercise listing: the wrapper reads the GET_EXERCISES_RESPONSE object, which
 * carries the exercise list with a return code and message, while unannotated properties bind
 * under their own upper-case names.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dalvovo.Application.Services.Telematics
{
    [Serializable]
    public class Exercise
    {
        public string EXERCISE_ID { get; set; }
        public string NAME { get; set; }
        public string DESCRIPTION { get; set; }
        public string FILE_PATH { get; set; }
    }

    [Serializable]
    public class GetExercisesResponse
    {
        public List<Exercise> EXERCISES { get; set; }
        public int RETURN_CODE { get; set; }
        public string RETURN_MESSAGE { get; set; }
    }

    [Serializable]
    public class GetExercisesResponseWrapper
    {
        [JsonProperty("GET_EXERCISES_RESPONSE")]
        public GetExercisesResponse Response { get; set; }
    }

}
