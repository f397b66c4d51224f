/*
 * Writes start-up values into six parameter sets: outside, AGC/RC, control, dataword generator,
 * gating and CFS. The only input read is the dataword protocol, which chooses the VcFirstElectrode
 * layout; every other value is a constant. Writes happen in source order, so an unknown protocol
 * throws after the outside, AGC/RC and part of the control values are already set.
 */
using System;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    internal class DefaultsModule
    {
        internal static void Assemble(
            Metadata.StimulationMetadata stimulationMetadata,
            OutsideParameterSet outsideParameters,
            AgcRcParameterSet agcRcParameters,
            ControlParameterSet controlParameters,
            DatawordGeneratorParameterSet datawordGeneratorParameters,
            GatingParameterSet gatingParameters,
            CfsParameterSet cfsParameters)
        {
            // Outside parameters.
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

            // AGC and RC parameters.
            agcRcParameters.Sdm.Set(84);
            agcRcParameters.RcConfig1.Set(119);
            agcRcParameters.RcConfig2.Set(115);
            agcRcParameters.RcConfig3.Set(3);

            // Control beasties
            controlParameters.InhibEn.Set(false);

            // InhibTt and InhibPp are cleared entry by entry, whatever their length.
            foreach (var hit in controlParameters.InhibTt)
            {
                hit.Set(0);
            }

            foreach (var hit in controlParameters.InhibPp)
            {
                hit.Set(0);
            }

            controlParameters.EnZeroProfile.Set(false);
            controlParameters.TrigMode.Set(0);
            controlParameters.TrigAdd.Set(0);
            controlParameters.TrigRamAdd.Set(0);

            // Alpha and second electrode are zeroed for all 12 entries regardless of protocol;
            // only the first electrode depends on it below.
            for (var i = 0; i < 12; i++)
            {
                controlParameters.VcAlpha[i].Set(0);
                controlParameters.VcSecondElectrode[i].Set(0);
            }

            switch (stimulationMetadata.DatawordProtocol)
            {
                case Metadata.StmDatawordProtocol.Dp40X:
                case Metadata.StmDatawordProtocol.Dp40C:
                {
                    // Dp40X and Dp40C use every second value: entries 0 to 7 get 0, 2, ..., 14,
                    // and entries 8 to 11 get 15.
                    for (var i = 0; i < 8; i++)
                    {
                        controlParameters.VcFirstElectrode[i].Set(2 * i);
                    }

                    for (var i = 8; i < 12; i++)
                    {
                        controlParameters.VcFirstElectrode[i].Set(15);
                    }

                    break;
                }

                case Metadata.StmDatawordProtocol.Dp40Plus:
                case Metadata.StmDatawordProtocol.Dp40PlusPlus:
                case Metadata.StmDatawordProtocol.Dp40PlusPlusExtended:
                case Metadata.StmDatawordProtocol.Dp40PlusPlusModified:
                {
                    // The Dp40Plus family maps entries 0 to 8 to 0 to 8, then gives 10, 12 and 14
                    // to entries 9 to 11.
                    for (var i = 0; i < 9; i++)
                    {
                        controlParameters.VcFirstElectrode[i].Set(i);
                    }

                    controlParameters.VcFirstElectrode[9].Set(10);
                    controlParameters.VcFirstElectrode[10].Set(12);
                    controlParameters.VcFirstElectrode[11].Set(14);

                    break;
                }

                default:
                {
                    throw new InvalidOperationException("Unknown dataprotocol.");
                }
            }

            controlParameters.VcN.Set(0);
            controlParameters.PatGen.Set(3);

            // Dataword generator.
            datawordGeneratorParameters.PowerSaveMode.Set(0);
            datawordGeneratorParameters.EnableLeadingZeros.Set(false);

            // All 4 * 16 = 64 StaticDataWordE entries are cleared.
            for (var i = 0; i < 4 * 16; i++)
            {
                datawordGeneratorParameters.StaticDataWordE[i].Set(0);
            }

            // Gating is disabled and zeroed for all 12 channels.
            for (var i = 0; i < 12; i++)
            {
                gatingParameters.Enabled[i].Set(false);
                gatingParameters.SyllableEnabled[i].Set(false);
                gatingParameters.Delay[i].Set(0);
                gatingParameters.RefractoryCounter[i].Set(0);
                gatingParameters.SuperCounter[i].Set(0);
                gatingParameters.EnvelopeThreshold[i].Set(0);
                gatingParameters.IirCoefficient[i].Set(0.0);
            }

            // CFS Parameters.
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

            // CFS per-channel settings cover six channels, unlike the 12 used elsewhere in this
            // method.
            for (var i = 0; i < 6; i++)
            {
                cfsParameters.CfsChannelEnabled[i].Set(false);
                cfsParameters.EnvelopeLowPassEnabled[i].Set(false);
                cfsParameters.CfsDsFactor[i].Set(0);
                cfsParameters.CfsQuantization[i].Set(0);
            }
        }
    }
}
