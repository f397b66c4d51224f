/*
 * Classifies ProcessorType values by looking them up in three static sets built once, when the
 * class first initializes. A value not in a set yields false. The sets overlap, so one processor
 * can answer true to more than one question.
 */
using System.Collections.Generic;

namespace Dradedor.Core.CommonTypes
{
    public static class ProcessorTypeExtensions
    {
        public static bool IsOpus4(this ProcessorType type)
        {
            return opus4Types.Contains(type);
        }

        public static bool IsButton3(this ProcessorType type)
        {
            return button3Types.Contains(type);
        }

        public static bool IsEas(this ProcessorType type)
        {
            return easTypes.Contains(type);
        }

        /// <summary>
        /// Includes the four Opus4Eas values, which also sit in easTypes, so both IsOpus4 and IsEas
        /// return true for them.
        /// </summary>
        private static readonly HashSet<ProcessorType> opus4Types = new HashSet<ProcessorType>
        {
            ProcessorType.Opus4Me1510,
            ProcessorType.Opus4Me1511,
            ProcessorType.Opus4Me1512,
            ProcessorType.Opus4Me1513,
            ProcessorType.Opus4EasMe1520,
            ProcessorType.Opus4EasMe1521,
            ProcessorType.Opus4EasMe1522,
            ProcessorType.Opus4EasMe1523,
            ProcessorType.Opus4,
        };


        private static readonly HashSet<ProcessorType> button3Types = new HashSet<ProcessorType>
        {
            ProcessorType.ButtonProcessor3Me1550,
            ProcessorType.ButtonProcessor3Me1551,
            ProcessorType.ButtonProcessor3Me1552,
            ProcessorType.ButtonProcessor3Me1553,
            ProcessorType.Button3,
        };

        /// <summary>
        /// Opus3Eas is the one member here that IsOpus4 does not also report.
        /// </summary>
        private static readonly HashSet<ProcessorType> easTypes = new HashSet<ProcessorType>
        {
            ProcessorType.Opus3Eas,
            ProcessorType.Opus4EasMe1520,
            ProcessorType.Opus4EasMe1521,
            ProcessorType.Opus4EasMe1522,
            ProcessorType.Opus4EasMe1523,
        }; 
    }
}
