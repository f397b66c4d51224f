/*
 * Lays out and fills the system bank of an Opus4 processor. Typed field objects sit over small
 * byte-sized sub-banks and over the bank itself. The private constructor builds the layout: three
 * sub-banks joined into a compound for ProcessorId, a byte of command-enable flags, a byte of
 * program-switch flags, and a configuration byte. After these come an XOR checksum field, then the
 * program number, eight volumes, eight AGC thresholds, and a second XOR checksum field. One public
 * constructor fills the fields from SystemBankMetadata. The other loads them from a raw byte
 * image.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Hardware.Processors.Banks.Interpreter;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets {
  public class SystemBankParameterSet : Bank {
    /// <summary>
    /// Reads and writes across the compound bank built in the private constructor, not across a
    /// single byte.
    /// </summary>
    public readonly UnsignedIntFieldInterpreter ProcessorId;

    public readonly UnsignedIntFieldInterpreter EnabledCommandsLowByte;
    public readonly BoolField EnabledVolumeUp;
    public readonly BoolField EnabledVolumeDown;
    public readonly BoolField EnabledSensitivityDown;
    public readonly BoolField EnabledSensitivityUp;
    public readonly BoolField SetToDefaultVolumeAndSensitivity;
    public readonly BoolField ActivateMicrophone;
    public readonly BoolField ActivateTelecoil;
    public readonly BoolField ActivateMicrophoneTelecoilMix;

    public readonly UnsignedIntFieldInterpreter EnabledCommandsHighByte;
    public readonly BoolField SwitchToProgram0;
    public readonly BoolField SwitchToProgram1;
    public readonly BoolField SwitchToProgram2;
    public readonly BoolField SwitchToProgram3;
    public readonly BoolField SwitchToProgram4;
    public readonly BoolField SwitchToProgram5;
    public readonly BoolField SwitchToProgram6;
    public readonly BoolField SwitchToProgram7;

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

    /// <summary>
    /// Runs the private constructor first so every field exists, then sets the fields one by one
    /// from the metadata.
    /// </summary>
    public SystemBankParameterSet(SystemBankMetadata metadata) : this() {
      ProcessorId.Set(metadata.ProcessorId);
      EnabledVolumeUp.Set(metadata.VolumeUpEnabled);
      EnabledVolumeDown.Set(metadata.VolumeDownEnabled);
      EnabledSensitivityDown.Set(metadata.ThresholdUpEnabled);
      EnabledSensitivityUp.Set(metadata.ThresholdDownEnabled);
      SetToDefaultVolumeAndSensitivity.Set(metadata.CommandSetDefaultEnabled);
      ActivateMicrophone.Set(metadata.ActivateMicrophoneEnabled);
      ActivateTelecoil.Set(metadata.ActivateTeleCoilEnabled);
      ActivateMicrophoneTelecoilMix.Set(metadata.ActivateMicrophoneTeleCoilMixEnabled);
      // Indexes 0 through 7 are read, so SwitchToProgramEnabled must have at least eight entries
      // or an IndexOutOfRangeException is thrown.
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
      // Each case sets all three flags together. For example, Telecoil gives user control on,
      // external module off and store-changes on. A value matching none of the three cases leaves
      // all three flags as the private constructor created them.
      switch (metadata.RemoteControlInterface) {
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
      // The enum's numeric value is stored directly, so it must fit in the Side field as sized in
      // the private constructor.
      Side.Set((int)metadata.LateralConfiguration);
      ProgramNumber.Set(metadata.ProgramNumber);
      // Only entries 0 to 4 of Volumes and Thresholds are read here, so each array needs at least
      // five entries. VolumeBank5–7 and AgcThreshold5–7 are not touched by this constructor.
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
    /// Builds the layout first, then hands the whole image to SetFromImage so the fields take their
    /// values from the supplied bytes.
    /// </summary>
    public SystemBankParameterSet(byte[] image) : this() {
      SetFromImage(image, true);
    }

    /// <summary>
    /// Base gets null, so this is a root bank. Within each sub-bank, the fields are constructed in
    /// a fixed sequence, and the integer interpreter for that sub-bank is created last.
    /// </summary>
    SystemBankParameterSet() : base(null) {
      Bank processorIdBanks = new Bank(this, 8);
      Bank reservedBytes = new Bank(this, 8);
      Bank volumeSensitivity = new Bank(this, 8);
      // The compound lists volumeSensitivity, reservedBytes, processorIdBanks, which is the
      // reverse of the order they were created in the lines above.
      IBank compundBank = new CompoundBank(new IBank[] { volumeSensitivity, reservedBytes, processorIdBanks });
      ProcessorId = new UnsignedIntFieldInterpreter(compundBank, true);
      Bank firstCommands = new Bank(this);
      // The eight command flags are constructed from ActivateMicrophoneTelecoilMix down to
      // EnabledVolumeUp. That is the reverse of their declaration order.
      ActivateMicrophoneTelecoilMix = new BoolField(firstCommands);
      ActivateTelecoil = new BoolField(firstCommands);
      ActivateMicrophone = new BoolField(firstCommands);
      SetToDefaultVolumeAndSensitivity = new BoolField(firstCommands);
      EnabledSensitivityUp = new BoolField(firstCommands);
      EnabledSensitivityDown = new BoolField(firstCommands);
      EnabledVolumeDown = new BoolField(firstCommands);
      EnabledVolumeUp = new BoolField(firstCommands);
      // Created over the same firstCommands bank as the eight flags. It gives a whole-byte integer
      // view alongside the individual BoolFields.
      EnabledCommandsLowByte = new UnsignedIntFieldInterpreter(firstCommands, true);

      Bank switchToProgram = new Bank(this);
      // Constructed from SwitchToProgram7 down to SwitchToProgram0, following the same reversed
      // pattern as the command byte.
      SwitchToProgram7 = new BoolField(switchToProgram);
      SwitchToProgram6 = new BoolField(switchToProgram);
      SwitchToProgram5 = new BoolField(switchToProgram);
      SwitchToProgram4 = new BoolField(switchToProgram);
      SwitchToProgram3 = new BoolField(switchToProgram);
      SwitchToProgram2 = new BoolField(switchToProgram);
      SwitchToProgram1 = new BoolField(switchToProgram);
      SwitchToProgram0 = new BoolField(switchToProgram);
      EnabledCommandsHighByte = new UnsignedIntFieldInterpreter(switchToProgram, true);

      Bank processorConfiguration = new Bank(this);
      UseLocalAgcThreshold = new BoolField(processorConfiguration);
      UseLocalVolume = new BoolField(processorConfiguration);
      UseExternalControlModule = new BoolField(processorConfiguration);
      EnabledUserControl = new BoolField(processorConfiguration);
      EnabledStoreRcChanges = new BoolField(processorConfiguration);
      // Side is the only field here given an explicit size argument. The five BoolFields before it
      // take the one-argument form.
      Side = new UnsignedIntField(processorConfiguration, 3);
      ProcessorConfiguration = new UnsignedIntFieldInterpreter(processorConfiguration, true);
      // First XOR checksum, seeded with 0. It is added after the ProcessorId, command and
      // configuration sub-banks, and ahead of the program-number and volume fields.
      new ChecksumField(this, new XorBytesHash(0), 8, 0, 6, true, true);

      // These seventeen one-argument fields are attached directly to the system bank rather than
      // to a sub-bank.
      ProgramNumber = new UnsignedIntField(this);
      VolumeBank0 = new UnsignedIntField(this);
      VolumeBank1 = new UnsignedIntField(this);
      VolumeBank2 = new UnsignedIntField(this);
      VolumeBank3 = new UnsignedIntField(this);
      VolumeBank4 = new UnsignedIntField(this);
      VolumeBank5 = new UnsignedIntField(this);
      VolumeBank6 = new UnsignedIntField(this);
      VolumeBank7 = new UnsignedIntField(this);
      AgcThreshold0 = new UnsignedIntField(this);
      AgcThreshold1 = new UnsignedIntField(this);
      AgcThreshold2 = new UnsignedIntField(this);
      AgcThreshold3 = new UnsignedIntField(this);
      AgcThreshold4 = new UnsignedIntField(this);
      AgcThreshold5 = new UnsignedIntField(this);
      AgcThreshold6 = new UnsignedIntField(this);
      AgcThreshold7 = new UnsignedIntField(this);
      // Second XOR checksum, seeded with 170 instead of 0. It is created after AgcThreshold7, so
      // it comes last in the bank.
      new ChecksumField(this, new XorBytesHash(170), 8, 7, 17, true, true);
    }
  }
}
