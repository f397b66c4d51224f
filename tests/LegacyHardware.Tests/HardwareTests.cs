/*
 * Tests for the legacy hardware access layer, run against simulated I2C devices instead of real
 * hardware. Controller builds a Unity container with the hardware context and named key stores,
 * resolves the access controller and adds a Port, which the controller then uses as its event
 * observer. Connect and ConnectButton report a processor on that observer with a simulated socket
 * holding an EEPROM image from Image(), plus, for button processors, a coil and any extra
 * simulated devices such as the battery gauge. The tests then read processor information, programs
 * and battery data through a hardware session, and check the errors raised when nothing answers.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware;
using Dradedor.Legacy.Core.Hardware.Coils.DCoilT;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwarePortEvents;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors.Status;
using Dradedor.Legacy.Core.Hardware.Processors;
using Dradedor.Legacy.Core.Hardware.Processors.Eeprom;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Unity;
using Xunit;

public class HardwareTests
{
    // The hardware port a phone or programming box would be: it reports what is plugged in.
    class Port : IHardwarePort
    {
        /// <summary>
        /// Set only through SetObserver; Connect and ConnectButton use it, so they need the
        /// controller to have been given the port first.
        /// </summary>
        public IHardwareEventObserver Observer;
        public void SetObserver(IHardwareEventObserver observer) => Observer = observer;
        public void UnsetObserver() => Observer = null;
    }

    // The battery gauge of a button processor at I2C 0x65: answers each read with [command, value, CRC].
    class Battery : II2cDeviceSimulation
    {
        /// <summary>
        /// The last command byte written; the next read echoes it and bases its value on it.
        /// </summary>
        byte command;
        public bool CanExecuteCommand(I2cCmdBase c) => c.DeviceAddress == 0x65;
        public I2cCmdResult ExecuteCommand(I2cCmdBase c)
        {
            if (c is I2cCmdWrite w) { command = w.Data[0]; return new I2cCmdResult(); }
            // Command 0x12 answers 80, every other command 40; the tests read 80 as the charge
            // state and 40 as the health state.
            var reply = new byte[] { command, (byte)(command == 0x12 ? 80 : 40) };
            // The CRC over the two reply bytes uses polynomial 4129 (0x1021) and start value
            // 0xFFFF, and is appended to the reply.
            var crc = new Crc16Ccitt(4129u, ushort.MaxValue, true, true).ComputeHash(reply);
            return new I2cCmdResult(reply.Concat(crc).ToArray());
        }
    }

    // A bus on which every address acknowledges but no data comes back.
    class Silent : II2cDeviceSimulation
    {
        /// <summary>
        /// Accepts every address and returns an empty result, so a read gets no data back.
        /// </summary>
        public bool CanExecuteCommand(I2cCmdBase c) => true;
        public I2cCmdResult ExecuteCommand(I2cCmdBase c) => new I2cCmdResult();
    }

    class Keys : IKeyStore, IAsymmetricKeyStore
    {
        /// <summary>
        /// Fixed-size arrays: a 16-byte key and IV, and a 64-byte public key.
        /// </summary>
        public byte[] GetKey() => new byte[16];
        public byte[] GetIv() => new byte[16];
        public byte[] GetPublicKey() => new byte[64];
    }

    static byte[] Image()
    {
        // The image is the full size of the simulated EEPROM, with every byte 0xFF apart from the
        // two banks copied in below.
        var image = Enumerable.Repeat((byte)0xFF, new EepromDescriptionAT24CM01UUMT().MemorySize).ToArray();
        var trim = new MasterTrimPattern();
        trim.SerialNumber.Set(1234567);
        trim.DeviceRevision.Set(3);
        // The trim pattern at 0x4000 carries serial number 1234567 and revision 3, and the backup
        // bank at 0x4100 carries DSP firmware version 21, which the connection test reads back.
        trim.CreateImage().CopyTo(image, 0x4000);
        var backup = new TrimmingDataBackupBank();
        backup.DspFwVer.Set(21);
        backup.CreateImage().CopyTo(image, 0x4100);
        return image;
    }

    static (IHardwareAccessController, Port) Controller()
    {
        var container = new UnityContainer();
        // The named key-store registrations come after Initialize, under the names
        // DescriptiveDataEncryption and DescriptiveDataVerification.
        HardwareBoundedContext.Initialize(container);
        container.RegisterInstance<IKeyStore>("DescriptiveDataEncryption", new Keys());
        container.RegisterInstance<IAsymmetricKeyStore>("DescriptiveDataVerification", new Keys());
        var controller = container.Resolve<IHardwareAccessController>();
        var port = new Port();
        // Adding the port gives it the controller's observer, which the connect helpers need.
        controller.AddHardwarePort(port);
        return (controller, port);
    }

    /// <summary>
    /// The same image array backs the simulated EEPROM, so a later connection given that array sees
    /// what an earlier session wrote.
    /// </summary>
    static void Connect(Port port, byte[] image) =>
        port.Observer.OnProcessorConnected(new ProcessorConnectedEventArgs(ProcessorType.Asp2AkuStandard,
            new I2cSocketSimulation(new[] { new EepromSimulationAT24CM01UUMT(image) }), new ProcessorActivatorSimulation()));

    [Fact]
    public void ConnectedProcessorIsReportedWithItsEepromData()
    {
        var (controller, port) = Controller();
        var connected = 0;
        controller.ProcessorConnected += (s, e) => connected++;

        Connect(port, Image());

        // One connect raises ProcessorConnected exactly once, and the reported information comes
        // from the EEPROM banks written by Image().
        Assert.Equal(1, connected);
        Assert.True(controller.IsProcessorConnected(port));
        var information = controller.GetConnectedProcessorInformation(port);
        Assert.Equal((ProcessorType.Asp2AkuStandard, 1234567, 3, 21),
            (information.Type, information.SerialNumber, information.Revision, information.DspFirmwareVersion));
        using (var session = controller.GetHardwareSession(port))
            Assert.Null(session.GetProcessor().ReadConfiguration(CancellationToken.None)); // factory state: nothing fitted yet
    }

    [Fact]
    public void ProgrammedDataReadsBackFromTheEeprom()
    {
        var (controller, port) = Controller();
        var image = Image();
        Connect(port, image);
        using (var session = controller.GetHardwareSession(port))
        {
            var processor = session.GetProcessor();
            // A full backup is read, the system bank image with program 2, volume 40 and threshold
            // 12 is copied into its first image at 0x3CC0, and the changed backup is written back.
            var backup = processor.CreateBackup(ProcessorBackupType.Full, CancellationToken.None);
            var systemBank = new SystemBankMetadata(0) { ProgramNumber = 2 };
            systemBank.Volumes[2] = 40;
            systemBank.Thresholds[2] = 12;
            new SystemBankParameterSet(systemBank).CreateImage(true).CopyTo(backup.Images[0].Content, 0x3CC0);
            processor.RestoreBackup(backup);
            processor.UpdateDeviceRevision(7);

            var program = processor.LastActiveProgram;
            // Program 2's volume and threshold come back as 40 and 12, read from the restored
            // system bank.
            Assert.Equal((2, 40, 12), (program.Number, program.Volume, program.Threshold));
        }

        // A fresh connection reads the new revision from the same EEPROM.
        var (other, otherPort) = Controller();
        // A second controller connected to the same array reports revision 7, so
        // UpdateDeviceRevision reached the EEPROM bytes.
        Connect(otherPort, image);
        Assert.Equal(7, other.GetConnectedProcessorInformation(otherPort).Revision);
    }

    [Fact]
    public void DspSettingImagesOfTheFourSettingsDoNotOverlap()
    {
        // Assembles the setting and working-bank images for settings 1 to 4, then sorts all eight
        // by start address.
        var images = Enumerable.Range(1, 4)
            .Select(i => Dradedor.Legacy.Core.Hardware.Processors.Asp2.Asp2Assembler.AssembleDspSettingImages(i, new DspSettingMetadata(), new DspSystemBankMetadata(), new ProgramBankMetadata()))
            .SelectMany(pair => new[] { pair.setting, pair.workingBank }).OrderBy(image => image.StartAddress).ToList();
        for (int i = 1; i < images.Count; i++)
        {
            // Each image must end at or before the next one's start; an image ending exactly where
            // the next begins is allowed.
            Assert.True(images[i - 1].StartAddress + images[i - 1].Content.Length <= images[i].StartAddress);
        }
    }

    static void ConnectButton(Port port, params II2cDeviceSimulation[] more)
    {
        port.Observer.OnProcessorConnected(new ProcessorConnectedEventArgs(ProcessorType.ButtonProcessor,
            new I2cSocketSimulation(more.Prepend(new EepromSimulationAT24CM01UUMT(Image())).ToArray()), new ProcessorActivatorSimulation()));
        port.Observer.OnProcessorCoilConnected(new ProcessorCoilConnectedEventArgs(CoilType.ButtonCoil, new DCoilTSocketSimulation()));
    }

    [Fact]
    public void ButtonProcessorReportsItsBattery()
    {
        var (controller, port) = Controller();
        ConnectButton(port, new Battery());

        using (var session = controller.GetHardwareSession(port))
        {
            var battery = session.GetProcessor().BatteryInformation;
            // Charge 80 and health 40 come from the Battery simulation, and a health of 40 is
            // reported as Bad.
            Assert.Equal((80, 40, BatteryHealthIndication.Bad), (battery.ChargeState, battery.HealthState, battery.HealthIndication));
        }
    }

    [Fact]
    public void NoAnsweringProcessorIsAnError()
    {
        var (controller, port) = Controller();
        // A socket where nothing returns data makes the connect call itself throw IOException,
        // after which the port is not reported as connected.
        Assert.Throws<IOException>(() => port.Observer.OnProcessorConnected(new ProcessorConnectedEventArgs(
            ProcessorType.Asp2AkuStandard, new I2cSocketSimulation(new[] { new Silent() }), new ProcessorActivatorSimulation())));
        Assert.False(controller.IsProcessorConnected(port));

        // A button processor whose battery gauge stays silent.
        ConnectButton(port);
        using (var session = controller.GetHardwareSession(port))
            Assert.Throws<InvalidOperationException>(() => session.GetProcessor().BatteryInformation);
    }
}
