/*
 * Selects the PCM-to-CI filter coefficients and left shift according to the microphone shaping
 * filter's operation mode. The NORMAL coefficients depend on Me1550NotOpus4, which this method
 * reads from the shared internals, so the defaults module must already have run. After the mode
 * switch, the Opus3Legacy system flag forces the Opus 4 NORMAL set regardless of mode. A mode
 * value outside the four cases leaves the coefficients written by earlier modules in place.
 */
using System;

using Dfys = Dradedor.SignalProcessing.Asp2.DspFixedPointFormats;
using Rval = Dradedor.SignalProcessing.Asp2.Types.DspSettings.Range;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.SignalProcessing.Asp2.Modules
{

internal class DspSettingMicrophoneShapingFilterModule
{

    internal static void
    Assemble(DspSystemDefaultsMetadata             systemDefaultsMetadata,
             DspSettingMicrophoneShapingFilterMetadata  microphoneShapingFilterMetadata,
             DspSettingInternals                                internals,
             DspSettingParameterSet                             bank)
    {
        Boolean Opus3Legacy = systemDefaultsMetadata.Opus3Legacy;
        
        MsfOperationMode mode = microphoneShapingFilterMetadata.OperationMode;
        // Read from internals rather than from metadata, so it is true only if the defaults module
        // took its Me1550 branch.
        Boolean Me1550NotOpus4 = internals.Me1550NotOpus4;
        switch(mode)
        {
            case MsfOperationMode.NORMAL:

                // The non-Me1550 set is identical to the defaults module's values. The Me1550 set
                // uses Coef_2 ≈ -Coef_0 with Coef_1 = 0 and a different feedback pair, keeping the
                // same left shift of 1.
                if(!Me1550NotOpus4)
                {
                    // Taken from PcmCiFilterFfCoefficients_Coef_2 in Opus 4:
                    bank.PcmCiFilterFfCoefficients_Coef_2.Set(0.47976136207580566);   //3D5CBD80      // *Dfys.W2_16.fmax
                    bank.PcmCiFilterFfCoefficients_Coef_1.Set(-0.9595228433609009);   //893D5B80      // *Dfys.W2_16.fmax
                    bank.PcmCiFilterFfCoefficients_Coef_0.Set(0.47976136207580566);   //3D5CBD80      // *Dfys.W2_16.fmax

                    bank.PcmCiFilterFbCoefficients_Coef_2.Set(-0.4603424072265625);   //893FC000      // *Dfys.W2_16.fmax
                    bank.PcmCiFilterFbCoefficients_Coef_1.Set(0.9587032794952393);   //3D5EB900      // *Dfys.W2_16.fmax
                    bank.PcmCiFilterLeftShifts           .Set(1           );   //00000001
                }
                else
                {
                    // Me1550: ff [ F4F69AEA, 00000000,  +0B610DEE ]
                    bank.PcmCiFilterFfCoefficients_Coef_2.Set(-0.22013187408447266 );   //F4F69AEA      //
                    bank.PcmCiFilterFfCoefficients_Coef_1.Set(0           );   //00000000      //
                    bank.PcmCiFilterFfCoefficients_Coef_0.Set( 0.2201317548751831 );   //0B610DEE      //

                    // Me1550: fb [ FF3B2DEC, 10379B99]
                    bank.PcmCiFilterFbCoefficients_Coef_2.Set(-0.05973649024963379   );   //FF3B2DEC      //
                    bank.PcmCiFilterFbCoefficients_Coef_1.Set(0.5299426317214966);   //10379B99      //
                    bank.PcmCiFilterLeftShifts           .Set(1   );   //00000001      //
                }
                break;

            case MsfOperationMode.OFF:
                // Every coefficient and the shift become zero, so nothing passes through the
                // filter.
                bank.PcmCiFilterFfCoefficients_Coef_2.Set(0   );   //00000000      // *Dfys.W2_16.fmax
                bank.PcmCiFilterFfCoefficients_Coef_1.Set(0   );   //00000000      // *Dfys.W2_16.fmax
                bank.PcmCiFilterFfCoefficients_Coef_0.Set(0   );   //00000000      // *Dfys.W2_16.fmax

                bank.PcmCiFilterFbCoefficients_Coef_2.Set(0   );   //00000000      // *Dfys.W2_16.fmax
                bank.PcmCiFilterFbCoefficients_Coef_1.Set(0   );   //00000000      // *Dfys.W2_16.fmax
                bank.PcmCiFilterLeftShifts           .Set(0   );   //00000000
                break;

            case MsfOperationMode.PASSTHROUGH:
                // Only Coef_0 is non-zero, at a value just under 1, with no shift, which gives a
                // single direct feed-forward tap.
                bank.PcmCiFilterFfCoefficients_Coef_2.Set(0       );   //00000000      // *Dfys.W2_16.fmax
                bank.PcmCiFilterFfCoefficients_Coef_1.Set(0       );   //00000000      // *Dfys.W2_16.fmax
                bank.PcmCiFilterFfCoefficients_Coef_0.Set(0.99999988079071044922 );   //7FFFF600      // *Dfys.W2_16.fmax

                bank.PcmCiFilterFbCoefficients_Coef_2.Set(0       );   //00000000      // *Dfys.W2_16.fmax
                bank.PcmCiFilterFbCoefficients_Coef_1.Set(0       );   //00000000      // *Dfys.W2_16.fmax
                bank.PcmCiFilterLeftShifts           .Set(0       );   //00000000      //
                break;

            case MsfOperationMode.ZEROOUT:
                // Coef_0 becomes 2^-23 and the shift becomes -24, with all other taps 0.
                bank.PcmCiFilterFfCoefficients_Coef_2.Set(0       );   //00000000      // *Dfys.W2_16.fmax
                bank.PcmCiFilterFfCoefficients_Coef_1.Set(0       );   //00000000      // *Dfys.W2_16.fmax
                bank.PcmCiFilterFfCoefficients_Coef_0.Set(Math.Pow(2, -1.0 * 23)   );   //00000001      // *Dfys.W2_16.fmax

                bank.PcmCiFilterFbCoefficients_Coef_2.Set(0       );   //00000000      // *Dfys.W2_16.fmax
                bank.PcmCiFilterFbCoefficients_Coef_1.Set(0       );   //00000000      // *Dfys.W2_16.fmax
                bank.PcmCiFilterLeftShifts           .Set(-24     );   //FFFFFFE8
                break;
        }

        // Applied last, so it overrides every mode, including OFF, PASSTHROUGH and ZEROOUT.
        if(Opus3Legacy)
        {
            bank.PcmCiFilterFfCoefficients_Coef_2.Set(0.47976136207580566);   //3D5CBD80      // *Dfys.W2_16.fmax
            bank.PcmCiFilterFfCoefficients_Coef_1.Set(-0.9595228433609009);   //893D5B80      // *Dfys.W2_16.fmax
            bank.PcmCiFilterFfCoefficients_Coef_0.Set(0.47976136207580566);   //3D5CBD80      // *Dfys.W2_16.fmax

            bank.PcmCiFilterFbCoefficients_Coef_2.Set(-0.4603424072265625);   //893FC000      // *Dfys.W2_16.fmax
            bank.PcmCiFilterFbCoefficients_Coef_1.Set(0.9587032794952393);   //3D5EB900      // *Dfys.W2_16.fmax
            bank.PcmCiFilterLeftShifts           .Set(1           );   //00000001
        }
    }

}

}
