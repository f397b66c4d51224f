/*
 * Checks a server certificate by its subject public key information; the signature matches
 * HttpClientHandler's ServerCertificateCustomValidationCallback, where returning true accepts the
 * certificate.
 */
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Finetuner.Helpers
{
    public interface IServerCertificateValidator
    {
        bool ValidateSubjectPublicKeyInformation(HttpRequestMessage sender, X509Certificate2 cert, X509Chain chain, SslPolicyErrors sslPolicyErrors);
    }
}
