/*
 * Holds what the reading step found for each hearing side: a cover UUID and a device ID. One side
 * may be missing, but the constructor throws ArgumentException when both UUIDs or both device IDs
 * are null, so at least one UUID and at least one device ID are always set.
 */
using System;
using Arendi.BleLibrary;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover.ConfigurationWizard
{
    public class MfiCoverReadingResult
    {
        public Uuid LeftMfiCoverUuid { get; }
        public MfiCoverDeviceId LeftDeviceId { get; }
        /// <summary>
        /// True only when a left device ID was passed; the left UUID is not checked here.
        /// </summary>
        public bool HasLeftMfiCoverHearingIds => LeftDeviceId != null;
        public Uuid RightMfiCoverUuid { get; }
        public MfiCoverDeviceId RightDeviceId { get; }
        public bool HasRightMfiCoverHearingIds => RightDeviceId != null;

        public MfiCoverReadingResult(Uuid leftMfiCoverUuid, Uuid rightMfiCoverUuid, MfiCoverDeviceId leftDeviceId, MfiCoverDeviceId rightDeviceId)
        {
            if (leftMfiCoverUuid == null && rightMfiCoverUuid == null)
                throw new ArgumentException("Both MFI cover UUIDs can't be null.");
            if (leftDeviceId == null && rightDeviceId == null)
                throw new ArgumentException("Both MFI cover device IDs can't be null.");
            LeftMfiCoverUuid = leftMfiCoverUuid;
            LeftDeviceId = leftDeviceId;
            RightMfiCoverUuid = rightMfiCoverUuid;
            RightDeviceId = rightDeviceId;
        }
    }
}
