/*
 * Turns a processor type into a processor object. Each supported type becomes an Asp2Device that
 * keeps its type and shares the EEPROM factory and the two key stores injected here.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Processors.Asp2;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Utility.Common.KeyManagement;
using System;
using Dradedor.Core.Hardware.Contracts.Processors;
using Unity;

namespace Dradedor.Core.Hardware.Processors
{
   internal class ProcessorFactory : IProcessorFactory
      {
      private readonly IEepromFactory eepromFactory;
      private readonly IKeyStore encryptionKeyStore;
      private readonly IAsymmetricKeyStore verificationKeyStore;

      /// <summary>
      /// The two key stores are picked by Unity registration name. The container must therefore
      /// hold an IKeyStore named DescriptiveDataEncryption and an IAsymmetricKeyStore named
      /// DescriptiveDataVerification.
      /// </summary>
      public ProcessorFactory(
         IEepromFactory eepromFactory,
         [DependencyAttribute("DescriptiveDataEncryption")]IKeyStore encryptionKeyStore,
         [DependencyAttribute("DescriptiveDataVerification")]IAsymmetricKeyStore verificationKeyStore)
         {
         this.eepromFactory = eepromFactory;
         this.encryptionKeyStore = encryptionKeyStore;
         this.verificationKeyStore = verificationKeyStore;
         }

      public IProcessor Create(ProcessorType type, II2cSocket eepromSocket, IProcessorActivator activator)
         {
         switch (type)
            {
            case ProcessorType.Button3:
            case ProcessorType.Button3cbs:
            case ProcessorType.Rondo:
            case ProcessorType.Rondo2:
            case ProcessorType.Rondo3:
            case ProcessorType.Button2:
                return new Asp2Device(type, eepromFactory, eepromSocket, activator, encryptionKeyStore, verificationKeyStore);
            // Any other type, including an enum member not listed above, ends here and throws
            // NotSupportedException.
            default:
               throw new NotSupportedException($"Processor type '{type}' not supported!");
            }
         }
      }
   }
