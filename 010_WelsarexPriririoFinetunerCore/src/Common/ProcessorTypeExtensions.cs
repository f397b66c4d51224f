/*
 * Keeps a fixed table that pairs each listed ProcessorType with a one-byte code, and turns a code
 * back into its type by scanning that table.
 */
namespace Welsarex.Priririo.Finetuner.Core.Common
{
    using System.Collections.Generic;
    using System.Linq;
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;

    public static class ProcessorTypeExtensions
    {
        /// <summary>
        /// Each code in this table appears once, so a reverse lookup matches at most one entry. If
        /// a type were added with a code already in use, the earlier-listed entry would win.
        /// </summary>
        private static readonly Dictionary<ProcessorType, byte> ProcessorTypeCodes = new Dictionary<ProcessorType, byte>
        {
            {
                ProcessorType.Unknown,
                36
            },
            {
                ProcessorType.Kannika,
                0
            },
            {
                ProcessorType.Uhlir,
                4
            },
            {
                ProcessorType.OtologV6,
                3
            },
            {
                ProcessorType.Skuld,
                15
            },
            {
                ProcessorType.Skoll,
                86
            },
            {
                ProcessorType.IsenNx1,
                29
            },
            {
                ProcessorType.IsenNx2,
                39
            },
            {
                ProcessorType.Otolog,
                87
            },
            {
                ProcessorType.Novender,
                88
            },
            {
                ProcessorType.Bergelmer,
                89
            },
            {
                ProcessorType.IsenA1Nx2,
                90
            },
            {
                ProcessorType.IsenInx,
                91
            },
            {
                ProcessorType.IsenInn,
                92
            },
            {
                ProcessorType.IsenInnCompact,
                93
            },
            {
                ProcessorType.IsenH1Nx,
                7
            }
        };

        /// <summary>
        /// Scans the pairs one by one, so code 29 yields IsenNx1. A code not in the table, such as
        /// 1, yields the Key of a default pair, which is default(ProcessorType) and not necessarily
        /// Unknown; only code 36 is mapped to Unknown.
        /// </summary>
        public static ProcessorType GetType(byte processorTypeCode)
        {
            return ProcessorTypeCodes.FirstOrDefault(pair => pair.Value == processorTypeCode).Key;
        }
    }
}
