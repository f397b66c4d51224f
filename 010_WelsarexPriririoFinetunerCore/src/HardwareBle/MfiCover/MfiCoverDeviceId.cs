namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
    /// <summary>
    /// Represents a device ID used by the MFi Cover.
    /// </summary>
    public class MfiCoverDeviceId
    {
        /// <summary>
        /// Holds the caller's array as is. Later changes to that array show up through
        /// HearingAidId.
        /// </summary>
        private readonly byte[] _hearingAidId;

        public byte[] HearingAidId => _hearingAidId;

        public MfiCoverDeviceId(byte[] hearingAidId)
        {
            _hearingAidId = hearingAidId;
        }
    }
}
