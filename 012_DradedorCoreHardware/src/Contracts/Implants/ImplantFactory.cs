using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Implants;

namespace Dradedor.Core.Hardware.Contracts.Implants
{
	/// <summary>
	/// 	A factory for implants.
	/// </summary>
	public static class ImplantFactory
	{
		/// <summary>
		///		Create an implant identification on the given type and the given serial number.
		/// </summary>
		/// <param name="implantType">The type of the implant.</param>
		/// <param name="implantSerialNumber">The serial number of the implant.</param>
		/// <returns>An implant identification object on the given type and the given serial number.</returns>
		public static IImplantDevice CreateImplant(ImplantType implantType, string implantSerialNumber)
		{
			// Every implant type maps to the same identification class, and the serial number is
			// passed through unchecked.
			return new ImplantIdentification(implantType, implantSerialNumber);
		}
	}
}
