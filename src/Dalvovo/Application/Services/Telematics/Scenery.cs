/*
 * JSON shapes for the scenery listing: the wrapper reads the GET_SCENERIES_RESPONSE object, which
 * holds the scenery list with a return code and message; ID and NAME bind under their own names.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dalvovo.Application.Services.Telematics
{
    [Serializable]
    public class Scenery
    {
        public string ID { get; set; }
        public string NAME { get; set; }
    }

    [Serializable]
    public class GetSceneriesResponse
    {
        public List<Scenery> SCENERIES { get; set; }
        public int RETURN_CODE { get; set; }
        public string RETURN_MESSAGE { get; set; }
    }

    [Serializable]
    public class GetSceneriesResponseWrapper
    {
        [JsonProperty("GET_SCENERIES_RESPONSE")]
        public GetSceneriesResponse Response { get; set; }
    }

}
