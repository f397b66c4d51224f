namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Default stimulation settings. Of the 32 sequence RAM groups only the first 12 start in use:
    /// group i holds the single entry i + 1, a count of 1 and a time of 422.5 us.
    /// </summary>
    public class StimulationMetadata
    {
        public StmNofMInput NofMInput { get; set; } = StmNofMInput.Envelope;
        public StmNofMMode NofMMode { get; set; } = StmNofMMode.Normal;
        public StmPulseShape PulseShape { get; set; } = StmPulseShape.Biphasic;
        public StmSignumFirstPhase PulsePolarity { get; set; } = StmSignumFirstPhase.Cathodic;
        public StmImplantType ImplantType { get; set; } = StmImplantType.PULSAR;
        public StmDatawordProtocol DatawordProtocol { get; set; } = StmDatawordProtocol.Dp40PlusPlus;
        public double StaticDuration_us { get; set; } = 8;
        public uint[][] SequenceRamGroups { get; set; }
        public uint[] SequenceRamGroupsCount { get; set; } = new uint[32];
        public double[] SequenceRamGroupsTime_us { get; set; } = new double[32];
        public StmInterPhaseGap InterPhaseGap { get; set; } = StmInterPhaseGap.Ipg2_1;
        public StmImplantOperationMode ImplantOperationMode { get; set; } = StmImplantOperationMode.Sequential;
        public uint ImplantId { get; set; }
        public StmEmsMode EmsMode { get; set; } = StmEmsMode.Off;
        public bool UseFixedFrameTiming { get; set; } = true;
        public bool UseDesiredPulseDistance { get; set; } = true;
        public bool SoftStart { get; set; } = true;

        public StimulationMetadata()
        {
            SequenceRamGroups = new uint[32][];
            for (var i = 0; i < SequenceRamGroups.Length; i++)
            {
                SequenceRamGroups[i] = new uint[12];
                if (i >= 12) continue;
                SequenceRamGroups[i][0] = (uint)(i + 1);
                SequenceRamGroupsCount[i] = 1;
                SequenceRamGroupsTime_us[i] = 422.5;
            }
        }
    }
}
