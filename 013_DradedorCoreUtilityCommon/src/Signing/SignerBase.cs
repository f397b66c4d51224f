/*
 * Base for signers: subclasses supply CreateSignature, and AppendSignature returns the message
 * followed by its signature, with the size passed at construction reported unchanged.
 */
using System.Linq;
using Dradedor.Core.Utility.Common.Contracts.Signing;

namespace Dradedor.Core.Utility.Common.Signing
{
    abstract class SignerBase : ISigner
    {
        protected readonly int signatureSizeBytes;

        public abstract byte[] CreateSignature(byte[] message);

        protected SignerBase(int signatureSizeBytes)
        {
            this.signatureSizeBytes = signatureSizeBytes;
        }

        public virtual int SignatureSizeBytes()
        {
            return signatureSizeBytes;
        }

        public virtual byte[] AppendSignature(byte[] message)
        {
            // Signs the message as given, then places the signature after it.
            var signature = CreateSignature(message);

            return ByteUtility.Concat(message, signature);
        }
    }
}
