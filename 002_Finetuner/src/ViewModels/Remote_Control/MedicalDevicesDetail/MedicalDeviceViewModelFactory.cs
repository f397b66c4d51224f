/*
 * Builds the view model shown for one medical device on the detail screen, picking its class from
 * the device's type and then its processor type. A wireless relay gets the relay part of the
 * snapshot. A processor gets the snapshot for its own side and the troubleshoot flag passed in by
 * the caller. Only Button3 also receives the serial number, the current communication interface
 * and a battery service, which is built here from the BLE handle storage and the battery
 * information service.
 */
using System;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Models;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.Services.Button3;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels.Button3;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels.Opus3;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels.Opus4;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels.WirelessRelay;
using Welsarex.Priririo.Finetuner.Core.Contracts;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail
{
    public static class MedicalDeviceViewModelFactory
    {
        public static MedicalDeviceViewModel Create(
            CommunicationInterface currentUserCommunicationInterface,
            MedicalDevice medicalDevice,
            RemoteControlSnapshot remoteControlSnapshot,
            IProcessorBleHandleStorage processorBleHandleStorage,
            IProcessorBatteryInformationService processorBatteryInformationService,
            bool shouldProcessorsShowTroubleshootMessage)
        {
            // The relay test runs before the switch, so a relay's ProcessorType is never read.
            if (medicalDevice.Type == MedicalDeviceType.WirelessRelay)
            {
                return new WirelessRelayViewModel(
                    medicalDevice.Descriptor,
                    medicalDevice.Name,
                    medicalDevice.CommercialName,
                    medicalDevice.Icon,
                    remoteControlSnapshot.WirelessRelay);
            }

            switch (medicalDevice.ProcessorType)
            {
                case ProcessorType.Button3:
                {
                    // Side Left takes the left processor snapshot, and any other side, right
                    // included, takes the right one. Each call wraps the shared services in a new
                    // Button3BatteryInformationService.
                    return new Button3ViewModel(
                        medicalDevice.Descriptor,
                        medicalDevice.SerialNumber,
                        medicalDevice.Name,
                        medicalDevice.CommercialName,
                        medicalDevice.Icon,
                        medicalDevice.Side,
                        medicalDevice.Side == Side.Left
                            ? remoteControlSnapshot.LeftProcessor
                            : remoteControlSnapshot.RightProcessor,
                        currentUserCommunicationInterface,
                        new Button3BatteryInformationService(processorBleHandleStorage, processorBatteryInformationService),
                        shouldProcessorsShowTroubleshootMessage);
                }

                case ProcessorType.Opus3:
                {
                    // Opus3 and Opus4 get the same arguments as each other: no serial number, no
                    // interface and no battery service.
                    return new Opus3ViewModel(
                        medicalDevice.Descriptor,
                        medicalDevice.Name,
                        medicalDevice.CommercialName,
                        medicalDevice.Icon,
                        medicalDevice.Side,
                        medicalDevice.Side == Side.Left
                            ? remoteControlSnapshot.LeftProcessor
                            : remoteControlSnapshot.RightProcessor,
                        shouldProcessorsShowTroubleshootMessage);
                }

                case ProcessorType.Opus4:
                {
                    return new Opus4ViewModel(
                        medicalDevice.Descriptor,
                        medicalDevice.Name,
                        medicalDevice.CommercialName,
                        medicalDevice.Icon,
                        medicalDevice.Side,
                        medicalDevice.Side == Side.Left
                            ? remoteControlSnapshot.LeftProcessor
                            : remoteControlSnapshot.RightProcessor,
                        shouldProcessorsShowTroubleshootMessage);
                }
                // Any other processor type throws a plain Exception. When this is reached from
                // LoadAsync or OnTryAgainCommand, their catch hands it to the exception error
                // mapper.
                default:
                    throw new Exception($"Internal exception: Processor type {medicalDevice.ProcessorType} not supported.");
            }
        }
    }
}
