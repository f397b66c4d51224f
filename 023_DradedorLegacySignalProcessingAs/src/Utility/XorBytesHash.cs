/*
 * Computes a one-byte checksum by XOR-ing each input byte into a running value. That value starts
 * at the constructor's byte, and Initialize resets it to that byte.
 */
using System.Security.Cryptography;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Utility
{
	internal class XorBytesHash : HashAlgorithm
	{
		private readonly byte initialValue;
		private byte currentHashValue;

		public XorBytesHash(byte initialValue)
		{
			currentHashValue = initialValue;
			this.initialValue = initialValue;
		}

		public override void Initialize()
		{
			currentHashValue = initialValue;
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			for (var i = ibStart; i < ibStart + cbSize; i++)
				currentHashValue = (byte) (currentHashValue ^ array[i]);
		}

		protected override byte[] HashFinal()
		{
			HashValue = new[] {currentHashValue};
			return HashValue;
		}
	}
}
