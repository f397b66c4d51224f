using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Xunit;

public class DescriptorTests
{
    [Fact]
    public void RelayProcessorDescriptor_SurvivesSerialisation()
    {
        // Id, address, side, type and the Bluetooth LE flag must all survive the round trip
        // through serialised text.
        var text = new WirelessRelayProcessorDeviceDescriptor(0x612345, "00:11:22:33:44:55", Side.Right, ProcessorType.Opus4Variant1, true).Get().Serialize();
        var back = new WirelessRelayProcessorDeviceDescriptor(MedicalDeviceDescriptor.Deserialize(text));
        Assert.Equal((0x612345, "00:11:22:33:44:55", Side.Right, ProcessorType.Opus4Variant1, true),
            (back.Id, back.WirelessRelayBluetoothAddress, back.Side, back.Type, back.IsBluetoothLeProcessor));
    }

    [Fact]
    public void DescriptorOfOtherDevice_IsRejected()
    {
        var ble = new BluetoothProcessorDescriptor(7, Side.Left, ProcessorType.Opus3).Get();
        // A descriptor written for a different device kind is refused instead of being read with
        // wrong fields.
        Assert.Throws<ArgumentOutOfRangeException>(() => new WirelessRelayProcessorDeviceDescriptor(MedicalDeviceDescriptor.Deserialize(ble.Serialize())));
    }
}
