/*
 * Builds a Button3 device from a processor and a coil. It accepts only the one processor and coil
 * type pair it supports, lets the processor and coil factories create the parts, and wraps both in
 * a Button3Device. The same Button3Device object is returned as both tuple elements, so the
 * caller's processor view and coil view refer to one device.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.Hardware.Processors.Button3;
using System;

namespace Dradedor.Legacy.Core.Hardware.Processors
{
    public class ButtonProcessorFactory : IButtonProcessorFactory
    {
        private readonly IProcessorFactory processorFactory;
        private readonly IProcessorCoilFactory coilFactory;

        public ButtonProcessorFactory(IProcessorFactory processorFactory, IProcessorCoilFactory coilFactory)
        {
            this.processorFactory = processorFactory;
            this.coilFactory = coilFactory;
        }

        /// <summary>
        /// Both type checks must pass, so the right processor type combined with any other coil
        /// type is still rejected with NotSupportedException.
        /// </summary>
        public (IProcessor, IProcessorCoil) Create(ProcessorType processorType, II2cSocket processorEepromSocket, IProcessorActivator processorActivator, CoilType coilType, ICoilSocket coilSocket)
        {
            // processor type is a save-guard for incompatible results
            if (processorType != ProcessorType.Asp2WinCrsButton3 ||
                coilType != CoilType.Button3MultiTransmitterCoil)
            {
                throw new NotSupportedException($"Button processor for processor type '{processorType}' and coil type '{coilType}' not supported!");
            }

            // processor type is the relevant factor here
            var processor = this.processorFactory.Create(processorType, processorEepromSocket, processorActivator);

            // coil type is the relevant factor here
            var coil = this.coilFactory.Create(coilType, coilSocket);

            // The EEPROM socket goes to the device as well as to the processor built from it.
            var button3 = new Button3Device(processor, processorEepromSocket, coil);

            return (button3, button3);
        }
    }
}
