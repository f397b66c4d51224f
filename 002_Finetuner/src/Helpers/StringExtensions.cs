using System;
using System.Linq;

namespace Finetuner.Helpers
{
    public static class StringExtensions
    {
        /// <summary>
        /// Upper-cases only the first character; "abc" gives "Abc" and the rest is left as is. Null
        /// and empty input throw rather than returning the input.
        /// </summary>
        public static string FirstCharToUpper(this string input)
        {
            switch (input)
            {
                case null: throw new ArgumentNullException(nameof(input));
                case "": throw new ArgumentException(@"input cannot be empty", nameof(input));
                default: return input.First().ToString().ToUpper() + input.Substring(1);
            }
        }
    }

    /// <summary>
    /// Pins server certificates per hostname: a connection to a pinned host is accepted only if
    /// some certificate in its chain has a SHA-256 hash of its SubjectPublicKeyInfo in that host's
    /// set.
    /// </summary>
    public class SubjectPublicKeyInformationValidator : IServerCertificateValidator
    {
        
        private System.Collections.Generic.IList<HostnameRootCertSubjectPublicKeyInfoHashes> urlPinnedCertificates;

        public SubjectPublicKeyInformationValidator(System.Collections.Generic.IList<HostnameRootCertSubjectPublicKeyInfoHashes> urlPinnedCertificates)
        {
            this.urlPinnedCertificates = urlPinnedCertificates;
        }

        /// <summary>
        /// Checks if the certificate fulfils the pinning rules.
        /// For each URL has to be at least one root certificate matching the corresponding Public Key of the SubjectPublicKeyInfo, specified in the urlPinnedCertificates.
        /// </summary>
        public bool ValidateSubjectPublicKeyInformation(System.Net.Http.HttpRequestMessage sender, System.Security.Cryptography.X509Certificates.X509Certificate2 cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Pinning only narrows the platform checks; any ordinary TLS error rejects the
            // connection before hashes are compared.
            if (sslPolicyErrors != System.Net.Security.SslPolicyErrors.None)
            {
                return false;
            }

            // for security reason use the default generated hostname
            var hostname = sender.RequestUri.Host;

            // Hostnames are compared exactly, so a stored entry must hold the bare host without
            // scheme, port or path.
            var hostnameRootCertSubjectPublicKeyInfoHashes = urlPinnedCertificates.FirstOrDefault(x => x.Hostname == hostname);

            if(hostnameRootCertSubjectPublicKeyInfoHashes != null)
            {
                // if it is built an error can occur -> build has to be called at least once to work
                if(chain.ChainElements.Count == 0)
                {
                    chain.Build(cert);
                }

                // Every chain element is tried, leaf and intermediates included, so a pin on any
                // of them accepts the connection.
                foreach (var chainElement in chain.ChainElements)
                {
                    var certSubjectPublicKeyInfoHash = GetSubjectPublicKeyInfoHash(chainElement.Certificate);
                    // Both sides are compared in lower case: the stored set is lowered on
                    // construction and the computed hex here.
                    if(hostnameRootCertSubjectPublicKeyInfoHashes.ValidRootCertSubjectPublicKeyInfoHashes.Contains(certSubjectPublicKeyInfoHash.ToLower()))
                    {
                        return true;
                    }
                }

                return false;
            }

            // no validation for this hostname
            return true;
        }

        /// <summary>
        /// Get the Hash for the SubjectPublicKeyInfo of a X509 certificate
        /// </summary>
        private string GetSubjectPublicKeyInfoHash(System.Security.Cryptography.X509Certificates.X509Certificate2 x509Cert)
        {
            // The hash covers the whole DER-encoded SubjectPublicKeyInfo, tag and length included,
            // so a renewed certificate with the same key still matches.
            var subjectPublicKeyInfoRaw = GetSubjectPublicKeyInfoRaw(x509Cert);
            byte[] hashByteArray;

            using (var sha256 = new System.Security.Cryptography.SHA256Managed())
            {
                hashByteArray = sha256.ComputeHash(subjectPublicKeyInfoRaw);
            }

            // The result is upper-case hex without separators, 64 characters for SHA-256.
            string hash = ByteArrayToString(hashByteArray);

            return hash;
        }

        /// <summary>
        /// Get the raw SubjectPublicKeyInfo from an X509 certificate
        /// </summary>
        private byte[] GetSubjectPublicKeyInfoRaw(System.Security.Cryptography.X509Certificates.X509Certificate2 x509Cert)
        {
            // Walks the DER structure in order; each AsnNext call removes one element from the
            // front of tmpBuffer, so the sequence of skips must match the field order of the
            // certificate.
            var tbsCertificate = x509Cert.GetRawCertData();

            //TBSCertificate
            var tmpBuffer = AsnNext( ref tbsCertificate, true );
            // The outer certificate is unwrapped, its first element (the TBS certificate) is taken
            // whole and then unwrapped to reach its fields.
            byte[] buffer = AsnNext( ref tmpBuffer, false );
            tmpBuffer = AsnNext( ref buffer, true );

            //version
            AsnNext( ref tmpBuffer, false );

            //serialNumber
            AsnNext( ref tmpBuffer, false );

            //signature algorithm
            AsnNext( ref tmpBuffer, false );

            //issuer
            AsnNext( ref tmpBuffer, false );

            //validity
            AsnNext( ref tmpBuffer, false );

            //CSR details
            AsnNext( ref tmpBuffer, false );

            //SubjectPublicKeyInfo
            byte[] subjectPublicKeyInfoRaw = AsnNext( ref tmpBuffer, false );

            return subjectPublicKeyInfoRaw;
        }

        /// <summary>
        /// Get the next element from an ASN encoded buffer
        /// </summary>
        private byte[] AsnNext( ref byte[] buffer, bool unwrap )
        {
            // A buffer shorter than a tag and length byte is returned as is and the caller's
            // buffer is emptied.
            if ( buffer.Length < 2 )
            {
                var res = buffer;
                buffer = new byte[0];
                return res;
            }
            int offset = 0;
            byte type = buffer[offset];
            offset ++;
            int length = buffer[offset];
            offset ++;
            int lenLen = 1;

            // Long-form length: the low bits give the count of following length bytes, read
            // big-endian. For 0x82 0x01 0x0A the length is 0x010A = 266 and lenLen becomes 3 after
            // the increment.
            if ( length >= 128 )
            {
                lenLen = length & 0x0F;
                length = 0;

                for ( int i = 0; i < lenLen; i++ )
                {
                    length = ( length << 8 ) + buffer[2 + i];
                    offset ++;
                }
                lenLen ++;
            }
            int start;
            int len;
            // unwrap returns only the content; otherwise tag, length bytes and content are
            // returned together so the element stays valid DER.
            if ( unwrap )
            {
                start = 1 + lenLen;
                len = length;
            }
            else
            {
                start = 0;
                len = 1 + lenLen + length;
            }

            var result = new byte[len];
            Array.Copy( buffer, start, result, 0, len );

            // What remains after the element becomes the new buffer, which is how the caller
            // advances.
            var residual = new byte[buffer.Length - ( start + len )];
            if ( residual.Length > 0 )
                Array.Copy( buffer, start + len, residual, 0, residual.Length );

            buffer = residual;
            return result;
        }

        /// <summary>
        /// Returns a hex string for a byte array
        /// </summary>
        private string ByteArrayToString(byte[] byteArray)
        {
            return BitConverter.ToString(byteArray).Replace("-", "");
        }
    }

    /// <summary>
    /// Stores Hostname and a list of Root Certificate SubjectPublicKeyInformation Hashes
    /// for the pinning validation, that it is allowed to call this URL
    /// </summary>
    public class HostnameRootCertSubjectPublicKeyInfoHashes
    {
        public HostnameRootCertSubjectPublicKeyInfoHashes(string hostname, System.Collections.Generic.HashSet<string> validRootCertSubjectPublicKeyInfoHashes)
        {
            this.Hostname = hostname;

            if(Hostname.StartsWith("https://"))
            {
                Hostname = Hostname.Remove(0, "https://".Length);
            }

            // Hashes are stored lower-case so that lookups against the lowered computed hash
            // ignore the case of the configured values.
            this.ValidRootCertSubjectPublicKeyInfoHashes = new System.Collections.Generic.HashSet<string>(validRootCertSubjectPublicKeyInfoHashes.Select(x=>x.ToLower()));
        }

        public string Hostname { get; }

        public System.Collections.Generic.HashSet<string> ValidRootCertSubjectPublicKeyInfoHashes { get; }
    }


}
