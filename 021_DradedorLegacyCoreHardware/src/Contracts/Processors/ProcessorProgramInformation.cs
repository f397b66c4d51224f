namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors
{
    /// <summary>
    /// Program information accesible at the processor to configure the coil and the BT module.
    /// </summary>
    public struct ProcessorProgramInformation
    {
        /// <summary>
        /// None of the arguments is range-checked here.
        /// </summary>
        public ProcessorProgramInformation(int number, int volume, int threshold)
        {
            Number = number;
            Volume = volume;
            Threshold = threshold;
        }

        /// <summary>
        /// Bluetooth program number in the range of 0 - 30
        /// </summary>
        public int Number { get; }
        /// <summary>
        /// Volume and threshold are passed through unchanged and have no range given in this code.
        /// </summary>
        public int Volume { get; }

        public int Threshold { get; }
    }
}
