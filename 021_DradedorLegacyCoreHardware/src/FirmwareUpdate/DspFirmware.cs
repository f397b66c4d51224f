/*
 * Firmware variant that delivers its image to the processor's DSP.
 */
using System.Collections.Generic;
using Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;

namespace Dradedor.Legacy.Core.Hardware.FirmwareUpdate
{
   public class DspFirmware : Firmware
   {
      public DspFirmware(string description, byte[] cipherImage, int targetVersion, IList<int> sourceDeviceRevisions, int targetTargetRevision, List<IDeviceDescriptor> targetDevices) : base(description, cipherImage, targetVersion, sourceDeviceRevisions, targetTargetRevision,targetDevices)
      {
      }

      /// <summary>
      /// Passes TargetVersion and the plain image bytes to the session's processor. The processor
      /// returned by GetProcessor is used directly, so the session must have one connected.
      /// </summary>
      protected override void Write(IHardwareSession hardwareSession, byte[] plainFirmwareImage)
      {
         IProcessor processorFirmware = hardwareSession.GetProcessor();
         processorFirmware.WriteDspFirmwareImage(TargetVersion, plainFirmwareImage);
      }
   }
}
