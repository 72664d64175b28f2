/*
 * Certificate hook for Unity web requests that parses the raw certificate data and returns whether
 * an X509 chain can be built for it.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.Networking;

namespace Dalvovo.Application.PS.Managers
{
    /// <summary>
    /// Certificate handler that accepts certificates with a valid chain.
    /// </summary>
    public class MyCertificateHandler : CertificateHandler
    {
        protected override bool ValidateCertificate(byte[] certificateData)
        {
            // Null or empty data is rejected before any parsing.
            if (certificateData == null || certificateData.Length == 0)
            {
                return false;
            }

            try
            {
                // The using blocks dispose both the certificate and the chain once the result is
                // known.
                using (var certificate = new X509Certificate2(certificateData))
                using (var chain = new X509Chain())
                {
                    return chain.Build(certificate);
                }
            }
            catch (CryptographicException)
            {
                // Certificate bytes that cannot be parsed raise CryptographicException, and that
                // counts as rejection.
                return false;
            }
        }
    }
}
