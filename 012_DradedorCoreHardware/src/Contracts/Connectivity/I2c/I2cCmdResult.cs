using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Contracts.Connectivity.I2c
{
	/// <summary>
	/// Result of an I2C command. Data is empty when the command returned nothing.
	/// </summary>
	public class I2cCmdResult
	{
		public I2cCmdResult(byte[] data)
		{
			// The array is copied, so the caller cannot change the result later. A null array is
			// stored as null and not as empty.
			this.Data = (byte[])data?.Clone();
		}

		/// <summary>
		/// Used for commands that return no data, such as writes.
		/// </summary>
		public I2cCmdResult()
		{
			this.Data = Optional<byte[]>.Empty;
		}

		/// <summary>
		/// 	Gets the data returned in the query.
		/// </summary>
		/// <value>
		/// 	The data in the query.
		/// </value>
		public Optional<byte[]> Data { get; }
	}
}
