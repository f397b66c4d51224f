using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware;
using Dradedor.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Core.Hardware.Contracts.FirmwareUpdate;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.Services;
using Dradedor.Core.Hardware.Simulation.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Simulation.Contracts.HardwareAccess;
using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.Contracts.Fitting;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Hardware.Simulation.Contracts.Coils;
using Dradedor.Core.Hardware.Simulation.Contracts.Processors.Asp2;
using Dradedor.Core.Hardware.Simulation.Contracts.Processors.Button3;
using Dradedor.Core.Utility.Common.KeyManagement;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using Unity;
using Xunit;

/// <summary>
/// xUnit makes a new instance per test, so each test gets its own container, port, EEPROM image and
/// repositories.
/// </summary>
public class HardwareTests
{
    class Keys : IKeyStore, IAsymmetricKeyStore
    {
        /// <summary>
        /// AddDspFirmware must encrypt with the same 16-byte key and IV that this store returns, or
        /// decryption fails.
        /// </summary>
        public byte[] GetKey() => new byte[16];
        public byte[] GetIv() => new byte[16];
        // Private key 1 on P-256, so the public key is the curve's generator point.
        public byte[] GetPrivateKey() => new byte[31].Append((byte)1).ToArray();
        /// <summary>
        /// Raw X then Y, 32 bytes each for P-256, 64 bytes in total, with no prefix byte.
        /// </summary>
        public byte[] GetPublicKey() => G.XCoord.GetEncoded().Concat(G.YCoord.GetEncoded()).ToArray();
        /// <summary>
        /// Normalised so the coordinates read above are affine.
        /// </summary>
        static readonly Org.BouncyCastle.Math.EC.ECPoint G = Org.BouncyCastle.Asn1.Nist.NistNamedCurves.GetByName("P-256").G.Normalize();
    }

    static byte[] Image()
    {
        // 4 × 128 × 512 = 262,144 bytes, all 0xFF.
        var image = Enumerable.Repeat((byte)0xFF, 4 * 128 * 512).ToArray();
        var trim = new MasterTrimPattern();
        trim.SerialNumber.Set(1234567);
        trim.DeviceRevision.Set(3);
        // Trim pattern at 0x4000 and backup bank at 0x4100; tests read back serial 1234567,
        // revision 3 and DSP firmware version 21.
        trim.CreateImage(true).CopyTo(image, 0x4000);
        var backup = new TrimmingDataBackupBank();
        backup.DspFwVer.Set(21);
        backup.CreateImage(true).CopyTo(image, 0x4100);
        return image;
    }

    readonly UnityContainer container = new UnityContainer();
    readonly IHardwareAccessController controller;
    readonly HardwarePort port = new HardwarePort();

    public HardwareTests()
    {
        // firmwares and backups are field initialisers, which run before this body, so they are
        // already set here.
        HardwareBoundedContext.Initialize(container);
        container.RegisterInstance<IKeyStore>("DescriptiveDataEncryption", new Keys());
        container.RegisterInstance<IAsymmetricKeyStore>("DescriptiveDataVerification", new Keys());
        container.RegisterInstance<IKeyStore>("Firmware", new Keys());
        container.RegisterInstance<IFirmwareRepository>(firmwares);
        container.RegisterInstance<IProcessorBackupRepository>(backups);
        container.RegisterInstance<IHardwareBackupRepository>(backups);
        controller = container.Resolve<IHardwareAccessController>();
        // Services refuse ports that were never added or have been removed.
        controller.AddHardwarePort(port);
    }

    /// <summary>
    /// The EEPROM always comes first in the socket, followed by any extra devices.
    /// </summary>
    void Connect(ProcessorType type, byte[] image, params II2cDevice[] more) =>
        port.ConnectProcessor(type, new I2cSocket(more.Prepend(new EepromAT24CM01UUMT(image)).ToArray()));

    [Fact]
    public void ConnectedProcessorIsReportedWithItsEepromData()
    {
        Connect(ProcessorType.Rondo3, Image());
        var information = controller.GetConnectedProcessorInformation(port);
        Assert.Equal((ProcessorType.Rondo3, 1234567, 3, 21),
            (information.Type, information.SerialNumber, information.Revision, information.DspFirmwareVersion));
    }

    class Observer : IMicrophoneCheckObserver
    {
        public readonly ManualResetEventSlim Updated = new ManualResetEventSlim();
        public MicrophoneCheckUpdatedEventArgs Last;
        public Exception Stopped;
        public void OnMicrophoneCheckStarted() { }
        public void OnMicrophoneCheckUpdated(MicrophoneCheckUpdatedEventArgs e) { Last = e; Updated.Set(); }
        /// <summary>
        /// Updated is also set on stop, so a failed check does not leave the wait hanging; Stopped
        /// then holds the error.
        /// </summary>
        public void OnMicrophoneCheckStopped(MicrophoneCheckStoppedEventArgs e) { Stopped = e.Exception.HasValue ? e.Exception.Value : null; Updated.Set(); }
    }

    [Fact]
    public void MicrophoneCheckReportsTheSimulatedQuietRoom()
    {
        Connect(ProcessorType.Rondo3, Image(), new EzairoFrontEndAudioProcessor());
        var service = container.Resolve<IProcessorSystemCheckService>();
        var observer = new Observer();
        service.StartMicrophoneCheck(port, observer);
        // Waits up to 5 s for the first update or for a stop.
        Assert.True(observer.Updated.Wait(5000));
        service.StopMicrophoneCheck(port);
        Assert.Null(observer.Stopped);
        // Simulated levels of 5e-10..1.5e-9 full scale are about 37..42 dB SPL, one 4e-11 step apart.
        Assert.InRange(observer.Last.FrontLevel, 30, 45);
        Assert.InRange(observer.Last.LevelDifference, 0.01, 1);
    }

    [Fact]
    public void Button3WithItsCoilReadsTheBattery()
    {
        Connect(ProcessorType.Button3, Image(), new Button3InterfaceController());
        port.ConnectProcessorCoil(ProcessorCoilType.DCoilT, new DCoilTSocketSimulation());
        // The coil is connected separately from the processor.
        Assert.True(controller.IsProcessorCoilConnected(port));
        var coil = controller.GetConnectedProcessorCoilInformation(port);
        Assert.Equal(ProcessorCoilType.DCoilT, coil.Type);

        var battery = container.Resolve<IProcessorSystemCheckService>().ReadBatteryInformation(port, CancellationToken.None);
        Assert.InRange(battery.ChargeState, 0, 99);
        Assert.InRange(battery.HealthState, 0, 99);
    }

    [Fact]
    public void ResetProgramsTheBanksAndTheStateReadsBack()
    {
        var image = Image();
        Connect(ProcessorType.Rondo3, image);
        var utility = container.Resolve<IProcessorUtilityService>();
        var logging = container.Resolve<IAsp2DataLoggingService>();
        // Factory state: no configuration to log against.
        Assert.Throws<InvalidOperationException>(() => logging.GetAsp2DataLogging(port, CancellationToken.None));

        utility.Reset(port, new ProductInformation("Test", "1", "Rondo3", "1", "S1"), CancellationToken.None);
        // Reset rewrites the image in place, so its bytes can be checked directly.
        Assert.Equal(new byte[] { 0x05, 0x32 }, image.Skip(0x402B).Take(2));
        var state = utility.ReadLastActiveProgramState(port, CancellationToken.None);
        Assert.Equal((1, 0, 0), (state.Number, state.Volume, state.Sensitivity)); // default system bank: program 1, volume 0, threshold 63
        // A reset leaves only the descriptive-data header, still no configuration to log against.
        Assert.Throws<InvalidOperationException>(() => logging.GetAsp2DataLogging(port, CancellationToken.None));
    }

    [Fact]
    public void ServicesNeedAConnectedProcessorOnARegisteredPort()
    {
        var service = container.Resolve<IProcessorSystemCheckService>();
        // The order matters: no processor gives InvalidOperationException, Rondo3 gives
        // NotSupportedException, and a removed port gives ArgumentException.
        Assert.Throws<InvalidOperationException>(() => service.ReadBatteryInformation(port, CancellationToken.None));

        Connect(ProcessorType.Rondo3, Image());
        Assert.Throws<NotSupportedException>(() => service.ReadBatteryInformation(port, CancellationToken.None));

        // Type and serial number must match the connected processor.
        port.DisconnectProcessor(ProcessorType.Rondo3, 1234567);
        Assert.False(controller.IsProcessorConnected(port));
        controller.RemoveHardwarePort(port);
        Assert.Throws<ArgumentException>(() => controller.IsProcessorConnected(port));
    }

    static readonly ProductInformation Product = new ProductInformation("Test", "1", "Rondo3", "1", "S1");
    static readonly HardwareDescription Hardware = new HardwareDescription(ProcessorType.Button3, "1234567", ProcessorCoilType.DCoilT, ImplantType.CI512, "1", ElectrodeArrayType.Flex28);

    // A Button 3 configuration built through part 015: one fitting program from a new map.
    static Configuration Fitting(bool logging)
    {
        var map = new FittingController().CreateFittingMap(Product, Hardware, "Map 1", default, default, default, new Dictionary<byte, double>());
        var program = Program.CreateForFitting(map, IndicatorsConfiguration.CreateForButton3(Hardware, true, true, true, true, 3));
        // Only program 1 exists; the logging flag decides whether data logging is enabled.
        return new Configuration(Hardware, Guid.NewGuid(), "Configuration 1", new Dictionary<int, Program> { [1] = program }, new DCoilTConfiguration(true, true, true),
            RemoteControlConfiguration.CreateForButton3(Hardware, RemoteControlType.Button3, true, true, true), new DataLoggingConfiguration(Hardware, logging, false), Product, DateTime.Now, DateTime.Now);
    }

    [Fact]
    public void DataLoggingReadsAgainstTheFittingsConfiguration()
    {
        Connect(ProcessorType.Button3, Image(), new Button3InterfaceController());
        port.ConnectProcessorCoil(ProcessorCoilType.DCoilT, new DCoilTSocketSimulation());
        // Reset writes the default log segments that the read below expects.
        container.Resolve<IProcessorUtilityService>().Reset(port, Product, CancellationToken.None); // default (empty) log segments
        var service = container.Resolve<IAsp2DataLoggingService>();
        var configuration = Fitting(true);

        var log = service.GetAsp2DataLogging(port, configuration, CancellationToken.None);
        var program = log.ProgramDataLoggings.Single();
        Assert.Equal((1, "Map 1", configuration.Programs[1].FittingMap.Identity), (program.ProgramNumber, program.ProgramName, program.FittingMapId));
        Assert.Equal((0, 0, 1.0), (log.NumberOfBoots, program.Usage.Count, log.LoggingDurationDays));
        // A configuration with logging disabled is refused.
        Assert.Throws<InvalidOperationException>(() => service.GetAsp2DataLogging(port, Fitting(false), CancellationToken.None));
    }

    // The app's repositories, kept in memory.
    class Firmwares : IFirmwareRepository
    {
        public readonly List<Firmware> All = new List<Firmware>();
        /// <summary>
        /// Only a strictly higher revision counts as newer, so after updating to revision 4 nothing
        /// more is offered.
        /// </summary>
        public IEnumerable<Firmware> GetLatestFirmware(int revision, IDeviceDescriptor d) => GetFirmware(d).Where(f => f.TargetDeviceRevision > revision);
        /// <summary>
        /// Matching relies on the descriptor's Equals, so the descriptor must equal the connected
        /// processor's.
        /// </summary>
        public IEnumerable<Firmware> GetFirmware(IDeviceDescriptor d) => All.Where(f => f.TargetDevices.Contains(d));
        public IEnumerable<Firmware> GetFirmware(FirmwareType type, IDeviceDescriptor d) => GetFirmware(d).Where(f => f.FirmwareType == type);
    }

    class Backups : IProcessorBackupRepository, IHardwareBackupRepository
    {
        public readonly List<ProcessorBackup> Processor = new List<ProcessorBackup>();
        public readonly List<HardwareBackup> Hardware = new List<HardwareBackup>();
        public void Add(ProcessorBackup b) => Processor.Add(b);
        public void Delete(ProcessorBackup b) => Processor.Remove(b);
        public void Delete(Guid id) => Processor.RemoveAll(b => b.Identity == id);
        /// <summary>
        /// The backup added last for the serial number wins.
        /// </summary>
        public ProcessorBackup FindLatest(ProcessorInformation p) => Processor.LastOrDefault(b => b.ProcessorInformation.SerialNumber == p.SerialNumber);
        public ProcessorBackup Find(Guid id) => Processor.Find(b => b.Identity == id);
        public void Add(HardwareBackup b) => Hardware.Add(b);
        public void Delete(HardwareBackup b) => Hardware.Remove(b);
        public HardwareBackup FindByProcessorBackupIdentity(Guid id) => Hardware.Find(b => b.ProcessorBackupIdentity == id);
    }

    readonly Firmwares firmwares = new Firmwares();
    readonly Backups backups = new Backups();

    // Encrypted as the firmware server does, with the in-test key store's all-zero key and IV.
    void AddDspFirmware(byte[] plain, int version, int revision)
    {
        var aes = System.Security.Cryptography.Aes.Create();
        // Aes.Create defaults to CBC with PKCS7 padding, so 512 plain bytes encrypt to 528.
        aes.Key = new byte[16];
        firmwares.All.Add(new Firmware("DSP " + version, aes.EncryptCbc(plain, new byte[16]), FirmwareType.DspFirmware, version, new int[0], revision,
            new List<IDeviceDescriptor> { new ProcessorDeviceDescriptor(ProcessorType.Rondo3) }));
    }

    [Fact]
    public void FirmwareUpdateWritesTheDspImageAndRemovesItsBackup()
    {
        var image = Image();
        Connect(ProcessorType.Rondo3, image);
        var plain = Enumerable.Range(0, 512).Select(i => (byte)i).ToArray();
        AddDspFirmware(plain, 22, 4);
        var service = container.Resolve<IFirmwareUpdateService>();
        // Revision 4 is above the image's 3, so this firmware is offered.
        Assert.Equal(4, service.GetTargetProcessorFirmwareInformation(port).Revision);
        var stages = new List<FirmwareUpdateProgress>();
        // Subscribed before the update, so no progress stage is missed.
        service.Progress += (s, e) => stages.Add(e.Status);

        service.UpdateFirmware(port);
        Assert.Equal(FirmwareUpdateProgress.Done, stages.Last());
        // Bytes 32..127 hold the DSP's own checksum and are left as they were.
        Assert.Equal(plain.Take(32).Concat(plain.Skip(128)), image.Skip(0x10000).Take(32).Concat(image.Skip(0x10080).Take(384)));
        // A successful update removes the backups it made.
        Assert.Empty(backups.Processor);
        Assert.Empty(backups.Hardware);

        port.DisconnectProcessor(ProcessorType.Rondo3, 1234567);
        // Reconnecting reads the EEPROM again, so the new version and revision come from the
        // written image.
        Connect(ProcessorType.Rondo3, image);
        var information = controller.GetConnectedProcessorInformation(port);
        Assert.Equal((4, 22), (information.Revision, information.DspFirmwareVersion));
        Assert.Null(service.GetTargetProcessorFirmwareInformation(port));
        // With nothing newer available, an update is refused.
        Assert.Throws<InvalidOperationException>(() => service.UpdateFirmware(port));
    }

    [Fact]
    public void FailedFirmwareUpdateLeavesABackupThatRestoresTheProcessor()
    {
        var image = Image();
        Connect(ProcessorType.Rondo3, image);
        var before = image.ToArray();
        AddDspFirmware(new byte[100], 22, 4); // below the DSP's minimum image size
        // The failed update throws but leaves its backup behind.
        Assert.Throws<ArgumentException>(() => container.Resolve<IFirmwareUpdateService>().UpdateFirmware(port));

        var service = container.Resolve<IHardwareBackupService>();
        var backup = service.FindBackup(port);
        Assert.NotNull(backup);
        // Reset alters the image, so the restore that follows has something to undo.
        container.Resolve<IProcessorUtilityService>().Reset(port, Product, CancellationToken.None);
        Assert.NotEqual(before, image);
        service.RestoreBackup(port, backup);
        // The restore must match the saved copy byte for byte.
        Assert.Equal(before, image);
        service.RemoveBackup(backup);
        Assert.Null(service.FindBackup(port));
        Assert.Empty(backups.Processor);
    }
}
