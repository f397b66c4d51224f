/*
 * Converts RSA key parameters between an XML form with base64-encoded elements and RSAParameters,
 * and wraps parsed parameters as an RsaSecurityKey for the JWT builder and validator. Parsing
 * reads the child elements of an RSAKeyValue root by name and ignores unknown ones, while writing
 * emits all eight elements in a fixed order. Missing or empty elements parse to null arrays, and
 * null arrays are written as empty elements, so a public-only key round-trips with empty private
 * parts.
 */
using System;
using System.Security.Cryptography;
using System.Xml;
using Microsoft.IdentityModel.Tokens;

namespace Welsarex.Asgard.Backend.Jwt {

    public class RsaKeyHelpers {

        public static RsaSecurityKey LoadKey(string keyXml, bool includePrivateParameters = false) {
            var keyParams = FromXmlString(keyXml);
            var key = new RsaSecurityKey(keyParams);
            return key;
        }

        public static RSAParameters FromXmlString(string xmlString) {
            RSAParameters parameters = new RSAParameters();

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external entities and DTD references in the input are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlString);

            // The root must be named exactly RSAKeyValue, case-sensitive; otherwise a plain
            // Exception is thrown, while malformed XML already fails in LoadXml.
            if (xmlDoc.DocumentElement.Name.Equals("RSAKeyValue")) {
                foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes) {
                    switch (node.Name) {
                        case "Modulus": parameters.Modulus = GetNodeValue(node); break;
                        case "Exponent": parameters.Exponent = GetNodeValue(node); break;
                        case "P": parameters.P = GetNodeValue(node); break;
                        case "Q": parameters.Q = GetNodeValue(node); break;
                        case "DP": parameters.DP = GetNodeValue(node); break;
                        case "DQ": parameters.DQ = GetNodeValue(node); break;
                        case "InverseQ": parameters.InverseQ = GetNodeValue(node); break;
                        case "D": parameters.D = GetNodeValue(node); break;
                    }
                }
            }
            else {
                throw new Exception("Invalid XML RSA key.");
            }

            return parameters;
        }

        static byte[] GetNodeValue(XmlNode node) {
            // Empty or missing text maps to null rather than to an empty array, and invalid base64
            // throws FormatException.
            return string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
        }

        /// <summary>
        /// Converts full RSA key parameters into an XML string.
        /// </summary> 
        public static string ToXmlString(RSAParameters parameters) {
            return string.Format(
                "<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent><P>{2}</P><Q>{3}</Q>" +
                    "<DP>{4}</DP><DQ>{5}</DQ><InverseQ>{6}</InverseQ><D>{7}</D></RSAKeyValue>",
                ConvertValueToBase64(parameters.Modulus),
                ConvertValueToBase64(parameters.Exponent),
                ConvertValueToBase64(parameters.P),
                ConvertValueToBase64(parameters.Q),
                ConvertValueToBase64(parameters.DP),
                ConvertValueToBase64(parameters.DQ),
                ConvertValueToBase64(parameters.InverseQ),
                ConvertValueToBase64(parameters.D));
        }

        static string ConvertValueToBase64(byte[] value) {
            // Null becomes an empty string, which GetNodeValue reads back as null.
            return value != null ? Convert.ToBase64String(value) : string.Empty;
        }
    }
}
