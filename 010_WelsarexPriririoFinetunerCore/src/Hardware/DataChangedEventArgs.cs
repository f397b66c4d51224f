/*
 * Event data naming the type of data that changed on a device.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    public class DataChangedEventArgs : EventArgs
    {
        private readonly Type _dataType;

        public DataChangedEventArgs(Type dataType)
        {
            _dataType = dataType;
        }

        public Type DataType => _dataType;
    }
}
