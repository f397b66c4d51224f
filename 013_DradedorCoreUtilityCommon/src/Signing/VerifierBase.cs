/*
 * Base for verifiers: subclasses supply Verify, and VerifyAndRemoveSignature splits a signed
 * message and checks it.
 */
using System;
using Dradedor.Core.Utility.Common.Contracts.Signing;

namespace Dradedor.Core.Utility.Common.Signing
{
    abstract class VerifierBase : IVerifier
    {
        protected readonly int signatureSizeBytes;

        public abstract void Verify(byte[] message, byte[] signature);

        protected VerifierBase(int signatureSizeBytes)
        {
            this.signatureSizeBytes = signatureSizeBytes;
        }

        public virtual int SignatureSizeBytes()
        {
            return signatureSizeBytes;
        }

        public virtual byte[] VerifyAndRemoveSignature(byte[] messageWithSignature)
        {
            // The split point is the total length minus SignatureSizeBytes(), so the trailing
            // bytes form the signature; Verify returns nothing, so the message comes back whenever
            // it returns normally.
            var (message, signature) =
                ByteUtility.Split(messageWithSignature, messageWithSignature.Length - SignatureSizeBytes());

            Verify(message, signature);

            return message;
        }
    }
}
