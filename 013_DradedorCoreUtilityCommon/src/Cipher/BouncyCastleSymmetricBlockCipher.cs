/*
 * Wraps a Bouncy Castle block engine so callers can encrypt or decrypt a whole byte array in one
 * call. The constructor only stores the engine factory, key, IV, mode and padding. Every Encrypt
 * or Decrypt call goes through SetupCipher, which builds a fresh engine, wraps it for the chosen
 * mode and padding, and initialises it for the required direction. As a result, no cipher state
 * carries over between calls.
 */
using System;
using Dradedor.Core.Utility.Common.Contracts.Cipher;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace Dradedor.Core.Utility.Common.Cipher
{
    internal class BouncyCastleSymmetricBlockCipher : SymmetricBlockCipherBase
    {
        private readonly byte[] _key;
        private readonly byte[] _initialisationVector;
        private readonly BlockCipherMode _mode;
        private readonly BlockPaddingMode _padding;
        /// <summary>
        /// Invoked once per SetupCipher call, so each operation starts from a new engine.
        /// </summary>
        private readonly Func<IBlockCipher> _cipherCreator;

        public BouncyCastleSymmetricBlockCipher(Func<IBlockCipher> cipherCreator, int blockSizeBits, byte[] key, byte[] initialisationVector, BlockCipherMode mode, BlockPaddingMode padding)
            : base(blockSizeBits)
        {
            _key = key;
            _initialisationVector = initialisationVector;
            _mode = mode;
            _padding = padding;
            _cipherCreator = cipherCreator;
        }

        public override byte[] Encrypt(byte[] plainText)
        {
            var cipher = SetupCipher(encrypt: true);

            // GetOutputSize leaves room for padding: with PKCS7 and a 16-byte block, 20 bytes of
            // plaintext give a 32-byte buffer.
            var buffer = new byte[cipher.GetOutputSize(plainText.Length)];
            var length = cipher.ProcessBytes(plainText, buffer, 0);
            cipher.DoFinal(buffer, length);

            return buffer;
        }

        public override byte[] Decrypt(byte[] cipherText)
        {
            var cipher = SetupCipher(encrypt: false);

            var buffer = new byte[cipher.GetOutputSize(cipherText.Length)];
            var length = cipher.ProcessBytes(cipherText, buffer, 0);
            // DoFinal strips the padding and returns how many bytes it wrote, so length ends up as
            // the true plaintext size.
            length += cipher.DoFinal(buffer, length);

            // The buffer was sized for the full ciphertext, for example 32 bytes that decrypt to
            // 20, so it is cut down to length.
            if (length < buffer.Length)
            {
                // Truncate padding
                var nb = new byte[length];
                Array.Copy(buffer, nb, length);
                buffer = nb;
            }

            return buffer;
        }

        private IBufferedCipher SetupCipher(bool encrypt)
        {
            var cipher = _cipherCreator.Invoke();

            switch (_mode)
            {
                case BlockCipherMode.CBC:
                    // CBC chains blocks using the IV, while ECB uses the engine directly.
                    cipher = new CbcBlockCipher(cipher);
                    break;
                case BlockCipherMode.ECB:
                    break;
            }

            IBufferedCipher bufferedCipher = null;
            switch (_padding)
            {
                case BlockPaddingMode.None:
                    bufferedCipher = new BufferedBlockCipher(cipher);
                    break;
                case BlockPaddingMode.PKCS7:
                    bufferedCipher = new PaddedBufferedBlockCipher(cipher, new Pkcs7Padding());
                    break;
                case BlockPaddingMode.ANSIX923:
                    bufferedCipher = new PaddedBufferedBlockCipher(cipher, new X923Padding());
                    break;
                case BlockPaddingMode.ISO10126:
                    bufferedCipher = new PaddedBufferedBlockCipher(cipher, new ISO10126d2Padding());
                    break;
                case BlockPaddingMode.Zeros:
                    bufferedCipher = new PaddedBufferedBlockCipher(cipher, new ZeroBytePadding());
                    break;
                default:
                    // Raised on each Encrypt or Decrypt call, because padding is only checked
                    // here.
                    throw new NotSupportedException("Not supported padding mode provided on construction.");
            }

            ICipherParameters parameters = new KeyParameter(_key);
            // Without an IV, only the key is passed to Init.
            if (_initialisationVector != null) parameters = new ParametersWithIV(parameters, _initialisationVector);
            bufferedCipher.Init(encrypt, parameters);

            return bufferedCipher;
        }
    }
}
