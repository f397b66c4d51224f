/*
 * Describes the byte layout of a system bank and fills it either from a SystemBankMetadata object
 * or from a raw image. Both public constructors first run the private constructor, which builds
 * the layout by creating sub-banks, flag fields, value fields and two checksum fields in a fixed
 * order; that order sets where each value sits in the image. The metadata constructor then copies
 * each setting into its field, while the image constructor reads every field back from the
 * supplied bytes.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    public class SystemBankParameterSet : Bank
    {
        #region Fields
        /// <summary>
        /// Read over a compound of three 8-sized sub-banks (unknown, processor id, command low, in
        /// that order), so one interpreter spans all three as a single unsigned value.
        /// </summary>
        public readonly UnsignedIntFieldInterpreter ProcessorId;
        /// <summary>
        /// Built over the same sub-bank as the eight command flags, so it shows those flags
        /// combined as one unsigned number.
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
        /// Shares its sub-bank with SwitchToProgram0 to SwitchToProgram7 and reads those eight
        /// flags together as one unsigned number.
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
        /// Covers the configuration sub-bank, which holds the five configuration flags followed by
        /// the 3-wide Side field.
        /// </summary>
        public readonly UnsignedIntFieldInterpreter ProcessorConfiguration;
        public readonly BoolField UseLocalAgcThreshold;
        public readonly BoolField UseLocalVolume;
        public readonly BoolField UseExternalControlModule;
        public readonly BoolField EnabledUserControl;
        public readonly BoolField EnabledStoreRcChanges;
        public readonly UnsignedIntField Side;                                           // Lateral configuration (left/right)
        public readonly UnsignedIntField ProgramNumber;                                  // currently used program number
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
        #endregion

        public SystemBankParameterSet(SystemBankMetadata metadata) : this()
        {
            // Each flag below is written into the shared sub-bank built by the private
            // constructor, so the command byte views pick up these values without being set
            // themselves.
            ProcessorId.Set(metadata.ProcessorId);
            
            EnabledVolumeUp.Set(metadata.VolumeUpEnabled);
            EnabledVolumeDown.Set(metadata.VolumeDownEnabled);
            // The two sensitivity flags take the threshold flags crossed over: sensitivity down
            // comes from ThresholdUpEnabled and sensitivity up from ThresholdDownEnabled.
            EnabledSensitivityDown.Set(metadata.ThresholdUpEnabled);
            EnabledSensitivityUp.Set(metadata.ThresholdDownEnabled);
            SetToDefaultVolumeAndSensitivity.Set(metadata.CommandSetDefaultEnabled);
            ActivateMicrophone.Set(metadata.ActivateMicrophoneEnabled);
            ActivateTelecoil.Set(metadata.ActivateTeleCoilEnabled);
            ActivateMicrophoneTelecoilMix.Set(metadata.ActivateMicrophoneTeleCoilMixEnabled);

            // SwitchToProgramEnabled must hold at least eight entries, or indexing it throws
            // IndexOutOfRangeException.
            SwitchToProgram0.Set(metadata.SwitchToProgramEnabled[0]);
            SwitchToProgram1.Set(metadata.SwitchToProgramEnabled[1]);
            SwitchToProgram2.Set(metadata.SwitchToProgramEnabled[2]);
            SwitchToProgram3.Set(metadata.SwitchToProgramEnabled[3]);
            SwitchToProgram4.Set(metadata.SwitchToProgramEnabled[4]);
            SwitchToProgram5.Set(metadata.SwitchToProgramEnabled[5]);
            SwitchToProgram6.Set(metadata.SwitchToProgramEnabled[6]);
            SwitchToProgram7.Set(metadata.SwitchToProgramEnabled[7]);

            UseLocalAgcThreshold.Set(metadata.UseLocalThreshold);
            UseLocalVolume.Set(metadata.UseLocalVolume);
            // Sets three flags for each remote control mode, for example WirelessModule gives user
            // control, external module and store changes all true. A value with no case leaves all
            // three as the private constructor left them.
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

            // The enum is cast to int before being stored in the 3-wide Side field.
            Side.Set((int) metadata.LateralConfiguration);
            ProgramNumber.Set(metadata.ProgramNumber);

            // Volumes must hold at least five entries, or indexing throws
            // IndexOutOfRangeException.
            VolumeBank0.Set(metadata.Volumes[0]);
            VolumeBank1.Set(metadata.Volumes[1]);
            VolumeBank2.Set(metadata.Volumes[2]);
            VolumeBank3.Set(metadata.Volumes[3]);
            VolumeBank4.Set(metadata.Volumes[4]);

            // Thresholds must hold at least five entries, or indexing throws
            // IndexOutOfRangeException.
            AgcThreshold0.Set(metadata.Thresholds[0]);
            AgcThreshold1.Set(metadata.Thresholds[1]);
            AgcThreshold2.Set(metadata.Thresholds[2]);
            AgcThreshold3.Set(metadata.Thresholds[3]);
            AgcThreshold4.Set(metadata.Thresholds[4]);
        }

        /// <summary>
        /// Builds the empty layout through the private constructor first, so SetFromImage has every
        /// field in place before it reads the bytes into them.
        /// </summary>
        public SystemBankParameterSet(byte[] image) : this()
        {
            SetFromImage(image, true);
        }

        #region Private Constructor
        /// <summary>
        /// Passing null to the base gives this bank no parent, making it the top-level bank that
        /// owns every sub-bank and field created below.
        /// </summary>
        private SystemBankParameterSet() : base(null)
        {
            // Each Bank created with this as parent joins the layout in creation order, so the
            // three sized banks here come before the command, configuration and value fields.
            IBank commandLowBank = new Bank(this, 8);
            IBank processorIdBank = new Bank(this, 8);
            IBank unknownProcessorIdBank = new Bank(this, 8);
            // The array order (unknown, processor id, command low) is the order in which
            // ProcessorId combines the three banks.
            IBank allProcessorIdBanks = new CompoundBank(new[] {unknownProcessorIdBank, processorIdBank, commandLowBank});
            ProcessorId = new UnsignedIntFieldInterpreter(allProcessorIdBanks, true);

            // Created with size 0. Each BoolField added below adds to it, so the eight flags make
            // up its content.
            Bank commandHighBank = new Bank(this, 0);
            // Flags are created in reverse of their declared order, and creation order fixes each
            // flag's position, so reordering these lines moves the flags in the image.
            ActivateMicrophoneTelecoilMix = new BoolField(commandHighBank, false);
            ActivateTelecoil = new BoolField(commandHighBank, false);
            ActivateMicrophone = new BoolField(commandHighBank, false);
            SetToDefaultVolumeAndSensitivity = new BoolField(commandHighBank, false);
            EnabledSensitivityUp = new BoolField(commandHighBank, false);
            EnabledSensitivityDown = new BoolField(commandHighBank, false);
            EnabledVolumeDown = new BoolField(commandHighBank, false);
            EnabledVolumeUp = new BoolField(commandHighBank, false);
            // Created after the flags, so it views the whole filled sub-bank rather than adding
            // new space.
            EnabledCommandsLowByte = new UnsignedIntFieldInterpreter(commandHighBank, true);

            // Same pattern as the bank above: the eight program flags are created from 7 down to
            // 0, and the interpreter is built last over all of them.
            Bank commandHighSwitchProgramBank = new Bank(this, 0);
            SwitchToProgram7 = new BoolField(commandHighSwitchProgramBank, false);
            SwitchToProgram6 = new BoolField(commandHighSwitchProgramBank, false);
            SwitchToProgram5 = new BoolField(commandHighSwitchProgramBank, false);
            SwitchToProgram4 = new BoolField(commandHighSwitchProgramBank, false);
            SwitchToProgram3 = new BoolField(commandHighSwitchProgramBank, false);
            SwitchToProgram2 = new BoolField(commandHighSwitchProgramBank, false);
            SwitchToProgram1 = new BoolField(commandHighSwitchProgramBank, false);
            SwitchToProgram0 = new BoolField(commandHighSwitchProgramBank, false);
            EnabledCommandsHighByte = new UnsignedIntFieldInterpreter(commandHighSwitchProgramBank, true);

            // Holds five configuration flags and the 3-wide Side value, with
            // ProcessorConfiguration then created over the whole sub-bank.
            Bank configurationBank = new Bank(this, 0);
            UseLocalAgcThreshold = new BoolField(configurationBank, false);
            UseLocalVolume = new BoolField(configurationBank, false);
            UseExternalControlModule = new BoolField(configurationBank, false);
            EnabledUserControl = new BoolField(configurationBank, false);
            EnabledStoreRcChanges = new BoolField(configurationBank, false);
            Side = new UnsignedIntField(configurationBank, 3);
            ProcessorConfiguration = new UnsignedIntFieldInterpreter(configurationBank, true);
            // Not kept in a member. Building it with this as parent is what puts the checksum into
            // the layout, at this point between the configuration and the program number.
            new ChecksumField(this, new XorBytesHash(0), 8, 0, 6, true, true);
            // Program number, eight volumes and eight AGC thresholds follow as 8-wide fields, in
            // this order.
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
            // A second checksum, after the thresholds, hashed with XorBytesHash seeded with 0xAA;
            // like the first, it exists only through its registration with this bank.
            new ChecksumField(this, new XorBytesHash(0xAA), 8, 7, 17, true, true);
        }
        #endregion
    }
}
