using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Contracts.Services;
using Dradedor.Core.Hardware.Simulation.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Simulation.Contracts.HardwareAccess;
using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Hardware.Simulation.Contracts.Coils;
using Dradedor.Core.Hardware.Simulation.Contracts.Processors.Asp2;
using Dradedor.Core.Hardware.Simulation.Contracts.Processors.Button3;
using Dradedor.Core.Utility.Common.KeyManagement;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using Unity;
using Xunit;

public class HardwareTests
{
    class Keys : IKeyStore, IAsymmetricKeyStore
    {
        public byte[] GetKey() => new byte[16];
        public byte[] GetIv() => new byte[16];
        // Private key 1 on P-256, so the public key is the curve's generator point.
        public byte[] GetPrivateKey() => new byte[31].Append((byte)1).ToArray();
        public byte[] GetPublicKey() => G.XCoord.GetEncoded().Concat(G.YCoord.GetEncoded()).ToArray();
        static readonly Org.BouncyCastle.Math.EC.ECPoint G = Org.BouncyCastle.Asn1.Nist.NistNamedCurves.GetByName("P-256").G.Normalize();
    }

    static byte[] Image()
    {
        var image = Enumerable.Repeat((byte)0xFF, 4 * 128 * 512).ToArray();
        var trim = new MasterTrimPattern();
        trim.SerialNumber.Set(1234567);
        trim.DeviceRevision.Set(3);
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
        HardwareBoundedContext.Initialize(container);
        container.RegisterInstance<IKeyStore>("DescriptiveDataEncryption", new Keys());
        container.RegisterInstance<IAsymmetricKeyStore>("DescriptiveDataVerification", new Keys());
        controller = container.Resolve<IHardwareAccessController>();
        controller.AddHardwarePort(port);
    }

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
        public void OnMicrophoneCheckStopped(MicrophoneCheckStoppedEventArgs e) { Stopped = e.Exception.HasValue ? e.Exception.Value : null; Updated.Set(); }
    }

    [Fact]
    public void MicrophoneCheckReportsTheSimulatedQuietRoom()
    {
        Connect(ProcessorType.Rondo3, Image(), new EzairoFrontEndAudioProcessor());
        var service = container.Resolve<IProcessorSystemCheckService>();
        var observer = new Observer();
        service.StartMicrophoneCheck(port, observer);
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
        Assert.Throws<InvalidOperationException>(() => service.ReadBatteryInformation(port, CancellationToken.None));

        Connect(ProcessorType.Rondo3, Image());
        Assert.Throws<NotSupportedException>(() => service.ReadBatteryInformation(port, CancellationToken.None));

        port.DisconnectProcessor(ProcessorType.Rondo3, 1234567);
        Assert.False(controller.IsProcessorConnected(port));
        controller.RemoveHardwarePort(port);
        Assert.Throws<ArgumentException>(() => controller.IsProcessorConnected(port));
    }
}
