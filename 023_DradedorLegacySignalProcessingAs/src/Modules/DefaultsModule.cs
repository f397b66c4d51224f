using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    // Defaults
    // Comment:
    //  - Updating a register that shouldn't have been updated should not have any
    // negative consequences (it is said on the web that the registers are
    // not re-written if the value is unchanged between Update and Put).
    // Therefore, updating a register that shouldn't have been updated is
    // considered "safe".

    // - Failing to update a register that should have been updated could
    // have negative consequences. The registers in the stimulation
    // sequencer MUST be updated before the stimulation is started. This is
    // how the GUI behaviour works (write a value in the GUI => the
    // corresponding register is updated) and the software SHALL mimicry
    // this mode of operation.

    internal class DefaultsModule
    {
        /// <summary>
        /// Writes a fixed default into every register of each parameter set, so no value from an
        /// earlier session survives into stimulation. Redundant writes are accepted; a missed
        /// register is the risk, so any register added to these sets needs a default here. All
        /// parameter sets must be non-null.
        /// </summary>
        internal static void Assemble(StimulationMetadata stimulationMetadata, 
            OutsideParameterSet outsideParameters,
            AgcRcParameterSet agcRcParameters,
            ControlParameterSet controlParameters,
            DatawordGeneratorParameterSet datawordGeneratorParameters,
            GatingParameterSet gatingParameters,
            CfsParameterSet cfsParameters)
        {
            // Only trigger phase, monitoring and preparation condition get non-zero or true
            // defaults; coil switching and buzzer stay off.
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

            // Fixed non-zero automatic gain control settings rather than zeros.
            agcRcParameters.Sdm.Set(84);
            agcRcParameters.RcConfig1.Set(119);
            agcRcParameters.RcConfig2.Set(115);
            agcRcParameters.RcConfig3.Set(3);

            controlParameters.InhibEn.Set(false);
            
            // Every inhibit register is cleared whatever the array length, so an empty array is
            // simply skipped.
            foreach (var register in controlParameters.InhibTt)
            {
                register.Set(0);
            }
            
            foreach (var register in controlParameters.InhibPp)
            {
                register.Set(0);
            }

            controlParameters.EnZeroProfile.Set(false);
            controlParameters.TrigMode.Set(0);
            controlParameters.TrigAdd.Set(0);
            controlParameters.TrigRamAdd.Set(0);

            // The loop bound of 12 matches the channel count used for VcFirstElectrode and gating
            // below; the parameter arrays must hold at least 12 entries or indexing throws.
            for (var i = 0; i < 12; i++)
            {
                controlParameters.VcAlpha[i].Set(0); // this is called VC_ALPHA_REG in the original code
                controlParameters.VcSecondElectrode[i].Set((UInt32) (0)); // this is called TABSEL_REG in the original code
            }

            // VcFirstElectrode is the only register whose default depends on the stimulation
            // pattern; every other value here is fixed.
            var datawordProtocol = stimulationMetadata.DatawordProtocol;
            switch (datawordProtocol)
            {
                case StmDatawordProtocol.Dp40Plus:
                case StmDatawordProtocol.Dp40PlusPlus:
                case StmDatawordProtocol.Dp40PlusPlusExtended:
                case StmDatawordProtocol.Dp40PlusPlusModified:
                    // Eight-electrode protocols map channels 0..8 one-to-one onto electrodes 0..8;
                    // channels 9..11 take 10, 12 and 14, so all twelve channels get a first
                    // electrode.
                    for (int electrode = 0, channel = 0; electrode < 9; ++electrode, ++channel)
                        controlParameters.VcFirstElectrode[channel].Set(electrode);

                    controlParameters.VcFirstElectrode[9].Set(10);
                    controlParameters.VcFirstElectrode[10].Set(12);
                    controlParameters.VcFirstElectrode[11].Set(14);
                    break;
                case StmDatawordProtocol.Dp40X:
                case StmDatawordProtocol.Dp40C:
                    // Interleaved protocols use only eight channels on even electrodes, e.g.
                    // channel 3 gets 6 and channel 7 gets 14; channels 8..11 are parked at 15.
                    for (int channel = 0; channel < 8; ++channel)
                        controlParameters.VcFirstElectrode[channel].Set(2 * channel);

                    for (int channel = 8; channel < 12; ++channel)
                        controlParameters.VcFirstElectrode[channel].Set(15);
                    break;
                default:
                    // Any protocol value outside the six listed aborts assembly before gating,
                    // dataword or fine-structure registers are written, leaving those sets only
                    // partly reset.
                    throw new InvalidOperationException("Unknown dataprotocol."); // never happens (PROTOCOL_VALUE)
            }

            controlParameters.VcN.Set(0);
            controlParameters.PatGen.Set(3);

            datawordGeneratorParameters.PowerSaveMode.Set(0);
            datawordGeneratorParameters.EnableLeadingZeros.Set(false);

            // All 64 static dataword entries are cleared; the array must hold at least 64
            // elements.
            for (var i = 0; i < 64; ++i)
            {
                datawordGeneratorParameters.StaticDataWordE[i].Set(0);
            }

            for (var channel = 0; channel < 12; ++channel)
            {
                gatingParameters.Enabled[channel].Set(false);
                gatingParameters.SyllableEnabled[channel].Set(false);
                gatingParameters.Delay[channel].Set(0);
                gatingParameters.RefractoryCounter[channel].Set(0);
                gatingParameters.SuperCounter[channel].Set(0);
                gatingParameters.EnvelopeThreshold[channel].Set(0);
                gatingParameters.IirCoefficient[channel].Set(0d);
            }

            cfsParameters.CfsEnabled.Set(false);
            cfsParameters.BroadbandPulsatileEnabled.Set(false);
            cfsParameters.FwHwRectifiation.Set(false);
            cfsParameters.CfsScalingA.Set(0);
            cfsParameters.CfsScalingK.Set(0);
            cfsParameters.CfsAlpha.Set(0d);
            cfsParameters.CfsScalingIIR.Set(0);
            cfsParameters.CfsScalingInput.Set(0);
            cfsParameters.CfsA1_1.Set(0d);
            cfsParameters.CfsA1_2.Set(0d);
            cfsParameters.CfsA2_1.Set(0d);
            cfsParameters.CfsA2_2.Set(0d);
            cfsParameters.CfsA3_1.Set(0d);
            cfsParameters.CfsA3_2.Set(0d);

            // Fine-structure coding has six per-channel entries, not twelve; each array must hold
            // at least six.
            for (var channel = 0; channel < 6; ++channel)
            {
                cfsParameters.CfsChannelEnabled[channel].Set(false);
                cfsParameters.EnvelopeLowPassEnabled[channel].Set(false);
                cfsParameters.CfsDsFactor[channel].Set(0);
                cfsParameters.CfsQuantization[channel].Set(0);
            }
        }
    }
}
