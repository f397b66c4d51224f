/*
 * Always-present data logging segment holding the master time, boot count, a five-program by
 * four-band table of long term power estimates, the last state of charge and the charging cycles.
 * The internal constructor prepares empty primary and mirror parameter sets for Segment.Read to
 * fill. The public constructor writes its values into the primary set only. Every getter reads
 * whichever copy Read selected, and MasterTime decides between the two copies.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using System.Collections.Generic;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public sealed class SegmentAlways : Segment
    {
        /// <summary>
        /// The primary and mirror copies lie 0x100 apart.
        /// </summary>
        internal const int PrimarySegmentAddress = 0x1F300;
        internal const int MirrorSegmentAddress = 0x1F400;

        private readonly DataLoggingAlwaysParameterSet primarySegment = new DataLoggingAlwaysParameterSet();
        private readonly DataLoggingAlwaysParameterSet mirrorSegment = new DataLoggingAlwaysParameterSet();

        /// <summary>
        /// The copy the getters read; it starts as the primary, so values written by the public
        /// constructor are the ones returned.
        /// </summary>
        private DataLoggingAlwaysParameterSet usedSegment;

        internal SegmentAlways()
        {
            usedSegment = primarySegment;
        }

        public SegmentAlways(
            int masterTime,
            int numberBoot,
            double[][] longTermPowerEstimationSetting,
            int lastCurrentStateOfCharge,
            int chargingCycles)
            : this()
        {
            usedSegment.MasterTime.Set(masterTime);
            usedSegment.NumberBoot.Set(numberBoot);
            // The input must have at least 5 rows of at least 4 values each. Extra entries are
            // ignored; shorter rows or arrays throw IndexOutOfRangeException, and a null row
            // throws NullReferenceException.
            for (int program = 0; program < 5; program++)
            {
                for (int band = 0; band < 4; band++)
                {
                    usedSegment.LongTermPowerEstimationSetting[program][band].Set(longTermPowerEstimationSetting[program][band]);
                }
            }
            usedSegment.LastCurrentStateOfCharge.Set(lastCurrentStateOfCharge);
            usedSegment.ChargingCycles.Set(chargingCycles);
        }

        public int MasterTime => usedSegment.MasterTime.Get();
        public int NumberBoot => usedSegment.NumberBoot.Get();
        public IReadOnlyList<IReadOnlyList<double>> LongTermPowerEstimationSetting
        {
            get
            {
                // Each access builds a new 5 by 4 copy, so callers cannot change the parameter set
                // through the result.
                var result = new double[5][];
                for (int program = 0; program < 5; program++)
                {
                    result[program] = new double[4];
                    for (int band = 0; band < 4; band++)
                    {
                        result[program][band] = usedSegment.LongTermPowerEstimationSetting[program][band].Get();
                    }
                }
                return result;
            }
        }

        public int LastCurrentStateOfCharge => usedSegment.LastCurrentStateOfCharge.Get();
        public int ChargingCycles => usedSegment.ChargingCycles.Get();

        protected override Bank GetPrimarySegment()
        {
            return primarySegment;
        }

        protected override Bank GetMirrorSegment()
        {
            return mirrorSegment;
        }

        protected override int GetPrimarySegmentAddress()
        {
            return PrimarySegmentAddress;
        }

        protected override int GetMirrorSegmentAddress()
        {
            return MirrorSegmentAddress;
        }

        protected override int GetPrimarySegmentMasterTime()
        {
            // Segment.Read compares this value with the mirror's to pick the copy with the larger
            // master time.
            return primarySegment.MasterTime.Get();
        }

        protected override int GetMirrorSegmentMasterTime()
        {
            return mirrorSegment.MasterTime.Get();
        }

        protected override void SetUsedSegment(bool useMirror)
        {
            usedSegment = useMirror ? mirrorSegment : primarySegment;
        }
    }
}
