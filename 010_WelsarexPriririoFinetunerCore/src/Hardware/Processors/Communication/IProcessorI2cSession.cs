/*
 * Processor I2C executor held as a session that is ended by Close or Dispose.
 */
using Welsarex.Core;
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication
{
    public interface IProcessorI2cSession : IProcessorI2c, IService, IDisposable
    {
        void Close();
    }
}
