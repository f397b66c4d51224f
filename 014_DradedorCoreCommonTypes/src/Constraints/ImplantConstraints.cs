/*
 * Throws ArgumentException when a type that RequiresSerialNumber gets a null or empty serial;
 * exempt types accept any serial, including null.
 */
using System;

namespace Dradedor.Core.CommonTypes.Constraints
{
    public static class ImplantConstraints
    {
        public static void ValidateSerialNumber(ImplantType type, string productSerialNumber)
        {
            if (type.RequiresSerialNumber() && string.IsNullOrEmpty(productSerialNumber))
            {
                throw new ArgumentException($"Implant type {type} requires a serial number.");
            }
        }
    }
}
