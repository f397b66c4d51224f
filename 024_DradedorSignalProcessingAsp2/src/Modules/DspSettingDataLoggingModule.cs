using System;
using System.Collections.Generic;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    using Dradedor.SignalProcessing.Asp2.Metadata;
    using Dradedor.SignalProcessing.Asp2.ParameterSets;
    using Dradedor.SignalProcessing.Asp2.Utility;

    internal class DspSettingDataLoggingModule
    {
        internal static void Assemble( DspSettingDataLoggingMetadata dataLoggingMetadata, AutomaticGainControlMetadata agcMetadata, MaplawMetadata maplawMetadata, DspSettingParameterSet bank )
        {
            // Gas Gauge Power Estimator
            bank.Alg_PowestWeightcurve.Set( false );
            // These defaults are overwritten further down by the metadata-derived thresholds and
            // coefficient, so they only matter if an exception interrupts assembly.
            bank.DatalogPowestThresholds_Threshold[ 0 ].Set( -80 );
            bank.DatalogPowestThresholds_Threshold[ 1 ].Set( -65 );
            bank.DatalogPowestThresholds_Threshold[ 2 ].Set( -50 );
            bank.DatalogPowestThresholds_Threshold[ 3 ].Set( -35 );
            bank.DatalogPowestThresholds_Threshold[ 4 ].Set( -20 );
            bank.DatalogPowestThresholds_Threshold[ 5 ].Set( -5 );
            bank.DatalogPowestSmoothingCoefficient.Set( 0.00012814998626708984 );

            int mapVolumeDefault = (int)maplawMetadata.VolumeDefault;
            int mapVolumeMinimum = (int)maplawMetadata.VolumeMinimum;
            int mapVolumeMaximum = (int)maplawMetadata.VolumeMaximum;

            int agcSensitivityDefault = (int)agcMetadata.SensitivityDefault;
            int agcSensitivityMinimum = (int)agcMetadata.SensitivityMinimum;
            int agcSensitivityMaximum = (int)agcMetadata.SensitivityMaximum;

            int[] vals = calc_volume_range_thresholds( mapVolumeDefault, mapVolumeMinimum, mapVolumeMaximum );
            for ( int n = 0; n < vals.Length; ++n ) {
                bank.DatalogVolumeRange_Threshold[ n ].Set( vals[ n ] );
            }

            vals = calc_thr_range_thresholds(agcSensitivityDefault, agcSensitivityMinimum, agcSensitivityMaximum );
            for ( int n = 0; n < vals.Length; ++n ) {
                bank.DatalogThrRange_Thresholds[ n ].Set( vals[ n ] );
            }

            // Gas Gauge Power Estimator
            bank.Alg_PowestWeightcurve.Set( dataLoggingMetadata.PowestWeightcurve != 0 );

            // The first value only needs to exceed -100000; each later one must exceed its
            // predecessor or assembly stops with an exception.
            for ( int idx = 0, prev = -100000;idx < 6; idx++ ) {
                int val = dataLoggingMetadata.PowestThresholds_dBSPL[ idx ];
                if ( !( val > prev ) ) {
                    throw new ArgumentException( "dlPowestThresholds_dBSPL must be strictly increasing" );
                }
                // Shifts dB SPL by 108.4 and truncates toward zero, e.g. 70 gives -38.4, stored as
                // -38.
                bank.DatalogPowestThresholds_Threshold[ idx ].Set( (int)( val - 108.4 ) );
                prev = val;
            }
            double tau = dataLoggingMetadata.PowestSmoothingTimeConstant_secs;
            double sampletime_secs = 0.05;
            // The time constant is expressed in 0.05 s samples, e.g. 2 s becomes 40 samples before
            // conversion to a coefficient.
            double coeff = DspUtilities.TimeConstToCoeff( tau / sampletime_secs );
            bank.DatalogPowestSmoothingCoefficient.Set( coeff );

            bank.Alg_Ltpowest.Set(dataLoggingMetadata.LtPowest);
            bank.Alg_IgnoreDlCoil.Set(dataLoggingMetadata.IgnoreDlCoil);
        }

        internal static int[] calc_volume_range_thresholds( int mapVolumeDefault_p, int mapVolumeMinimum_p, int mapVolumeMaximum_p )
        {
            // Each value must lie in 0 to 100; calc_segment_thresholds additionally requires
            // minimum <= default <= maximum.
            if ( !( (mapVolumeDefault_p >= 0) && (mapVolumeMinimum_p >= 0) ) || (mapVolumeMaximum_p < 0) ) {
                throw new ArgumentException( "mapVolumeDefault_p < 0 || mapVolumeMinimum_p < 0 || mapVolumeMaximum_p < 0" );
            }
            if ( !( (mapVolumeDefault_p <= 100) && (mapVolumeMinimum_p <= 100) ) || (mapVolumeMaximum_p > 100) ) {
                throw new ArgumentException( "mapVolumeDefault_p > 100 || mapVolumeMinimum_p > 100 || mapVolumeMaximum_p > 100" );
            }

            List<int> thresholds = new List<int> { 0, 0, 0, 0, 0, 0, 0, 0 };
            calc_segment_thresholds( mapVolumeDefault_p, mapVolumeMinimum_p, mapVolumeMaximum_p, thresholds );
            // Starting prev at -1 rejects any negative threshold as well as duplicates or a
            // descending order.
            for ( int n = 0, prev = -1; n < 8; ++n ) {
                if ( !( thresholds[ n ] > prev ) ) {
                    throw new ArgumentException( "dlVolumeRangeThresholds must be strictly increasing" );
                }
                prev = thresholds[ n ];
            }

            return thresholds.ToArray();
        }

        internal static int[] calc_thr_range_thresholds( int mapSensitivityDefault_p, int mapSensitivityMinimum_p, int mapSensitivityMaximum_p )
        {
            if ( !( (mapSensitivityDefault_p >= 0) && (mapSensitivityMinimum_p >= 0) ) || (mapSensitivityMaximum_p < 0) ) {
                throw new ArgumentException( "mapSensitivityDefault_p < 0 || mapSensitivityMinimum_p < 0 || mapSensitivityMaximum_p < 0" );
            }
            if ( !( (mapSensitivityDefault_p <= 100) && (mapSensitivityMinimum_p <= 100) ) || (mapSensitivityMaximum_p > 100) ) {
                throw new ArgumentException( "mapSensitivityDefault_p > 100 || mapSensitivityMinimum_p > 100 || mapSensitivityMaximum_p > 100" );
            }

            // Sensitivity is inverted as 100 minus value, so the user maximum becomes the lower
            // bound and the minimum the upper bound passed to calc_segment_thresholds.
            int range          = 100 - mapSensitivityMaximum_p;
            int mapSensitivityMinimum = 100 - mapSensitivityMinimum_p;
            int mapSensitivityDefault  = 100 - mapSensitivityDefault_p;

            List<int> thresholds = new List<int>( 8 ) { 0, 0, 0, 0, 0, 0, 0, 0 };
            calc_segment_thresholds(mapSensitivityDefault, range, mapSensitivityMinimum, thresholds );
            for ( int n = 0, prev = -1; n < 8; ++n ) {
                if ( !( thresholds[ n ] > prev ) ) {
                    throw new ArgumentException( "dlThrRangeThresholds must be strictly increasing" );
                }
                prev = thresholds[ n ];
            }

            return thresholds.ToArray();
        }

        /// <summary>
        /// Calculates gas gauge threshold values
        /// </summary>
        /// <param name="default_p">
        /// contains the default value
        /// </param>
        /// <param name="min_p">
        /// contains the minimum value
        /// </param>
        /// <param name="max_p">
        /// contains the maximum value
        /// </param>
        /// <param name="thresholds">
        /// is the threshold values for the gas gauge calculated here
        /// </param>
        /// <remarks>
        /// Calculates threshold values for the volume control and threshold ranges of the gas gauge.
        /// </remarks>
        private static void calc_segment_thresholds(int default_p, int min_p, int max_p, List<int> thresholds) {
            if (max_p > 100 || max_p < 0) {
                throw new ArgumentException("max_p is outside the allowed range from 0 to 100%");
            }
            if ( min_p > 100 || min_p < 0 ) {
                throw new ArgumentException( "min_p is outside the allowed range from 0 to 100%" );
            }
            if ( min_p > max_p ) {
                throw new ArgumentException( "min_p is larger than max_p" );
            }
            if ( min_p > default_p || default_p > max_p ) {
                throw new ArgumentException( "default_p is not in range min_p to max_p" );
            }
            if ( !( thresholds.Count == 8 ) ) {
                throw new ArgumentException( "calc_segment_thresholds only works for a number of 9 segments (8 thresholds)" );
            }

            uint a = 0;
            uint k = 0;
            uint def = 0;
            uint step = 0;
            CalculateUnscaledToScaledParameters( default_p, max_p, min_p, ref a, ref k, ref def, ref step );
            // Values 4 above and 3 below the scaled default, clamped to 0..63, bound the two
            // ranges; the default's own neighbourhood receives no thresholds.
            int tmp1 = NumericalUtility.Constrain( (int)def + 4, 0, 63 );
            int tmp2 = NumericalUtility.Constrain( (int)def - 3, 0, 63 );
            
            // number of thresholds in lower giving range
            int c_num_volrange1 = 62 - tmp1;

            // number of threshold in higher giving range
            int c_num_volrange2 = tmp2 - 1;

            int volrange_sum = c_num_volrange1 + c_num_volrange2;

            int total_thresholds;
            int[] values = new int[ 8 ];
            uint index = 0;

            // handle special cases
            if ( tmp2 == 0 ) {
                values[ index ] = tmp1;
                ++index;
                total_thresholds = 7;
            }
            else if ( tmp1 == 63 ) {
                values[ index ] = tmp2;
                ++index;
                total_thresholds = 7;
            }
            else {
                values[ index ] = tmp2;
                ++index;
                values[ index ] = tmp1;
                ++index;
                total_thresholds = 6;
            }

            // percentage of thresholds in each of the ranges in relation to the total number of thresholds
            int c_no_volrange_thresh1 = (int)Math.Round( (double)c_num_volrange1 / volrange_sum * total_thresholds, MidpointRounding.AwayFromZero );// c_no_volrange_thresh1
            int c_no_volrange_thresh2 = (int)Math.Round( (double)c_num_volrange2 / volrange_sum * total_thresholds, MidpointRounding.AwayFromZero );// c_no_volrange_thresh2

            // Independent rounding can make the two counts miss the total, e.g. two halves of 2.5
            // both rounding to 3.
            if ( !( c_no_volrange_thresh1 + c_no_volrange_thresh2 == total_thresholds ) ) {
                throw new ArgumentException( "calc_segment_thresholds did wrong calculations!" );
            }

            // make sure special cases are seperated to avoid dividing by 0
            if ( c_no_volrange_thresh1 >= 1 ) {
                // Spacing splits the range into count plus one gaps so no threshold lands on tmp1
                // or the range end, e.g. 30 steps and 4 thresholds give 6, 12, 18, 24 above tmp1.
                double limit1 = (double)c_num_volrange1 / (c_no_volrange_thresh1 + 1);

                for ( uint n = 0; n < c_no_volrange_thresh1; ++n ) {
                    values[ index ] = (int)Math.Round( limit1 * (n + 1) + tmp1, MidpointRounding.AwayFromZero );
                    ++index;
                }
            }

            if ( c_no_volrange_thresh2 >= 1 ) {
                double limit2 = (double)c_num_volrange2 / (c_no_volrange_thresh2 + 1);

                for ( uint n = 0; n < c_no_volrange_thresh2; ++n ) {
                    // The upper range is filled downwards from tmp2; Array.Sort restores ascending
                    // order before the caller's strictly increasing check.
                    values[ index ] = (int)Math.Round( -limit2 * (n + 1) + tmp2, MidpointRounding.AwayFromZero );
                    ++index;
                }
            }

            Array.Sort( values );

            for ( int n = 0; n < values.Length; ++n ) {
                thresholds[ n ] = values[ n ];
            }
        }

        /// <summary>
        /// Calculates the unscaled to scaled parameters for the volume control and threshold ranges of the Gas Gauge.
        /// </summary>
        /// <param name="default_p">
        /// contains the default unscaled parameter.
        /// </param>
        /// <param name="maximum_p">
        /// contains the max unscaled parameter.
        /// </param>
        /// <param name="minimum_p">
        /// contains the min unscaled parameter.
        /// </param>
        /// <param name="a">
        /// contains the scale of the unscaled parameters.
        /// </param>
        /// <param name="k">
        /// contains the shift of the unscaled parameters.
        /// </param>
        /// <param name="def">
        /// contains the default of the scaled parameters.
        /// </param>
        /// <param name="step">
        /// contains the step size of the scaled parameters.
        /// </param>
        private static void CalculateUnscaledToScaledParameters(double default_p, double maximum_p, double minimum_p, ref uint a, ref uint k, ref uint def, ref uint step) {
            // Check if the maximum 'maximum_p' is greater than the minimum 'minimum_p'.
            if ( maximum_p < minimum_p ) {
                throw new ArgumentException( "The maximum 'maximum_p' cannot be smaller than the minimum 'minimum_p'." );
            }

            // Check if the default 'default_p' is greater than the minimum 'minimum_p'.
            if ( default_p < minimum_p ) {
                throw new ArgumentException( "The default 'default_p' cannot be smaller than the minimum 'minimum_p'." );
            }

            // Check if the default 'default_p' is smaller than the maximum 'maximum_p'.
            if ( default_p > maximum_p ) {
                throw new ArgumentException( "The default 'default_p' cannot be greater than the maximum 'maximum_p'." );
            }

            // Calculate the rounded shift.
            uint roundedValue = (uint)Math.Round( minimum_p * 0.63, MidpointRounding.AwayFromZero );

            // Constrain the rounded shift.
            uint constrainedShift = Math.Min( 63, Math.Max( 0, roundedValue ) );

            // Calculate the scale.
            int constrainedScale = (int)Math.Ceiling( (maximum_p * 0.63 - constrainedShift) * 64 / 63d - 1 );

            // Constrain the scale.
            constrainedScale = Math.Min( 63 - (int)constrainedShift, Math.Max( 0, constrainedScale ) );

            // Calculate the default value.
            uint constrainedDefault = 32;

            // With a zero scale the default stays at the midpoint 32 instead of dividing a zero
            // span.
            if ( constrainedScale != 0 ) {
                // Default
                constrainedDefault = (uint)Math.Round( Math.Max( 0.0, default_p * 0.63 - constrainedShift ) / ( constrainedScale + 1.0 ) * 64.0, MidpointRounding.AwayFromZero );

                constrainedDefault = Math.Min( 63, Math.Max( 0, constrainedDefault ) );
            }



            // Assign output
            k = constrainedShift;
            a = (uint)constrainedScale;
            step = calcStep( a );
            def = constrainedDefault;
        }

        private static uint calcStep(uint a_vol_temp)
        {
            // Wider scales get smaller steps: 32 and above gives 0, 22 to 31 gives 1, 16 to 21
            // gives 2, lower gives 3.
            if (a_vol_temp >= 32)
            {
                return 0;
            }
            else if (a_vol_temp >= 22)
            {
                return 1;
            }
            else if (a_vol_temp >= 16)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

    }
}
