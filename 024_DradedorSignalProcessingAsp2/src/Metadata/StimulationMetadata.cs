namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Holds 32 sequence RAM groups of 12 entries each. Only the first 12 groups get defaults;
    /// groups 12 to 31 stay all zero with a count of 0.
    /// </summary>
    public class StimulationMetadata
    {
        public StimulationMetadata()
        {
            SequenceRamGroups = new uint[32][];

            for (var i = 0; i < SequenceRamGroups.Length; i++)
            {
                SequenceRamGroups[i] = new uint[12];
                // This relies on SequenceRamGroupsCount and SequenceRamGroupsTime_us already being
                // allocated. Their property initializers run before the constructor body, so if
                // either is turned into a plain property without an initializer, this loop throws
                // a NullReferenceException.
                if (i < 12) // default settings for sequence groups 1-12
                {
                    // Group i starts with the single entry i + 1, so group 0 holds 1 and group 11
                    // holds 12. Its count is set to 1 to match.
                    SequenceRamGroups[i][0] = (uint) (i + 1);
                    SequenceRamGroupsCount[i] = 1;
                    SequenceRamGroupsTime_us[i] = 422.5;
                }
            }
        }

        public StmNofMInput NofMInput { get; set; }
        public StmNofMMode NofMMode { get; set; }
        public StmPulseShape PulseShape { get; set; }
        public StmSignumFirstPhase PulsePolarity { get; set; } = StmSignumFirstPhase.Cathodic;
        public StmImplantType ImplantType { get; set; } = StmImplantType.PULSAR;
        public StmDatawordProtocol DatawordProtocol { get; set; } = StmDatawordProtocol.Dp40PlusPlus;
        public uint[][] SequenceRamGroups { get; set; }
        public double StaticDuration_us { get; set; } = 8;
        public uint[] SequenceRamGroupsCount { get; set; } = new uint[32];
        public double[] SequenceRamGroupsTime_us { get; set; } = new double[32];
        public StmInterPhaseGap InterPhaseGap { get; set; }
        public bool UseFixedFrameTiming { get; set; } = true;
        public bool UseDesiredPulseDistance { get; set; } = true;
        public bool SoftStart { get; set; } = true;
        public StmImplantOperationMode ImplantOperationMode { get; set; }
        public uint ImplantId { get; set; }
        public StmEmsMode EmsMode { get; set; }
    }
}
