/*
 * Creates processor objects for the supported processor types. The six supported types all yield
 * an Asp2Device, which receives the EEPROM factory, the EEPROM socket, the activator and two key
 * stores injected by the container. Any other type throws NotSupportedException.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.Hardware.Processors.Asp2;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using System;
using Unity;

namespace Dradedor.Legacy.Core.Hardware.Processors
{
    public class ProcessorFactory : IProcessorFactory
    {
        private readonly IEepromFactory eepromFactory;
        private readonly IKeyStore encryptionKeyStore;
        private readonly IAsymmetricKeyStore verificationKeyStore;

        /// <summary>
        /// The Dependency attributes make Unity resolve the two key stores by the names given, so
        /// registrations under those exact names must exist when this factory is resolved.
        /// </summary>
        public ProcessorFactory(IEepromFactory eepromFactory,
            [Dependency("DescriptiveDataEncryption")] IKeyStore encryptionKeyStore,
            [Dependency("DescriptiveDataVerification")] IAsymmetricKeyStore verificationKeyStore)

        {
            this.eepromFactory = eepromFactory;
            this.encryptionKeyStore = encryptionKeyStore;
            this.verificationKeyStore = verificationKeyStore;
        }

        /// <summary>
        /// The factory keeps no per-call state, and each call returns a new device.
        /// </summary>
        public IProcessor Create(ProcessorType type, II2cSocket eepromSocket, IProcessorActivator activator)
        {
            switch (type)
            {
                case ProcessorType.Asp2AkuStandard:
                case ProcessorType.Asp2AkuAutomotive:
                case ProcessorType.Asp2CrsFionaStandard:
                case ProcessorType.Asp2CrsFionaAutomotive:
                case ProcessorType.Asp2CrsKappaWc:
                case ProcessorType.Asp2WinCrsButton3:
                    return new Asp2Device(type, this.eepromFactory, eepromSocket, activator, this.encryptionKeyStore, this.verificationKeyStore);

                default:
                    throw new NotSupportedException($"Processor type '{type}' not supported!");
            }
        }
    }
}
