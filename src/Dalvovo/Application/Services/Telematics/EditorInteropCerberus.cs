/*
 * Fills SimInfo with fixed values instead of calling any external service, taking only the
 * hardware ID and the customer serial from the configured telematic info.
 */
using Dalvovo.Application.Core;
using Dalvovo.Application.Managers.Errors;
using UnityEngine;

namespace Dalvovo.Application.Services.Telematics
{
    public class EditorInteropCerberus : InteropCerberus
    {
        private TelematicInfo _telematicInfo;

        public EditorInteropCerberus(IErrorManager errorManager, ApplicationInfo applicationInfo, TelematicInfo telematicInfo) : base(errorManager, applicationInfo)
        {
            _telematicInfo = telematicInfo;
        }

        public override bool Initialize()
        {
            // Always succeeds. The serial gets a random suffix from the integer Random.Range(1000,
            // 9999), whose upper bound is exclusive, so suffixes run from 1000 to 9998, for
            // example SN-EDITOR-4127.
            SimInfo = new CheckSimResponse
            {
                HWID = _telematicInfo.SimInfo.HWID,
                SerialNumber = $"SN-EDITOR-{Random.Range(1000, 9999)}",
                CustomerSn = _telematicInfo.SimInfo.CustomerSn,
                ReturnCode = 0,
                ReturnMessage = "Mock",
                Active = "YES",
                Update = "NONE",
                AuthenticationType = 1,
                Batch = "BATCH-DEBUG",
                InternalVersion = "vDEBUG",
                AGXLicense = "MOCK-LICENSE",
                SoftwareTypes = "DEFAULT",
                ConfigParameter = "{}"
            };
            return true;
        }

        /// <summary>
        /// Nothing to release, since Initialize opens no resources.
        /// </summary>
        public override void Shutdown()
        {

        }
    }
}
