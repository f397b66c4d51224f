namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    /// <summary>Volume mode codes written to the control set; the same codes as <see cref="MapVolumeOperationMode"/>.</summary>
    public enum VolumeMode
    {
        IBK = 0,
        RTI = 1,
        Linear = 2,
    }

    /// <summary>The section of the S-shaped maplaw that limits a channel.</summary>
    public enum MapSShapeSections
    {
        Section1 = 1,
        Section2 = 2,
        Section3 = 3,
        Section4 = 4,
    }

    /// <summary>Current range index of each implant family: an index into its maximum current and step size tables.</summary>
    public enum StmImplantCurrentRange
    {
        C40_0 = 0, C40_1 = 1, C40_2 = 2, C40_3 = 3,
        C40Plus_0 = 0, C40Plus_1 = 1, C40Plus_2 = 2, C40Plus_3 = 3,
        CIP_0 = 0, CIP_1 = 1, CIP_2 = 2, CIP_3 = 3,
    }
}
