// Stand-in for SMKCerberusSRA.Net (the licence server client). There is no licence server
// here, so it refuses every check: whatever it is asked, the answer is a CHECK_SIM_RESPONSE
// with a non-zero RETURN_CODE and the reason in RETURN_MESSAGE.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SMKCerberusSRA.Net
{
    public class Cerberus
    {
        public const int NoLicence = 1;
        public const int BadRequest = 2;

        /// <summary>
        /// Answers a {"GET_SIMULATOR_INFORMATION_REQUEST":{PRODUCT_MODEL, PROFILE_MODE, SW_VERSION}}
        /// request with the refusal for that product and profile.
        /// </summary>
        public string checkSim(string request)
        {
            var code = BadRequest;
            var message = "Licence check refused: the request is not a simulator information request.";
            try
            {
                if (JObject.Parse(request)["GET_SIMULATOR_INFORMATION_REQUEST"] is JObject body)
                {
                    code = NoLicence;
                    message = $"Licence check refused: no licence for {body["PRODUCT_MODEL"]} ({body["PROFILE_MODE"]}, " +
                              $"version {body["SW_VERSION"]}) on this machine, no licence server is reachable.";
                }
            }
            catch (JsonException)
            {
            }

            return new JObject { ["CHECK_SIM_RESPONSE"] = new JObject { ["RETURN_CODE"] = code, ["RETURN_MESSAGE"] = message } }
                .ToString(Formatting.None);
        }
    }
}
