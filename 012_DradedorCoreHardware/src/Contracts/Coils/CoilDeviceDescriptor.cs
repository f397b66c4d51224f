using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;

namespace Dradedor.Core.Hardware.Contracts.Coils
{
	/// <summary>
	///		Contains information about the device.
	/// </summary>
	public class CoilDeviceDescriptor: IDeviceDescriptor
    {
		/// <summary>
		///		Initializes a new instance of the <see cref="CoilDeviceDescriptor"/> class.
		/// </summary>
		/// <param name="coilType">The coil type.</param>
		public CoilDeviceDescriptor(ProcessorCoilType coilType)
		{
			// Type is always Coil for this descriptor, so equality in practice turns on CoilType
			// alone.
			this.Type = DeviceType.Coil;
			this.CoilType = coilType;
		}
		
		/// <summary>
		///		Gets the device type.
		/// </summary>
		/// <value>
		///		The device type.
		/// </value>
		public DeviceType Type { get; }

		/// <summary>
		///		Gets the coil type.
		/// </summary>
		/// <value>
		///		The coil type.
		/// </value>
		public ProcessorCoilType CoilType { get; }

		/// <summary>
		/// 	Determines whether the specified <see cref="object" />, is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="object" /> is equal to this instance, otherwise <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// A subclass instance can compare equal to a base instance, because the check is "is"
			// and not an exact type match.
			if(!(obj is CoilDeviceDescriptor candidate))
				return false;

			return candidate.CoilType.Equals(this.CoilType) && candidate.Type == this.Type;
		}

		/// <summary>
		/// 	Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// 	A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
		/// </returns>
		public override int GetHashCode()
		{
			// Unchecked lets the multiply wrap on overflow instead of throwing. The fields hashed
			// are the same ones compared in Equals, so equal descriptors hash alike.
			unchecked
			{
				int hashCode = -610942583;
				hashCode = hashCode * -2025621529 + this.Type.GetHashCode();
				hashCode = hashCode * -2025621529 + this.CoilType.GetHashCode();

				return hashCode;
			}
		}
    }
}
