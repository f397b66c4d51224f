using Welsarex.Priririo.Finetuner.Core.Demo;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.ParameterSets;
using Xunit;

public class DemoRemoteControlTests
{
    /// <summary>
    /// The command carries the resulting ASIC status image back; it is decoded here as a Tppe
    /// status.
    /// </summary>
    private static AsicStatusTppe Send(DemoProcessorRemoteControl remote, RemoteControlCommand command)
    {
        var c = new RemoteControlCommandBase { RemoteControlCommand = command };
        // The demo answers at once, so a timeout of 0 still succeeds.
        Assert.True(remote.SendRemoteControlCommand(c, 0));
        var status = new AsicStatusTppe();
        status.SetFromImage(c.AsicStatus);
        return status;
    }

    [Fact]
    public void VolumeSteps_SaturateAtLimit_AndResetRestoresDefault()
    {
        var remote = new DemoProcessorRemoteControl();
        Assert.Equal(16, Send(remote, RemoteControlCommand.VolumeUp).Vol); // 13 + step 3
        // 16 + 5 × 3 = 31, which is capped at 30 on the fifth step.
        for (var i = 0; i < 5; i++) Send(remote, RemoteControlCommand.VolumeUp);
        Assert.Equal(30, Send(remote, RemoteControlCommand.VolumeUp).Vol); // past the limit: stays at 30
        Assert.Equal(13, Send(remote, RemoteControlCommand.SensitivityUp).Thr); // threshold 16 - 3
        var reset = Send(remote, RemoteControlCommand.SetVolumeAndSensitivityToDefaultValues);
        Assert.Equal((13, 16), (reset.Vol, reset.Thr));
    }

    [Fact]
    public void ProgramSwitch_KeepsVolumePerProgram_AndInputSelectsCoil()
    {
        var remote = new DemoProcessorRemoteControl();
        // Program 1 volume drops to 13 - 3 = 10.
        Send(remote, RemoteControlCommand.VolumeDown);
        var p3 = Send(remote, RemoteControlCommand.SwitchToProgramNo3);
        // Program 3 starts at the default 13; program 1's change does not carry over.
        Assert.Equal((3, 13), (p3.Prog, p3.Vol));
        // Going back to program 1 restores the volume it had, 10.
        Assert.Equal(10, Send(remote, RemoteControlCommand.SwitchToProgramNo1).Vol);
        var coil = Send(remote, RemoteControlCommand.ActivateTelecoil);
        Assert.True(coil.Coil && !coil.Mic);
    }

    [Fact]
    public void CancelledCommand_IsRefused()
    {
        var c = new RemoteControlCommandBase { RemoteControlCommand = RemoteControlCommand.VolumeUp };
        // A token that is already cancelled gives false, and the exception is stored on the
        // command rather than thrown.
        Assert.False(new DemoProcessorRemoteControl().SendRemoteControlCommand(c, 1000, new System.Threading.CancellationToken(true)));
        Assert.IsType<System.OperationCanceledException>(c.InnerException);
    }
}
