namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    using System;
    using System.Collections.Generic;

    using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
    using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
    using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

    internal class DspSettingDataLoggingModule
    {
        internal static void Assemble(
            DspSettingDataLoggingMetadata dataLoggingMetadata,
            AutomaticGainControlMetadata agcMetadata,
            MaplawMetadata maplawMetadata,
            DspSettingParameterSet bank)
        {
            // Disable PowEst weightcurve per default, it is set from the metadata below
            bank.Alg_PowestWeightcurve.Set(false);

            // Specified default 0 dB SPL_peak = 108.4 dB SPL_RMS in the PowEst tone used in noiseRoom measurements
            // Equivalent periodic calibration level of 0 dB SPL_peak is achieved by converting to these PowEst values used in ASIC
            bank.DatalogPowestThresholds_Threshold[0].Set(-80); // =  28.4 SPL_peak
            // These defaults are always overwritten by the metadata loop below unless that loop
            // throws first.
            bank.DatalogPowestThresholds_Threshold[1].Set(-65); // =  43.4 SPL_peak
            bank.DatalogPowestThresholds_Threshold[2].Set(-50); // =  58.4 SPL_peak
            bank.DatalogPowestThresholds_Threshold[3].Set(-35); // =  73.4 SPL_peak
            bank.DatalogPowestThresholds_Threshold[4].Set(-20); // =  88.4 SPL_peak
            bank.DatalogPowestThresholds_Threshold[5].Set(-5); // = 103.4 SPL_peak
            // This default is replaced by the coefficient derived from metadata further down.
            bank.DatalogPowestSmoothingCoefficient.Set(0.00012814998626708984);

            // Data logging thresholds
            // Always get valid threshold values, just to be sure to get a MAP state when MAP ranges are not set
            // meaning that DLVol_Default, DLVol_Min, DLVol_Max is not set, but ALGARCT_Sensativity is.
            int mapVolumeDefault_p = (int)maplawMetadata.VolumeDefault;
            int mapVolumeMinimum_p = (int)maplawMetadata.VolumeMinimum;
            int mapVolumeMaximum_p = (int)maplawMetadata.VolumeMaximum;
            int mapSensitivityDefault_p = (int)agcMetadata.SensitivityDefault;
            int mapSensitivityMinimum_p = (int)agcMetadata.SensitivityMinimum;
            int mapSensitivityMaximum_p = (int)agcMetadata.SensitivityMaximum;

            // Volume maps directly onto the segment range. The helper throws if any value is
            // outside 0..100 or the results do not strictly rise.
            var thr_temp = calc_volume_range_thresholds(
                mapVolumeDefault_p,
                mapVolumeMinimum_p,
                mapVolumeMaximum_p);

            for (int w_p = 0; w_p < thr_temp.Length; w_p++)
            {
                bank.DatalogVolumeRange_Threshold[w_p].Set(thr_temp[w_p]);
            }

            thr_temp = calc_thr_range_thresholds(
                mapSensitivityDefault_p,
                mapSensitivityMinimum_p,
                mapSensitivityMaximum_p);
            for (int w_p = 0; w_p < thr_temp.Length; w_p++)
            {
                bank.DatalogThrRange_Thresholds[w_p].Set(thr_temp[w_p]);
            }

            // Any nonzero metadata value enables the weight curve, replacing the false set at the
            // top.
            bank.Alg_PowestWeightcurve.Set(
                dataLoggingMetadata.PowestWeightcurve != 0);

            // Personal map settings (5) - Powest

            // The PowestThreshold_dBPASPL have descriptions on what they represent in SPL specified/off-line defined by the fitting software as well as the SPL specifications by which they are calculated.
            //
            // The dBPASPL thresholds are converted by subtracting 108.4 from the dBSPL thresholds.
            int[] powest_thresholds_dBPASPL_p =
            {
                dataLoggingMetadata.PowestThresholds_dBSPL[0],
                dataLoggingMetadata.PowestThresholds_dBSPL[1],
                dataLoggingMetadata.PowestThresholds_dBSPL[2],
                dataLoggingMetadata.PowestThresholds_dBSPL[3],
                dataLoggingMetadata.PowestThresholds_dBSPL[4],
                dataLoggingMetadata.PowestThresholds_dBSPL[5],
            };

            // The sentinel lets any realistic first value pass. After that, each dB SPL value must
            // strictly exceed the previous one.
            int last_octave_threshold = -100000;
            for (int range = 0; range < 6; range++)
            {
                int thr_p = powest_thresholds_dBPASPL_p[range];
                if (thr_p <= last_octave_threshold)
                {
                    throw new System.ArgumentException("dlPowestThresholds_dBSPL must be strictly increasing");
                }

                // The cast truncates toward zero, so 60 dB SPL becomes -48.4 and is stored as -48.
                bank.DatalogPowestThresholds_Threshold[range].Set((int)(thr_p - 108.4));
                last_octave_threshold = thr_p;
            }

            // Calculate time constant in seconds
            double TC_sec_p = dataLoggingMetadata.PowestSmoothingTimeConstant_secs;
            double speech_analysis_sampling_time = 0.05;
            // Divides by the 0.05 s analysis period so the time constant is counted in frames. For
            // example, 1 s gives 20 frames.
            var coeff_val = DspUtilities.TimeConstToCoeff(TC_sec_p / speech_analysis_sampling_time);
            bank.DatalogPowestSmoothingCoefficient.Set(coeff_val);

            // Setting bit for whether ALGLTPowest "computes a long term time average of the Powest input"
            bank.Alg_Ltpowest.Set(dataLoggingMetadata.LtPowest);

            // DL Coil indicator
            bank.Alg_IgnoreDlCoil.Set(dataLoggingMetadata.IgnoreDlCoil);
        }

        internal static int[] calc_volume_range_thresholds(
            int mapVolumeDefault_p,
            int mapVolumeMinimum_p,
            int mapVolumeMaximum_p)
        {
            if (mapVolumeDefault_p < 0 || mapVolumeMinimum_p < 0 || mapVolumeMaximum_p < 0)
            {
                throw new System.ArgumentException("mapVolumeDefault_p < 0 || mapVolumeMinimum_p < 0 || mapVolumeMaximum_p < 0");
            }

            if (mapVolumeDefault_p > 100 || mapVolumeMinimum_p > 100 || mapVolumeMaximum_p > 100)
            {
                throw new System.ArgumentException("mapVolumeDefault_p > 100 || mapVolumeMinimum_p > 100 || mapVolumeMaximum_p > 100");
            }

            // Exactly 8 entries are required, because calc_segment_thresholds rejects any other
            // count.
            var thrRangeThresholds_p = new List<int>() { 0, 0, 0, 0, 0, 0, 0, 0 };

            // ALGARCT_Sensitivity can also be passed to the function and then the 2nd and 3rd argumen(ts) has to be switched
            calc_segment_thresholds(
                mapVolumeDefault_p,
                mapVolumeMinimum_p,
                mapVolumeMaximum_p,
                thrRangeThresholds_p);

            // Starting at -1 means the first threshold must be 0 or more, and every later
            // threshold must be strictly greater than the one before.
            int last_threshold = -1;
            for (int w_p = 0; w_p < 8; w_p++)
            {
                if (thrRangeThresholds_p[w_p] <= last_threshold)
                {
                    throw new System.ArgumentException("dlVolumeRangeThresholds must be strictly increasing");
                }

                last_threshold = thrRangeThresholds_p[w_p];
            }

            return thrRangeThresholds_p.ToArray();
        }

        internal static int[] calc_thr_range_thresholds(
            int mapSensitivityDefault_p,
            int mapSensitivityMinimum_p,
            int mapSensitivityMaximum_p)
        {
            if (mapSensitivityDefault_p < 0 || mapSensitivityMinimum_p < 0 || mapSensitivityMaximum_p < 0)
            {
                throw new System.ArgumentException("mapSensitivityDefault_p < 0 || mapSensitivityMinimum_p < 0 || mapSensitivityMaximum_p < 0");
            }

            if (mapSensitivityDefault_p > 100 || mapSensitivityMinimum_p > 100 || mapSensitivityMaximum_p > 100)
            {
                throw new System.ArgumentException("mapSensitivityDefault_p > 100 || mapSensitivityMinimum_p > 100 || mapSensitivityMaximum_p > 100");
            }

            // Calculate the thr_range_thresholds by calling calc_segment_thresholds with modified input arguments
            // to mirror the calculations for the volume thresholds (where last and third input are swapped)
            int invertedSensitivityMax = 100 - mapSensitivityMaximum_p;
            int invertedSensitivityMin = 100 - mapSensitivityMinimum_p;
            int invertedSensitivityDefault = 100 - mapSensitivityDefault_p;

            // Exactly 8 entries are required, because calc_segment_thresholds rejects any other
            // count.
            var thrRangeThresholds_p = new List<int>(8) { 0, 0, 0, 0, 0, 0, 0, 0 };
            calc_segment_thresholds(
                invertedSensitivityDefault,
                invertedSensitivityMax,
                invertedSensitivityMin,
                thrRangeThresholds_p);

            // Starting at -1 means the first threshold must be 0 or more, and every later
            // threshold must be strictly greater than the one before.
            int last_threshold = -1;
            for (int w_p = 0; w_p < 8; w_p++)
            {
                if (thrRangeThresholds_p[w_p] <= last_threshold)
                {
                    throw new System.ArgumentException("dlThrRangeThresholds must be strictly increasing");
                }

                last_threshold = thrRangeThresholds_p[w_p];
            }

            return thrRangeThresholds_p.ToArray();
        }

        /// <summary>
        /// Sets the thresholds for the specified volume- and threshold range.
        /// </summary>
        /// <param name="default_p">The default_p.</param>
        /// <param name="min_p">The min_p.</param>
        /// <param name="max_p">The max_p.</param>
        /// <param name="thresholds">
        /// In case of VOL: The volume thresholds (Assumed to be dBSPL)<br/>
        /// In case of THR: The threshold range thresholds (assumed as percent AGC volume compression. But the percentages are inverted when calling the function to be able to use the same function)
        /// </param>
        private static void calc_segment_thresholds(
            int default_p,
            int min_p,
            int max_p,
            List<int> thresholds)
        {
            // Sanity check input arguments
            if (max_p > 100 || max_p < 0)
            {
                throw new System.ArgumentException("max_p is outside the allowed range from 0 to 100%");
            }

            if (min_p > 100 || min_p < 0)
            {
                throw new System.ArgumentException("min_p is outside the allowed range from 0 to 100%");
            }

            if (min_p > max_p)
            {
                throw new System.ArgumentException("min_p is larger than max_p");
            }

            // The default must lie inside min..max, inclusive at both ends.
            if (min_p > default_p || default_p > max_p)
            {
                throw new System.ArgumentException("default_p is not in range min_p to max_p");
            }

            if (thresholds.Count != 8)
            {
                throw new System.ArgumentException("calc_segment_thresholds only works for a number of 9 segments (8 thresholds)");
            }

            uint scdPl_FromMin = 0;
            uint scdStep_size = 0;
            uint scdK_DefaultToMax = 0;
            uint scdDef = 0;
            // Only the scaled default (def) is used after this call; the other outputs are not
            // read in this method.
            CalculateUnscaledToScaledParameters(
                default_p,
                max_p,
                min_p,
                ref scdPl_FromMin,
                ref scdK_DefaultToMax,
                ref scdDef,
                ref scdStep_size);

            // save scdDef (center) for convenience
            int mapDefault_p = (int)scdDef;

            // Calculate lower and upper threshold and bound them to a legal interval
            int upper_thr_limit = NumericalUtility.Constrain(mapDefault_p + 4, 0, 63);
            // The limits are placed 3 below and 4 above the scaled default, and both are clamped
            // to 0..63.
            int lower_thr_limit = NumericalUtility.Constrain(mapDefault_p - 3, 0, 63);

            // Calculate the available range for interpolation beside the lower and upper thresholds.
            int available_range_top = 62 - upper_thr_limit;
            int available_range_bottom = lower_thr_limit - 1;

            // 62 because no segment thr must exceed 62
            // 1 because lowest segment thr is always 1 (to make us safe from div-zero)
            int available_range = available_range_top + available_range_bottom;

            // calculate between how many slots we can intrapolate
            int slots_available;
            int[] ultimateThresholds = new int[8];

            uint thr_array_indx = 0;

            // The lower limit is 0 when the scaled default is 3 or less. In that case only the
            // upper limit is stored and 7 slots remain. The same holds for an upper limit of 63
            // when the scaled default is 59 or more.
            if (lower_thr_limit == 0) // if lowest thr will be 0
            {
                ultimateThresholds[thr_array_indx++] = upper_thr_limit; // only the upper_thr_limit is used
                slots_available = 7;
            }
            else if (upper_thr_limit == 63) // if highest thr will be 63
            {
                ultimateThresholds[thr_array_indx++] = lower_thr_limit; // only the lower_thr_limit is used
                slots_available = 7;
            }
            else
            {
                ultimateThresholds[thr_array_indx++] = lower_thr_limit; // Bottom segment thr will be set to the "BOTTOM SCD"

                // Write upper_thr_limit...
                ultimateThresholds[thr_array_indx++] = upper_thr_limit; // The top segment thr will bet set to the "TOP SCD"

                slots_available = 6;
            }

            // calculate "distribution fraction" from the two areas (free range) from upper_thr_limit to 62 and from lower_thr_limit to 1
            int additional_upper_segments = (int)Math.Round(((double)available_range_top / (double)available_range) * (double)slots_available, MidpointRounding.AwayFromZero);
            int additional_lower_segments = (int)Math.Round(((double)available_range_bottom / (double)available_range) * (double)slots_available, MidpointRounding.AwayFromZero);

            // if we added more segments something is wrong
            if (additional_upper_segments + additional_lower_segments != slots_available)
            {
                throw new System.ArgumentException("calc_segment_thresholds did wrong calculations!");
            }

            // First calculate the upper segments
            if (additional_upper_segments >= 1)
            {
                // The distance divided by the amount of segments gives us the basis used in distributing the segments
                var upper_basis = (double)available_range_top / (double)(additional_upper_segments + 1);

                // Calculate the new thresholds above the upper_thr_limit
                for (int i = 0; i < additional_upper_segments; i++)
                {
                    ultimateThresholds[thr_array_indx++] = (int)Math.Round((upper_basis * (i + 1)) + upper_thr_limit, MidpointRounding.AwayFromZero);
                }
            }

            // The lower segments
            if (additional_lower_segments >= 1)
            {
                // The distance divided by the amount of segments gives us the basis used in distributing the segments
                var lower_basis = (double)available_range_bottom / (double)(additional_lower_segments + 1);

                // Calculate the new thresholds below the lower_thr_limit
                for (int i = 0; i < additional_lower_segments; i++)
                {
                    // Lower thresholds are written in descending order, so the sort below is
                    // needed to make the whole array ascend.
                    ultimateThresholds[thr_array_indx++] = (int)Math.Round((-lower_basis * (i + 1)) + lower_thr_limit, MidpointRounding.AwayFromZero);
                }
            }

            // Sort the complete thresholds
            Array.Sort(ultimateThresholds);

            for (int w_p = 0; w_p < ultimateThresholds.Length; w_p++)
            {
                thresholds[w_p] = ultimateThresholds[w_p];
            }
        }

        private static void CalculateUnscaledToScaledParameters(
            double default_p,
            double maximum_p,
            double minimum_p,
            ref uint a,
            ref uint k,
            ref uint def,
            ref uint step)
        {
            // Sanity check the input paramters
            if (maximum_p < minimum_p)
            {
                throw new ArgumentException("The maximum 'maximum_p' cannot be smaller than the minimum 'minimum_p'.");
            }

            if (default_p < minimum_p)
            {
                throw new ArgumentException("The default 'default_p' cannot be smaller than the minimum 'minimum_p'.");
            }

            if (default_p > maximum_p)
            {
                throw new ArgumentException("The default 'default_p' cannot be greater than the maximum 'maximum_p'.");
            }

            // Convert the minimum from 0-100% into the internal range 0-63
            uint unscaledMinP = (uint)Math.Round(minimum_p * 0.63, MidpointRounding.AwayFromZero);
            unscaledMinP = Math.Min(63, Math.Max(0, unscaledMinP));

            // Example with max 100 and min 0: ceil(63*64/63 - 1) = 63. The clamp keeps min + k at
            // or below 63.
            var unscaled_k = (int)Math.Ceiling(((maximum_p * 0.63 - unscaledMinP) * 64d / 63d) - 1d);
            unscaled_k = Math.Min(63 - (int)unscaledMinP, Math.Max(0, unscaled_k));
            uint unscaled_def = (uint)32;
            if (unscaled_k != 0)
            {
                // Maps the default into the 0..63 span above the scaled minimum. When unscaled_k
                // is 0 the range is empty, and the default stays at the midpoint 32.
                unscaled_def = (uint)Math.Round(Math.Max(0d, default_p * 0.63 - unscaledMinP) / (unscaled_k + 1d) * 64d, MidpointRounding.AwayFromZero);
                unscaled_def = Math.Min(63, Math.Max(0, unscaled_def));
            }

            k = unscaledMinP;
            a = (uint)unscaled_k;
            step = calcStep(a);
            def = unscaled_def;
        }

        private static uint calcStep(uint a_vol_temp)
        {
            // Step is 0 for a value of 32 or more, 1 for 22..31, 2 for 16..21 and 3 below 16.
            if (!(a_vol_temp < 32))
            {
                return 0;
            }
            else if (!(a_vol_temp < 22))
            {
                return 1;
            }
            else if (!(a_vol_temp < 16))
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
