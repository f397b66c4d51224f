/*
 * Writes a fixed baseline of values into six parameter sets through their Set methods; the
 * stimulation metadata is read only for its dataword protocol, which selects the first-electrode
 * table. The one static method keeps no state of its own and only changes the objects passed in.
 * Order matters: the protocol switch sits midway, so an unknown protocol throws after the outside,
 * AGC/RC and most control fields are written but before the dataword generator, gating and CFS
 * fields are.
 */
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using System;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    internal class DefaultsModule
    {
        /// <summary>
        /// Every argument is dereferenced directly, so a null argument throws a
        /// NullReferenceException at its first use, possibly after earlier sets have already been
        /// changed.
        /// </summary>
        internal static void Assemble
        (
            StimulationMetadata stimulationMetadata,
            OutsideParameterSet outsideParameters,
            AgcRcParameterSet agcRcParameters,
            ControlParameterSet controlParameters,
            DatawordGeneratorParameterSet datawordGeneratorParameters,
            GatingParameterSet gatingParameters,
            CfsParameterSet cfsParameters
        )
        {
            outsideParameters.TrigLogPhase.Set(5);
            outsideParameters.SelTrans.Set(0);
            outsideParameters.EnBuzzerM.Set(false);
            outsideParameters.TestConf.Set(0);
            outsideParameters.InhLow.Set(false);
            outsideParameters.MonitorEnabled.Set(true);
            outsideParameters.DefThrProg.Set(false);
            outsideParameters.DefVolProg.Set(false);
            outsideParameters.PrepCond.Set(true);
            outsideParameters.SwCoilActive.Set(false);
            outsideParameters.SwCoilMix.Set(false);
            outsideParameters.SwCoilRotTogz.Set(false);

            agcRcParameters.Sdm.Set(0x54);
            agcRcParameters.RcConfig1.Set(0x77);
            agcRcParameters.RcConfig2.Set(0x73);
            agcRcParameters.RcConfig3.Set(0x03);

            controlParameters.InhibEn.Set(false);
            // The foreach clears as many entries as InhibTt and InhibPp hold, unlike the
            // fixed-count loops below.
            foreach (var field in controlParameters.InhibTt)
            {
                field.Set(0);
            }
            foreach (var field in controlParameters.InhibPp)
            {
                field.Set(0);
            }
            controlParameters.EnZeroProfile.Set(false);
            controlParameters.TrigMode.Set(0);
            controlParameters.TrigAdd.Set(0);
            controlParameters.TrigRamAdd.Set(0);

            // The fixed count of 12 requires VcAlpha and VcSecondElectrode to hold at least 12
            // entries, or indexing past the end fails partway through.
            for (int i = 0; i < 12; ++i)
            {
                controlParameters.VcAlpha[i].Set(0);
                controlParameters.VcSecondElectrode[i].Set(0);
            }

            // Only this step depends on the metadata; the two groups of protocols give different
            // VcFirstElectrode layouts across the same 12 entries.
            switch (stimulationMetadata.DatawordProtocol)
            {
                case StmDatawordProtocol.Legacy33:
                case StmDatawordProtocol.Safe:
                    // Entry i gets 2 * i, so entry 3 gets 6 and entry 7 gets 14; entries 8 to 11
                    // all get 0x0F.
                    for (int i = 0; i < 8; ++i)
                    {
                        controlParameters.VcFirstElectrode[i].Set(2 * i);
                    }

                    for (int i = 8; i < 12; ++i)
                    {
                        controlParameters.VcFirstElectrode[i].Set(0x0F);
                    }
                    break;

                case StmDatawordProtocol.Bands20:
                case StmDatawordProtocol.Basic21:
                case StmDatawordProtocol.Advanced16to21:
                case StmDatawordProtocol.Advanced21to16:
                    // Entry i gets i for 0 to 8, so entry 8 gets 8, and entries 9 to 11 then get
                    // the even values 10, 12 and 14.
                    for (int i = 0; i < 9; ++i)
                    {
                        controlParameters.VcFirstElectrode[i].Set(i*1);
                    }
                    controlParameters.VcFirstElectrode[9].Set(10);
                    controlParameters.VcFirstElectrode[10].Set(12);
                    controlParameters.VcFirstElectrode[11].Set(14);
                    break;

                // An unlisted protocol throws here, so fields written above keep their new values
                // while the sets below are left unchanged.
                default:
                    throw new InvalidOperationException("Unknown dataprotocol.");
            }

            controlParameters.VcN.Set(0);
            controlParameters.PatGen.Set(3);


            datawordGeneratorParameters.PowerSaveMode.Set(0);
            datawordGeneratorParameters.EnableLeadingZeros.Set(false);
            // Clears 64 StaticDataWordE entries, so that array must hold at least 64.
            for (int i = 0; i < 64; ++i)
            {
                datawordGeneratorParameters.StaticDataWordE[i].Set(0);
            }

            // Turns off and zeroes the seven per-channel gating arrays for the same 12 entries
            // used above.
            for (int i = 0; i < 12; ++i)
            {
                gatingParameters.Enabled[i].Set(false);
                gatingParameters.SyllableEnabled[i].Set(false);
                gatingParameters.Delay[i].Set(0);
                gatingParameters.RefractoryCounter[i].Set(0);
                gatingParameters.SuperCounter[i].Set(0);
                gatingParameters.EnvelopeThreshold[i].Set(0);
                gatingParameters.IirCoefficient[i].Set(0.0);
            }

            cfsParameters.CfsEnabled.Set(false);
            cfsParameters.BroadbandPulsatileEnabled.Set(false);
            cfsParameters.FwHwRectifiation.Set(false);
            cfsParameters.CfsScalingA.Set(0);
            cfsParameters.CfsScalingK.Set(0);
            cfsParameters.CfsAlpha.Set(0.0);
            cfsParameters.CfsScalingIIR.Set(0);
            cfsParameters.CfsScalingInput.Set(0);
            cfsParameters.CfsA1_1.Set(0.0);
            cfsParameters.CfsA1_2.Set(0.0);
            cfsParameters.CfsA2_1.Set(0.0);
            cfsParameters.CfsA2_2.Set(0.0);
            cfsParameters.CfsA3_1.Set(0.0);
            cfsParameters.CfsA3_2.Set(0.0);
            // CFS uses six per-channel entries, which are fewer than the 12 used for gating and
            // control.
            for (int i = 0; i < 6; ++i)
            {
                cfsParameters.CfsChannelEnabled[i].Set(false);
                cfsParameters.EnvelopeLowPassEnabled[i].Set(false);
                cfsParameters.CfsDsFactor[i].Set(0);
                cfsParameters.CfsQuantization[i].Set(0);
            }
        }
    }
}
