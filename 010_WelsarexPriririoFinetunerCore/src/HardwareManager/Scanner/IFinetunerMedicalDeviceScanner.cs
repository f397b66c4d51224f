/*
 * Starts a scan that reports messages through the supplied IProgress and stops it on request; by
 * default the scan covers All interfaces and deviceDescriptors is null.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner
{
    using System;
    using System.Collections.Generic;

    public interface IFinetunerMedicalDeviceScanner : IDisposable
    {
        void StartScanning(
            IProgress<FinetunerMedicalDeviceScannerMessage> progress,
            ScanningCommunicationInterface scanningCommunicationInterface = ScanningCommunicationInterface.All,
            IEnumerable<string> deviceDescriptors = null);

        void StopScanning();
    }
}
