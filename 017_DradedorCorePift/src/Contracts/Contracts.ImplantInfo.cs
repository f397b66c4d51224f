using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Pift.Contracts
{
    /// <summary>
    /// Contains rudimentary information about an implant
    /// </summary>
    public class ImplantInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImplantInfo"/> class.
        /// </summary>
        public ImplantInfo(ImplantType implantType, string physicalSerialNumber)
        {
            // A null or empty serial number never matches in ValidateSerialNumber, because an
            // empty serial read from the implant is rejected first.
            ImplantType = implantType;
            PhysicalSerialNumber = physicalSerialNumber;
        }

        /// <summary>
        /// Gets the type of the implant.
        /// </summary>
        public ImplantType ImplantType { get; }

        /// <summary>
        /// Gets the physical serial number of the implant.
        /// </summary>
        public string PhysicalSerialNumber { get; }
    }
}
