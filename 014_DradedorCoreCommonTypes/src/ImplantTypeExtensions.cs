/*
 * Decides whether an implant type needs a serial number by excluding four listed types.
 */
using System.Collections.Generic;

namespace Dradedor.Core.CommonTypes
{
    public static class ImplantTypeExtensions
    {
        public static bool RequiresSerialNumber(this ImplantType type)
        {
            // Builds a new array on each call; any unlisted value, even an undefined cast such as
            // 0, returns true.
            ICollection<ImplantType> types = new[] {ImplantType.C41, ImplantType.C40H, ImplantType.C40, ImplantType.C40Plus};
            return !types.Contains(type);
        }
    }
}
