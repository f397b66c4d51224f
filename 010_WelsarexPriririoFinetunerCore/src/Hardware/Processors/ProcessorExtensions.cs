/*
 * Converts this library's ProcessorType values into the Dradedor.Core ProcessorType enumeration
 * through a single switch with one case per supported value. Every mapped value returns directly,
 * and any other value throws, so the method never returns a default or fallback type.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    /// <summary>
    /// Extensions for <see cref="ProcessorType"/>
    /// </summary>
    internal static class ProcessorExtensions
    {
        /// <summary>
        /// Conversion method from ProcessorType to the DradeDor.Core ProcessorType enum
        /// </summary>
        /// <param name="processorType">The processor type.</param>
        /// <returns>The DradeDor processor type.</returns>
        /// <exception cref="Exception">Unknown processor type or processor type not supported yet</exception>
        public static Dradedor.Core.CommonTypes.ProcessorType ToDradedorProcessorType(this ProcessorType processorType)
        {
            // Each case pairs exactly one local value with one Dradedor value, so a new
            // ProcessorType member needs its own case here or converting it will throw.
            switch (processorType)
            {
                // Fsp is one of the values whose target has a different name: it maps to
                // TempoPlusFsp.
                case ProcessorType.Fsp:
                    return Dradedor.Core.CommonTypes.ProcessorType.TempoPlusFsp;
                case ProcessorType.TempoPlusPlus:
                    return Dradedor.Core.CommonTypes.ProcessorType.TempoPlusPlus;
                case ProcessorType.ButtonProcessor:
                    return Dradedor.Core.CommonTypes.ProcessorType.ButtonProcessor;
                case ProcessorType.Opus3:
                    return Dradedor.Core.CommonTypes.ProcessorType.Opus3;
                case ProcessorType.Opus3Eas:
                    return Dradedor.Core.CommonTypes.ProcessorType.Opus3Eas;
                case ProcessorType.ButtonProcessor2:
                    return Dradedor.Core.CommonTypes.ProcessorType.ButtonProcessor2;
                // The Opus4 variants map in order onto the Me1510 to Me1513 members; for example,
                // Opus4Variant2 returns Opus4Me1512.
                case ProcessorType.Opus4Variant0:
                    return Dradedor.Core.CommonTypes.ProcessorType.Opus4Me1510;
                case ProcessorType.Opus4Variant1:
                    return Dradedor.Core.CommonTypes.ProcessorType.Opus4Me1511;
                case ProcessorType.Opus4Variant2:
                    return Dradedor.Core.CommonTypes.ProcessorType.Opus4Me1512;
                case ProcessorType.Opus4Variant3:
                    return Dradedor.Core.CommonTypes.ProcessorType.Opus4Me1513;
                // The EAS variants follow the same ordering, mapping 0 to 3 onto Opus4EasMe1520 to
                // Opus4EasMe1523.
                case ProcessorType.Opus4EasVariant0:
                    return Dradedor.Core.CommonTypes.ProcessorType.Opus4EasMe1520;
                case ProcessorType.Opus4EasVariant1:
                    return Dradedor.Core.CommonTypes.ProcessorType.Opus4EasMe1521;
                case ProcessorType.Opus4EasVariant2:
                    return Dradedor.Core.CommonTypes.ProcessorType.Opus4EasMe1522;
                case ProcessorType.Opus4EasVariant3:
                    return Dradedor.Core.CommonTypes.ProcessorType.Opus4EasMe1523;
                // The ButtonProcessor3 values keep the same suffix on both sides, so each one maps
                // to the member with the identical name.
                case ProcessorType.ButtonProcessor3Me1550:
                    return Dradedor.Core.CommonTypes.ProcessorType.ButtonProcessor3Me1550;
                case ProcessorType.ButtonProcessor3Me1551:
                    return Dradedor.Core.CommonTypes.ProcessorType.ButtonProcessor3Me1551;
                case ProcessorType.ButtonProcessor3Me1552:
                    return Dradedor.Core.CommonTypes.ProcessorType.ButtonProcessor3Me1552;
                case ProcessorType.ButtonProcessor3Me1553:
                    return Dradedor.Core.CommonTypes.ProcessorType.ButtonProcessor3Me1553;
                // Any value without a case, including an undefined integer cast to ProcessorType,
                // reaches this branch; the thrown type is plain Exception, so a handler that
                // catches only ArgumentException will not catch it.
                default:
                    throw new Exception(@"Unknown processor type or processor type not supported yet");
            }
        }
    }
}
