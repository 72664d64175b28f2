// Stand-in for UnityEngine.Networking.CertificateHandler (Unity's web requests): the base a web
// request asks whether a server's certificate is accepted; the base accepts none.
namespace UnityEngine.Networking
{
    public class CertificateHandler
    {
        protected virtual bool ValidateCertificate(byte[] certificateData) => false;
    }
}
