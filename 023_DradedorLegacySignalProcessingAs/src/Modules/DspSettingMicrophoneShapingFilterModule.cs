/*
 * Chooses the PCM CI filter coefficients and left shift of the setting bank from the microphone
 * shaping filter mode and the processor type. The Opus3Legacy switch can then override that
 * choice. Me1550NotOpus4 is read from internals, which DspSettingDefaultsModule writes, and the
 * same filter fields that module seeds are overwritten here, so this module has to run after it.
 */
using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    // -------------------------------------------------------------------------
    // DSP setting microphone shaping filter module
    // -------------------------------------------------------------------------
    internal class DspSettingMicrophoneShapingFilterModule
    {
        // ---------------------------------------------------------------------
        // MEMBER FUNCTIONS
        // ---------------------------------------------------------------------
        internal static void Assemble(DspSystemDefaultsMetadata systemDefaultsMetadata,
                                      DspSettingMicrophoneShapingFilterMetadata microphoneShapingFilterMetadata,
                                      DspSettingInternals internals,
                                      DspSettingParameterSet bank)
        {
            // Read some data:
            bool opus3Legacy = systemDefaultsMetadata.Opus3Legacy;
            MsfOperationMode mode = microphoneShapingFilterMetadata.OperationMode;
            // This flag is true only when DspSettingDefaultsModule took its Me1550 branch.
            // Otherwise the Opus4 coefficients are used in NORMAL mode.
            bool me1550NotOpus4 = internals.Me1550NotOpus4;

            // Compute coefficients, faster process speed and normal shaping
            switch (mode)
            {
                // A mode not listed in this switch leaves whatever filter values the bank already
                // holds.
                case MsfOperationMode.NORMAL:
                    if (!me1550NotOpus4)
                    {
                        // Opus4:
                        // Notch filter (SA exam paper says 4.5 kHz, and ear simulator says 5 kHz)
                        // 0.239792 * (1 - 2 * z^(-1) + z^(-2)) / (1 - 1.014671 * z^(-1) + 0.504366 * z^(-2))
                        bank.PcmCiFilterFfCoefficients_Coef_2.Set(0.47976136207580566); 
                        // These Opus4 values are identical to the seed values from
                        // DspSettingDefaultsModule and to the Opus3Legacy branch below. NORMAL
                        // mode on Opus4 therefore leaves the filter as seeded.
                        bank.PcmCiFilterFfCoefficients_Coef_1.Set(-0.9595228433609009);   
                        bank.PcmCiFilterFfCoefficients_Coef_0.Set(0.47976136207580566);   
                        bank.PcmCiFilterFbCoefficients_Coef_2.Set(-0.4603424072265625); 
                        bank.PcmCiFilterFbCoefficients_Coef_1.Set(0.9587032794952393); 
                        bank.PcmCiFilterLeftShifts.Set(1);
                    }
                    else
                    {
                        // BRAVO
                        // Notch filter at 4.5 kHz. In fact, a notch filter cannot cut negative
                        // telecoils - only DAI, MT output, etc. Nevertheless, it is better than 
                        // no notch filter at all.
                        // 0.220131841 * (1 - 2 * z^(-1) + z^(-2)) / (1 - 0.59734906 * z^(-1) + 0.05973649 * z^(-2))
                        bank.PcmCiFilterFfCoefficients_Coef_2.Set(-0.22013187408447266); 
                        // The Bravo set changes every feedforward and feedback coefficient. Coef_1
                        // is zero here, which stays inside the [-2, 2) range noted in the defaults
                        // module.
                        bank.PcmCiFilterFfCoefficients_Coef_1.Set(0.0);   
                        bank.PcmCiFilterFfCoefficients_Coef_0.Set(0.2201317548751831);   
                        bank.PcmCiFilterFbCoefficients_Coef_2.Set(-0.05973649024963379); 
                        bank.PcmCiFilterFbCoefficients_Coef_1.Set(0.5299426317214966); 
                        bank.PcmCiFilterLeftShifts.Set(1);
                    }
                    break;
                case MsfOperationMode.OFF:
                    // DISABLE FILTER
                    bank.PcmCiFilterFfCoefficients_Coef_2.Set(0.0);
                    // With every coefficient and the shift at zero, the filter is switched off
                    // rather than made transparent.
                    bank.PcmCiFilterFfCoefficients_Coef_1.Set(0.0);
                    bank.PcmCiFilterFfCoefficients_Coef_0.Set(0.0); // Controls filter ON/OFF
                    bank.PcmCiFilterFbCoefficients_Coef_2.Set(0.0);
                    bank.PcmCiFilterFbCoefficients_Coef_1.Set(0.0);
                    bank.PcmCiFilterLeftShifts.Set(0);
                    break;
                case MsfOperationMode.PASSTHROUGH:
                    // DISABLE NOTCH FILTER
                    bank.PcmCiFilterFfCoefficients_Coef_2.Set(0.0);
                    bank.PcmCiFilterFfCoefficients_Coef_1.Set(0.0);
                    // Passthrough puts 1 - 2^(-21) on Coef_0 with shift 0. Under the 2^(L1) gain
                    // in the defaults module's formula, the input passes at just under unity.
                    bank.PcmCiFilterFfCoefficients_Coef_0.Set(0.9999998807907104); 
                    bank.PcmCiFilterFbCoefficients_Coef_2.Set(0.0);
                    bank.PcmCiFilterFbCoefficients_Coef_1.Set(0.0);
                    bank.PcmCiFilterLeftShifts.Set(0);
                    break;
                case MsfOperationMode.ZEROOUT:
                    // DISABLE NOTCH FILTER
                    bank.PcmCiFilterFfCoefficients_Coef_2.Set(0.0);
                    bank.PcmCiFilterFfCoefficients_Coef_1.Set(0.0);
                    // Coef_0 of 2^(-23) with a left shift of -24 gives a total feedforward gain of
                    // about 2^(-47). The output is driven to effectively zero while Coef_0 itself
                    // stays non-zero.
                    bank.PcmCiFilterFfCoefficients_Coef_0.Set(Math.Pow(2.0, -23.0));
                    bank.PcmCiFilterFbCoefficients_Coef_2.Set(0.0);
                    bank.PcmCiFilterFbCoefficients_Coef_1.Set(0.0);
                    bank.PcmCiFilterLeftShifts.Set(-24);
                    break;
            }

            // Public (not Me1550) Opus3Legacy:
            if (opus3Legacy)
            {
                // Mimic Opus3 notch filter: XFiles says 5 kHz center frequency.
                // 0.239792 * (1 - 2 * z^(-1) + z^(-2)) / (1 - 1.014671 * z^(-1) + 0.504366 * z^(-2))
                bank.PcmCiFilterFfCoefficients_Coef_2.Set(0.47976136207580566); 
                // This branch runs after the mode switch, so it replaces the coefficients even in
                // OFF, PASSTHROUGH or ZEROOUT mode. DspSettingDefaultsModule rejects Opus3Legacy
                // on Me1550 processors, so when both modules read the same system metadata, this
                // path is only reached on Opus4.
                bank.PcmCiFilterFfCoefficients_Coef_1.Set(-0.9595228433609009);   
                bank.PcmCiFilterFfCoefficients_Coef_0.Set(0.47976136207580566);   
                bank.PcmCiFilterFbCoefficients_Coef_2.Set(-0.4603424072265625); 
                bank.PcmCiFilterFbCoefficients_Coef_1.Set(0.9587032794952393); 
                bank.PcmCiFilterLeftShifts.Set(1);
            }
        }
    }
}
