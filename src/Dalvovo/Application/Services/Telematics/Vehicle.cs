/*
 * JSON shapes for the vehicle listing: the wrapper reads the GET_VEHICLES_RESPONSE object, holding
 * vehicles with ID and NAME plus a return code and message.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dalvovo.Application.Services.Telematics
{
    [Serializable]
    public class Vehicle
    {
        public string ID { get; set; }
        public string NAME { get; set; }
    }

    [Serializable]
    public class GetVehiclesResponse
    {
        public List<Vehicle> VEHICLES { get; set; }
        public int RETURN_CODE { get; set; }
        public string RETURN_MESSAGE { get; set; }
    }

    [Serializable]
    public class GetVehiclesResponseWrapper
    {
        [JsonProperty("GET_VEHICLES_RESPONSE")]
        public GetVehiclesResponse Response { get; set; }
    }

}
