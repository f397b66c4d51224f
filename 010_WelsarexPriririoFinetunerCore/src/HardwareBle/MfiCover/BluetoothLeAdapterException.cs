/*
 * Exception type for BLE adapter failures. Its three constructors only pass an optional message
 * and inner exception on to System.Exception and add no state of their own.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
    /// <summary>
    /// Throwed on Exceptions
    /// </summary>
    public class BluetoothLeAdapterException : Exception
    {
        public BluetoothLeAdapterException() { }
        public BluetoothLeAdapterException(string message) : base(message) { }
        public BluetoothLeAdapterException(string message, Exception innerException)
          : base(message, innerException)
        {
        }
    }
}
