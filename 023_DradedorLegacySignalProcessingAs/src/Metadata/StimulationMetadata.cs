/*
 * Holds stimulation settings with their default values; the constructor fills the sequence RAM
 * group tables.
 */
namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    public class StimulationMetadata
    {
        public StmNofMInput NofMInput { get; set; } = StmNofMInput.Envelope;

        public StmNofMMode NofMMode { get; set; } = StmNofMMode.Normal;

        public StmPulseShape PulseShape { get; set; } = StmPulseShape.Biphasic;

        public StmSignumFirstPhase PulsePolarity { get; set; } = StmSignumFirstPhase.Cathodic;

        public StmImplantType ImplantType { get; set; } = StmImplantType.PULSAR;

        public StmDatawordProtocol DatawordProtocol { get; set; } = StmDatawordProtocol.Dp40PlusPlus;

        public double StaticDuration { get; set; } = 8; // us

        /// <summary>
        /// The constructor allocates this as 32 rows of 12 entries.
        /// </summary>
        public uint[][] SequenceRamGroups { get; set; }

        public uint[] SequenceRamGroupsCount { get; set; } = new uint[32];

        public double[] SequenceRamGroupsTime { get; set; } = new double[32]; // us

        public StmInterPhaseGap InterPhaseGap { get; set; } = StmInterPhaseGap.Ipg2_1;

        public StmImplantOperationMode ImplantOperationMode { get; set; } = StmImplantOperationMode.Sequential;

        public uint ImplantId { get; set; } = 0;

        public StmEmsMode EmsMode { get; set; } = StmEmsMode.Off;

        public bool UseFixedFrameTiming { get; set; } = true;

        public bool UseDesiredPulseDistance { get; set; } = true;

        public bool SoftStart { get; set; } = true;

        public StimulationMetadata()
        {
            // SequenceRamData

            SequenceRamGroups = new uint[32][];
            // The count and time arrays already exist here because property initializers run
            // before the constructor body. Groups 0–11 get a first entry of 1–12, a count of 1 and
            // a time of 422.5. Groups 12–31 stay all zero.
            for (int i = 0; i < SequenceRamGroups.Length; i++)
            {
                SequenceRamGroups[i] = new uint[12];
                if(i<12)SequenceRamGroups[i][0] = (uint) (i + 1);
                if (i < 12) SequenceRamGroupsCount[i] = 1;
                if (i < 12) SequenceRamGroupsTime[i] = 422.5; 
            }
        }
    }  
}
