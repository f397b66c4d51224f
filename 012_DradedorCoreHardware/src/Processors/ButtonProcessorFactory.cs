/*
 * Builds a Button 3 processor together with its coil. The generic processor factory and the coil
 * factory each produce their part, and a Button3Device combines them into one object that serves
 * as both results.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Processors.Button3;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.Connectivity;
using Dradedor.Core.Hardware.Coils;
using System;

namespace Dradedor.Core.Hardware.Processors
{
   internal class ButtonProcessorFactory : IButtonProcessorFactory
      {
      private readonly IProcessorFactory processorFactory;
      private readonly IProcessorCoilFactory coilFactory;

      public ButtonProcessorFactory(IProcessorFactory processorFactory, IProcessorCoilFactory coilFactory)
         {
         this.processorFactory = processorFactory;
         this.coilFactory = coilFactory;
         }

      public (IProcessor Processor, IProcessorCoil ProcessorCoil) Create(
          ProcessorType processorType,
          II2cSocket processorEepromSocket,
          IProcessorActivator processorActivator,
          ProcessorCoilType coilType,
          ICoilSocket coilSocket)
         {
         // Only a Button 3 with a DCoil T is accepted; every other combination throws
         // before any hardware object is built.
         if (processorType != ProcessorType.Button3 || coilType != ProcessorCoilType.DCoilT)
            {
            throw new NotSupportedException(
               $"Button processor for processor type '{processorType}' and coil type '{coilType}' not supported!");
            }

         // The processor and the coil are created first, from their separate sockets, because
         // Button3Device takes both ready-made. The EEPROM socket goes to the processor factory
         // and is passed again to the device.
         var processor = processorFactory.Create(processorType, processorEepromSocket, processorActivator);
         var coil = coilFactory.Create(coilType, coilSocket);

         var button3Device = new Button3Device(processor, processorEepromSocket, coil);

         // The same Button3Device is returned in both tuple slots, so callers holding the
         // processor and callers holding the coil are working with one object.
         return (button3Device, button3Device);
         }
      }
   }
