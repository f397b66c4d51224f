namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    /// <summary>
    /// Defines the <see cref="DescriptiveDataType" />.
    /// </summary>
    public enum DescriptiveDataType : short
    {
        /// <summary>
        /// Defines the Header.
        /// </summary>
        Header = 0,

        /// <summary>
        /// Defines the Patient.
        /// </summary>
        Patient = 1,

        /// <summary>
        /// Defines the Configuration.
        /// </summary>
        Configuration = 2,

        /// <summary>
        /// Defines the AsmConfiguration.
        /// </summary>
        AsmConfiguration = 3,

        /// <summary>
        /// Defines the Fitting.
        /// </summary>
        Fitting = 4,

        /// <summary>
        /// Defines the FittingChannel.
        /// </summary>
        FittingChannel = 5,

        /// <summary>
        /// Defines the EasFilterBank.
        /// </summary>
        EasFilterBank = 6,

        /// <summary>
        /// Defines the Audiogram.
        /// </summary>
        Audiogram = 7,

        /// <summary>
        /// Defines the DCoilT.
        /// </summary>
        DCoilT = 8,

        /// <summary>
        /// Defines the Program.
        /// </summary>
        Program = 9,

        // Names the block classes and the block table use for the types above.
        FittingMap = Fitting, AspStatus = Configuration, DCTStatus = DCoilT, EasFilterBanks = EasFilterBank, FittingChannels = FittingChannel,
    }
}
