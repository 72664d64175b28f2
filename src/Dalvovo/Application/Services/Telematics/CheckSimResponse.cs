/*
 * Newtonsoft.Json models for a sim-check reply. The wrapper reads the object under the top-level
 * CHECK_SIM_RESPONSE key, and each inner property binds to the upper-case JSON field named in its
 * attribute, so renaming a C# property leaves the wire format unchanged.
 */
using Newtonsoft.Json;

namespace Dalvovo.Application.Services.Telematics
{
    [System.Serializable]
    public class CheckSimResponse
    {
        [JsonProperty("ACTIVE")] public string Active { get; set; }
        [JsonProperty("UPDATE")] public string Update { get; set; }
        /// <summary>
        /// AuthenticationType and ReturnCode are the only integer fields; every other field,
        /// including ACTIVE and UPDATE, stays a string.
        /// </summary>
        [JsonProperty("AUTHENTICATION_TYPE")] public int AuthenticationType { get; set; }
        [JsonProperty("BATCH")] public string Batch { get; set; }
        [JsonProperty("INTERNAL_VERSION")] public string InternalVersion { get; set; }
        [JsonProperty("AGXLicense")] public string AGXLicense { get; set; }
        [JsonProperty("RETURN_CODE")] public int ReturnCode { get; set; }
        [JsonProperty("RETURN_MESSAGE")] public string ReturnMessage { get; set; }
        [JsonProperty("SW_TYPES")] public string SoftwareTypes { get; set; }
        [JsonProperty("CONFIG_PARAMETER")] public string ConfigParameter { get; set; }
        [JsonProperty("SERIAL_NUMBER")] public string SerialNumber { get; set; }
        [JsonProperty("HWID")] public string HWID { get; set; }
        [JsonProperty("CUSTOMER_SN")] public string CustomerSn { get; set; }
    }

    public class CheckSimResponseWrapper
    {
        [JsonProperty("CHECK_SIM_RESPONSE")] public CheckSimResponse Response { get; set; }
    }
}
