/*
 * Maps a processor side configuration onto a Side value and ignores whether the fitting is
 * bilateral or unilateral. For example, LeftBilateral and LeftUnilateral both give Side.Left.
 * NotSet, and any value not listed here, including an undefined cast value, gives Side.NotSet.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
    public static class ProcessorSideConfigurationExtensions
    {
        public static Side ToSide(this ProcessorSideConfiguration processorSideConfiguration)
        {
            switch (processorSideConfiguration)
            {
                case ProcessorSideConfiguration.LeftBilateral:
                case ProcessorSideConfiguration.LeftUnilateral:
                    return Side.Left;
                case ProcessorSideConfiguration.RightBilateral:
                case ProcessorSideConfiguration.RightUnilateral:
                    return Side.Right;
                case ProcessorSideConfiguration.NotSet:
                default:
                    return Side.NotSet;
            }
        }
    }
}
