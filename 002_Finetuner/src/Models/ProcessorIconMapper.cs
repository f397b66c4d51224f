/*
 * Chooses an image resource name from processor family and ear side: both Opus families give
 * Sonnet plus the side, such as SonnetRight; Button3 gives Rondo3 for any side; other types give
 * UnknownDevice.png, the only name with an extension.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Finetuner.Models
{
    public static class ProcessorIconMapper
    {
        public static string MapToIcon(ProcessorType processorType, Side side)
        {
            switch (processorType)
            {
                case ProcessorType.Opus3:
                case ProcessorType.Opus4:
                    return $"Sonnet{GetSideString(side)}";

                case ProcessorType.Button3:
                    return $"Rondo3";

                default:
                    return "UnknownDevice.png";
            }
        }

        private static string GetSideString(Side side)
        {
            switch (side)
            {
                case Side.Left: return "Left";
                case Side.Right: return "Right";
                // Any side besides Left or Right throws, which matters only for the Opus families.
                default: throw new ArgumentNullException(nameof(side), $"Side {side} not supported.");
            }
        }
    }
}
