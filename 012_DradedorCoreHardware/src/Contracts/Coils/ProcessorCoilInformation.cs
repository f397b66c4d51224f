using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;

namespace Dradedor.Core.Hardware.Contracts.Coils
{
	/// <summary>
	///		Holds basic information about a processor coil.
	/// </summary>
	public class ProcessorCoilInformation: IDeviceInformation
    {
		/// <summary>
		///		Initializes a new instance of the <see cref="ProcessorCoilInformation"/> class.
		/// </summary>
		/// <param name="type">The type of the device.</param>
		/// <param name="coilId">The identifier of this processor coil instance.</param>
		/// <param name="serialNumber">The product's serial number.</param>
		/// <param name="revision">The product's revision number.</param>
		/// <param name="integrated">Has this coil an integrated processor coil.</param>
		public ProcessorCoilInformation(ProcessorCoilType type, int coilId, int serialNumber, int revision, bool integrated = false)
		{
			// The type is not kept as its own field. It lives in the descriptor, and Type reads it
			// back from there.
			this.SerialNumber = serialNumber;
			this.Revision = revision;
			this.Id = coilId;
			this.Integrated = integrated;
			// This cast in Type relies on the descriptor always being a CoilDeviceDescriptor,
			// which holds because only this constructor sets it.
			this.DeviceDescriptor = new CoilDeviceDescriptor(type);
		}

		/// <summary>
		///		Gets the processor coil type.
		/// </summary>
		/// <value>
		///		A value of the <see cref="ProcessorCoilType"/> enumeration type.
		/// </value>
		public ProcessorCoilType Type => ((CoilDeviceDescriptor) this.DeviceDescriptor).CoilType;

		/// <summary>
		///		Gets the identifier of the processor coil instance.
		/// </summary>
		/// <value>
		///		Unique identifier.
		/// </value>
		public int Id { get; }

		/// <summary>
		///		Gets whether the coil is integrated.
		/// </summary>
		/// <value>
		///		Integrated flag.
		/// </value>
		public bool Integrated { get; }

		/// <summary>
		///		Gets the product's serial number.
		/// </summary>
		/// <value>
		///		Product's serial number.
		/// </value>
		public int SerialNumber { get; }

		/// <summary>
		///		Gets the product's revison number.
		/// </summary>
		/// <value>
		///		The revision number.
		/// </value>
		public int Revision { get; }

		/// <summary>
		///		Gets the device descriptor.
		/// </summary>
		/// <value>
		///		The device descriptor.
		/// </value>
		public IDeviceDescriptor DeviceDescriptor { get; }

		/// <summary>
		/// 	Determines whether the specified <see cref="object" />, is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="object" /> is equal to this instance, otherwise <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// Integrated is not part of equality. Two records that differ only in that flag are
			// equal.
			if(!(obj is ProcessorCoilInformation candidate))
				return false;

			return candidate.SerialNumber == this.SerialNumber && candidate.Revision == this.Revision && candidate.Id == this.Id && candidate.DeviceDescriptor.Equals(this.DeviceDescriptor);
		}

		/// <summary>
		/// 	Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// 	A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
		/// </returns>
		public override int GetHashCode()
		{
			// Hashes the same four members that Equals compares, and leaves out Integrated, so
			// equal objects give equal hashes.
			unchecked
			{
				int hashCode = -610942583;
				hashCode = hashCode * -2025621529 + this.SerialNumber.GetHashCode();
				hashCode = hashCode * -2025621529 + this.Revision.GetHashCode();
				hashCode = hashCode * -2025621529 + this.Id.GetHashCode();
				hashCode = hashCode * -2025621529 + this.DeviceDescriptor.GetHashCode();

				return hashCode;
			}
		}
    }
}
