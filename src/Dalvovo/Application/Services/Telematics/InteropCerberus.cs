using System;
using Newtonsoft.Json;
using SMKCerberusSRA.Net;
using Dalvovo.Application.Core;
using Dalvovo.Application.Managers.Errors;
using UnityEngine;

namespace Dalvovo.Application.Services.Telematics
{
    /// <summary>
    /// Interoperability component built on top of SMKCerberusSRA.
    /// </summary>
    public class InteropCerberus : TelematicInterop
    {
        /// <summary>
        /// Remains null until CheckSim gets return code 0. A failed check does not clear a value
        /// set by an earlier successful check.
        /// </summary>
        public CheckSimResponse SimInfo { get; protected set; } = null;

        // SMKCerberusSRA object that implements the cerberus services
        private Cerberus _cerberus = null;
        
        public InteropCerberus(IErrorManager errorManager, ApplicationInfo applicationInfo)
            : base(errorManager, applicationInfo)
        {
        }

        /// <summary>
        /// Initializes the cerberus services.
        /// </summary>
        public virtual bool Initialize()
        {
            // If construction fails, the error is raised through the error manager and the method
            // returns false instead of throwing. Callers must check the result.
            try
            {
                _cerberus = new Cerberus();
            }
            catch (Exception e)
            {
                var errorDescription = $"[{this}] Error initializing cerberus: {e.Message}.";
                _errorManager.RaiseError(7, 0, errorDescription);
                return false;
            }

            // Initial request: check HWID and serial number
            return CheckSim();
        }

        /// <summary>
        /// Checks the telematics SIM status.
        /// It populates the SimInfo structure with the validated data.
        /// </summary>
        private bool CheckSim()
        {
            var requestStr = GetRequest();
            var response = _cerberus.checkSim(requestStr);

            var data = JsonConvert.DeserializeObject<CheckSimResponseWrapper>(response);
            // Only return code 0 counts as success. Any other code is raised as error 7 with the
            // service's own message, and the method returns false.
            if (data.Response.ReturnCode == 0)
            {
                SimInfo = data.Response;
                Debug.Log($"[{this}] SimInfo: {SimInfo.SerialNumber} / {SimInfo.HWID}");
                return true;
            }

            _errorManager.RaiseError(7, 0, data.Response.ReturnMessage);
            Debug.LogError($"[{this}] Error in cerberus response: {data.Response.ReturnMessage}");
            return false;
        }

        /// <summary>
        /// Generates the JSON-formatted request string.
        /// </summary>
        private string GetRequest()
        {
            var productModel = _applicationInfo.ProductID;
            var profileMode = _applicationInfo.ProfileMode;
            var version = UnityEngine.Application.version;

            // The anonymous type's property names become the JSON keys, so renaming them changes
            // the request format. Example:
            // {"GET_SIMULATOR_INFORMATION_REQUEST":{"PRODUCT_MODEL":...,"PROFILE_MODE":...,"SW_VERSION":...}}.
            var request = new
            {
                GET_SIMULATOR_INFORMATION_REQUEST = new
                {
                    PRODUCT_MODEL = productModel,
                    PROFILE_MODE = profileMode,
                    SW_VERSION = version
                }
            };

            var requestStr = JsonConvert.SerializeObject(request);

            return requestStr;
        }

        /// <summary>
        /// Shuts down the interoperability.
        /// </summary>
        public override void Shutdown()
        {
            // SimInfo is kept. Only Initialize creates a new service object.
            _cerberus = null;
        }
    }
}
