/*
 * Maps SystemBankMetadata, or a raw byte image, onto the system bank layout. The layout has three
 * 8-wide processor-ID sub-banks, two enabled-command sub-banks of eight flags each and a
 * configuration sub-bank, then an XOR checksum. After that come the program number, eight volumes,
 * eight AGC thresholds and a second XOR checksum. The private constructor builds the layout once,
 * and both public constructors chain to it and then either set fields from metadata or load all
 * fields from the image. Each sub-bank is also exposed whole through an
 * UnsignedIntFieldInterpreter, so it can be read either as separate fields or as one number.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.Banks.Interpreter;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.Utility;

// ReSharper disable InconsistentNaming

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    public class SystemBankParameterSet : Bank
    {
        /// <summary>
        /// Reads the three processor-ID sub-banks together as one unsigned value.
        /// </summary>
        public readonly UnsignedIntFieldInterpreter ProcessorId;

        /// <summary>
        /// Shares its sub-bank with the eight command flags below, so it views those same flags as
        /// a single number.
        /// </summary>
        public readonly UnsignedIntFieldInterpreter EnabledCommandsLowByte;

        public readonly BoolField EnabledVolumeUp;

        public readonly BoolField EnabledVolumeDown;

        public readonly BoolField EnabledSensitivityDown;

        public readonly BoolField EnabledSensitivityUp;

        public readonly BoolField SetToDefaultVolumeAndSensitivity;

        public readonly BoolField ActivateMicrophone;

        public readonly BoolField ActivateTelecoil;

        public readonly BoolField ActivateMicrophoneTelecoilMix;

        /// <summary>
        /// Whole-value view of the sub-bank holding the eight SwitchToProgram flags.
        /// </summary>
        public readonly UnsignedIntFieldInterpreter EnabledCommandsHighByte;

        public readonly BoolField SwitchToProgram0;

        public readonly BoolField SwitchToProgram1;

        public readonly BoolField SwitchToProgram2;

        public readonly BoolField SwitchToProgram3;

        public readonly BoolField SwitchToProgram4;

        public readonly BoolField SwitchToProgram5;

        public readonly BoolField SwitchToProgram6;

        public readonly BoolField SwitchToProgram7;

        /// <summary>
        /// Whole-value view of the configuration sub-bank holding the five flags and Side.
        /// </summary>
        public readonly UnsignedIntFieldInterpreter ProcessorConfiguration;

        public readonly BoolField UseLocalAgcThreshold;

        public readonly BoolField UseLocalVolume;

        public readonly BoolField UseExternalControlModule;

        public readonly BoolField EnabledUserControl;

        public readonly BoolField EnabledStoreRcChanges;

        public readonly UnsignedIntField Side;

        public readonly UnsignedIntField ProgramNumber;

        public readonly UnsignedIntField VolumeBank0;

        public readonly UnsignedIntField VolumeBank1;

        public readonly UnsignedIntField VolumeBank2;

        public readonly UnsignedIntField VolumeBank3;

        public readonly UnsignedIntField VolumeBank4;

        public readonly UnsignedIntField VolumeBank5;

        public readonly UnsignedIntField VolumeBank6;
        
        public readonly UnsignedIntField VolumeBank7;

        public readonly UnsignedIntField AgcThreshold0;

        public readonly UnsignedIntField AgcThreshold1;

        public readonly UnsignedIntField AgcThreshold2;

        public readonly UnsignedIntField AgcThreshold3;

        public readonly UnsignedIntField AgcThreshold4;

        public readonly UnsignedIntField AgcThreshold5;

        public readonly UnsignedIntField AgcThreshold6;

        public readonly UnsignedIntField AgcThreshold7;

        #region public

        public SystemBankParameterSet(SystemBankMetadata metadata) : this()
        {
            // Flags and values go straight from metadata. SwitchToProgramEnabled needs at least
            // eight entries, and Volumes and Thresholds at least five, or the indexing throws.
            ProcessorId.Set(metadata.ProcessorId);
            EnabledVolumeUp.Set(metadata.VolumeUpEnabled);
            EnabledVolumeDown.Set(metadata.VolumeDownEnabled);
            // Sensitivity down takes the threshold-up flag, and sensitivity up takes the
            // threshold-down flag.
            EnabledSensitivityDown.Set(metadata.ThresholdUpEnabled);
            EnabledSensitivityUp.Set(metadata.ThresholdDownEnabled);
            SetToDefaultVolumeAndSensitivity.Set(metadata.CommandSetDefaultEnabled);
            ActivateMicrophone.Set(metadata.ActivateMicrophoneEnabled);
            ActivateTelecoil.Set(metadata.ActivateTeleCoilEnabled);
            ActivateMicrophoneTelecoilMix.Set(metadata.ActivateMicrophoneTeleCoilMixEnabled);
            
            SwitchToProgram0.Set(metadata.SwitchToProgramEnabled[0]);
            SwitchToProgram1.Set(metadata.SwitchToProgramEnabled[1]);
            SwitchToProgram2.Set(metadata.SwitchToProgramEnabled[2]);
            SwitchToProgram3.Set(metadata.SwitchToProgramEnabled[3]);
            SwitchToProgram4.Set(metadata.SwitchToProgramEnabled[4]);
            SwitchToProgram5.Set(metadata.SwitchToProgramEnabled[5]);
            SwitchToProgram6.Set(metadata.SwitchToProgramEnabled[6]);
            SwitchToProgram7.Set(metadata.SwitchToProgramEnabled[7]);

            // UseLocalAgcThreshold and UseLocalVolume come directly from metadata, while the
            // remaining three configuration flags are derived from the remote-control choice
            // below.
            UseLocalAgcThreshold.Set(metadata.UseLocalThreshold);
            UseLocalVolume.Set(metadata.UseLocalVolume);

            // Off clears all three flags, Telecoil enables user control and storing RC changes
            // without the external module, and WirelessModule enables all three. Any other value
            // leaves them at their false defaults.
            switch (metadata.RemoteControlInterface)
            {
                case RemoteControlInterface.Off:
                    EnabledUserControl.Set(false);
                    UseExternalControlModule.Set(false);
                    EnabledStoreRcChanges.Set(false);
                    break;
                case RemoteControlInterface.Telecoil:
                    EnabledUserControl.Set(true);
                    UseExternalControlModule.Set(false);
                    EnabledStoreRcChanges.Set(true);
                    break;
                case RemoteControlInterface.WirelessModule:
                    EnabledUserControl.Set(true);
                    UseExternalControlModule.Set(true);
                    EnabledStoreRcChanges.Set(true);
                    break;
            }

            // Side receives the enum's integer value, so that value must fit the width of 3 given
            // to Side.
            Side.Set((int) metadata.LateralConfiguration);
            ProgramNumber.Set(metadata.ProgramNumber);

            VolumeBank0.Set(metadata.Volumes[0]);
            VolumeBank1.Set(metadata.Volumes[1]);
            VolumeBank2.Set(metadata.Volumes[2]);
            VolumeBank3.Set(metadata.Volumes[3]);
            VolumeBank4.Set(metadata.Volumes[4]);
            AgcThreshold0.Set(metadata.Thresholds[0]);
            AgcThreshold1.Set(metadata.Thresholds[1]);
            AgcThreshold2.Set(metadata.Thresholds[2]);
            AgcThreshold3.Set(metadata.Thresholds[3]);
            AgcThreshold4.Set(metadata.Thresholds[4]);
        }

        /// <summary>
        /// Builds the empty layout first and then overwrites the fields from the given bytes; no
        /// metadata is consulted.
        /// </summary>
        public SystemBankParameterSet(byte[] image) : this()
        {
            SetFromImage(image, true);
        }

        #endregion

        #region private

        /// <summary>
        /// Children are attached to this bank in the order written, and each checksum field comes
        /// after the span it follows, so keep this sequence when adding fields.
        /// </summary>
        private SystemBankParameterSet () : base(null)
        {
            // The sub-banks are created low byte first, but the compound lists them as ID1,
            // ID0High, ID0Low, so the interpreted ID combines them in that reversed sequence.
            IBank bankProcID0Low = new Bank(this, 8);
            IBank bankProcID0High = new Bank(this, 8);
            IBank bankProcID1 = new Bank(this, 8);
            IBank bankProcID = new CompoundBank(new[] { bankProcID1, bankProcID0High, bankProcID0Low });
            ProcessorId = new UnsignedIntFieldInterpreter(bankProcID, true);

            // Starts with size 0, and the eight BoolFields added to it form its contents. They are
            // created in reverse of their metadata order, MicrophoneTelecoilMix first and VolumeUp
            // last.
            Bank bankEnabledCommandsLowByte = new Bank(this, 0);
            ActivateMicrophoneTelecoilMix = new BoolField(bankEnabledCommandsLowByte, false);
            ActivateTelecoil = new BoolField(bankEnabledCommandsLowByte, false);
            ActivateMicrophone = new BoolField(bankEnabledCommandsLowByte, false);
            SetToDefaultVolumeAndSensitivity = new BoolField(bankEnabledCommandsLowByte, false);
            EnabledSensitivityUp = new BoolField(bankEnabledCommandsLowByte, false);
            EnabledSensitivityDown = new BoolField(bankEnabledCommandsLowByte, false);
            EnabledVolumeDown = new BoolField(bankEnabledCommandsLowByte, false);
            EnabledVolumeUp = new BoolField(bankEnabledCommandsLowByte, false);
            EnabledCommandsLowByte = new UnsignedIntFieldInterpreter 
                (bankEnabledCommandsLowByte, true);

            // Same pattern: the flags are created from SwitchToProgram7 down to SwitchToProgram0
            // and then wrapped by EnabledCommandsHighByte.
            Bank bankEnabledCommandsHighByte = new Bank(this, 0);
            SwitchToProgram7 = new BoolField(bankEnabledCommandsHighByte, false);
            SwitchToProgram6 = new BoolField(bankEnabledCommandsHighByte, false);
            SwitchToProgram5 = new BoolField(bankEnabledCommandsHighByte, false);
            SwitchToProgram4 = new BoolField(bankEnabledCommandsHighByte, false);
            SwitchToProgram3 = new BoolField(bankEnabledCommandsHighByte, false);
            SwitchToProgram2 = new BoolField(bankEnabledCommandsHighByte, false);
            SwitchToProgram1 = new BoolField(bankEnabledCommandsHighByte, false);
            SwitchToProgram0 = new BoolField(bankEnabledCommandsHighByte, false);
            EnabledCommandsHighByte = new UnsignedIntFieldInterpreter 
                (bankEnabledCommandsHighByte, true);

            // Holds five flags followed by the three-wide Side field.
            Bank bankProcessorConfiguration = new Bank(this, 0);
            UseLocalAgcThreshold = new BoolField(bankProcessorConfiguration, false);
            UseLocalVolume = new BoolField(bankProcessorConfiguration, false);
            UseExternalControlModule = new BoolField(bankProcessorConfiguration, false);
            EnabledUserControl = new BoolField(bankProcessorConfiguration, false);
            EnabledStoreRcChanges = new BoolField(bankProcessorConfiguration, false);
            Side = new UnsignedIntField(bankProcessorConfiguration, 3);
            ProcessorConfiguration = new UnsignedIntFieldInterpreter
                (bankProcessorConfiguration, true);

            // Placed after the six sub-banks above. Its hash starts from 0, while checksum1's hash
            // starts from 0xAA.
            ChecksumField checksum0 = new ChecksumField (
                this, new XorBytesHash (0), 8, 0, 6, true, true);

            // Seventeen fields of width 8 follow: ProgramNumber, eight volumes and eight AGC
            // thresholds.
            ProgramNumber = new UnsignedIntField(this, 8);

            VolumeBank0 = new UnsignedIntField(this, 8);
            VolumeBank1 = new UnsignedIntField(this, 8);
            VolumeBank2 = new UnsignedIntField(this, 8);
            VolumeBank3 = new UnsignedIntField(this, 8);
            VolumeBank4 = new UnsignedIntField(this, 8);
            VolumeBank5 = new UnsignedIntField(this, 8);
            VolumeBank6 = new UnsignedIntField(this, 8);
            VolumeBank7 = new UnsignedIntField(this, 8);

            AgcThreshold0 = new UnsignedIntField(this, 8);
            AgcThreshold1 = new UnsignedIntField(this, 8);
            AgcThreshold2 = new UnsignedIntField(this, 8);
            AgcThreshold3 = new UnsignedIntField(this, 8);
            AgcThreshold4 = new UnsignedIntField(this, 8);
            AgcThreshold5 = new UnsignedIntField(this, 8);
            AgcThreshold6 = new UnsignedIntField(this, 8);
            AgcThreshold7 = new UnsignedIntField(this, 8);

            // Follows those seventeen fields as the last child of the bank.
            ChecksumField checksum1 = new ChecksumField (
                this, new XorBytesHash (0xAA), 8, 7, 17, true, true);
        }

        #endregion
    }
}
