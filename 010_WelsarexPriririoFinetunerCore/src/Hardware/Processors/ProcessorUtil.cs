using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Eeproms;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    /// <summary>
    /// A class to contain different utility functions to support processors
    /// </summary>
    public static class ProcessorUtil
    {
        #region [ProcessorIdUtil]

        /// <summary>
        /// The three masks cover bits 20 to 22 of the id. 0x400000 sets only bit 22, 0x600000 sets
        /// bits 21 and 22, and 0x700000 sets all three.
        /// </summary>
        private const int EasMask = 0x00400000;
        private const int TypeMask = 0x00600000;
        private const int FinetunerProcModeSupportMask = 0x00700000;

        #endregion

        /// <summary>
        /// Creates an <see cref="EepromOpus3"/> or an <see cref="EepromOpus4"/> based on the supplied information from the
        /// supplied processor id.
        /// </summary>
        /// <param name="processorId">The processor identifier.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Unknown processor id with id: {processorId} in the method CreateEepromBasedOnTheProcessorId
        /// </exception>
        public static Eeprom CreateEepromBasedOnTheProcessorId(int processorId)
        {
            // Only bits 20 to 22 decide the result, and all other id bits are ignored. For
            // example, 0x00612345 masks to 0x00600000 and gives an Opus4 EEPROM.
            switch (processorId & FinetunerProcModeSupportMask)
            {
                case EasMask:
                    return new EepromOpus3();

                // Both the Opus4 pattern and the Opus4 Eas pattern share the same EEPROM layout
                // class.
                case TypeMask:
                case FinetunerProcModeSupportMask:
                    return new EepromOpus4();

                // Patterns 0x000000, 0x100000, 0x200000, 0x300000 and 0x500000 are not recognised
                // and throw.
                default:
                    throw new ArgumentOutOfRangeException($@"{nameof(processorId)}",
                                                          $@"Unknown processor id with id: {processorId} in the method {nameof(CreateEepromBasedOnTheProcessorId)}");
            }
        }

        /// <summary>
        /// Gets the type of the processor type based on id.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// It wasn't possible to detect an Opus3 or an Opus 4 with the specific id.
        /// </exception>
        /// <returns>ProcessorTypeBasedOnId.</returns>
        public static ProcessorTypeBasedOnId GetProcessorTypeBasedOnId(int processorId)
        {
            // This uses the same bit decoding as CreateEepromBasedOnTheProcessorId. Keep the two
            // switches in step so an id never gets an EEPROM that disagrees with its type.
            switch (processorId & FinetunerProcModeSupportMask)
            {
                case EasMask:
                    return ProcessorTypeBasedOnId.Opus3;

                case TypeMask:
                    return ProcessorTypeBasedOnId.Opus4;

                case FinetunerProcModeSupportMask:
                    return ProcessorTypeBasedOnId.Opus4Eas;
                default:
                    // This single-argument constructor puts the message in the parameter-name
                    // slot, so ParamName carries the text.
                    throw new ArgumentOutOfRangeException(@"It wasn't possible to detect an Opus3 or an Opus 4 with the specific id.");
            }
        }
    }
}
