using System;
using Arendi.BleLibrary;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core;
using Welsarex.Priririo.Finetuner.Core.Contracts;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Xunit;

public class BatteryServiceTests
{
    [Fact]
    public void Read_OpensItsBleLinkThroughTheRegisteredFactory()
    {
        var services = new ServiceContainer<IService>();
        // Initialize registers the core services, so the battery service can be found without
        // adding it here.
        FinetunerCoreContext.Initialize(services);
        var service = services.FindService<IProcessorBatteryInformationService>();
        var processor = new ProcessorInformation(ProcessorType.ButtonProcessor3Me1550, "1234", new Uuid("00000000-0000-0000-0000-000000000001"));
        // The factory is found and asks for the platform's BLE service, which this host lacks.
        var error = Assert.Throws<InvalidOperationException>(() => service.Read(processor));
        // The message names IBluetoothLe, which shows the factory was reached and asked for the
        // platform's BLE service.
        Assert.Contains("IBluetoothLe", error.Message);
    }
}
