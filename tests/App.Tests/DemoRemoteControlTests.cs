/*
 * UI tests that start the whole app through AppRun, enter demo mode with both demo processors
 * paired, and check that the remote control page reflects commands sent to the demo devices. The
 * static helpers are shared by every test. Connected waits for a fresh RemoteControlPage whose
 * processors have reported values. All flattens the visual tree so Button, Shown and State can
 * find controls by AutomationId. Tap executes a button's command on the main thread without
 * waiting, so every tap is followed by run.Until polling for the visible result. Choose picks an
 * entry from the more-options popup that a preceding OpenMoreOptionsCommand opened.
 */
using System.Collections.Generic;
using System.Linq;
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Finetuner.Services.RemoteControlWidgetOrdering;
using Finetuner;
using Welsarex.Core;
using Finetuner.ViewModels;
using Finetuner.ViewModels.Dialogs.MoreOptions;
using Finetuner.ViewModels.Remote_Control;
using Finetuner.ViewModels.Wizard;
using Finetuner.Views;
using Finetuner.Views.Remote_Control;
using Finetuner.Views.Remote_Control.Controls;
using Finetuner.Views.Wizard;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Xamarin.Forms;
using Xunit;

public class DemoRemoteControlTests
{
    /// <summary>The device details list the left processor, the relay, then the right processor, whatever order they come in.</summary>
    [Fact]
    public void DeviceDetails_PlaceTheRelayBetweenTheProcessors()
    {
        // The two processors differ only in Side, and the relay gets no Side at all, so the
        // comparer has to rank by device type as well as by side.
        var left = new Finetuner.Models.MedicalDevice { Type = Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType.Device, Side = Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common.Side.Left };
        var right = new Finetuner.Models.MedicalDevice { Type = left.Type, Side = Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common.Side.Right };
        var relay = new Finetuner.Models.MedicalDevice { Type = Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType.WirelessRelay };
        // Each of the three input orders, one starting with the left processor, one with the relay
        // and one with the right processor, must sort to the same left, relay, right sequence.
        foreach (var devices in new[] { new[] { left, right, relay }, new[] { relay, right, left }, new[] { right, relay, left } })
        {
            Assert.Equal(new[] { left, relay, right }, devices.OrderBy(d => d, new Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.MedicalDeviceTypeComparer()));
        }
    }

    /// <summary>Welcome -> demo -> scanning -> both demo processors paired to the demo user -> remote control, both sides connected.</summary>
    static RemoteControlPage EnterDemo(AppRun run)
    {
        run.EnterDemoAndPairBoth();
        // Demo pairing replaces the top page, so no previous page is passed and any
        // RemoteControlPage is accepted.
        return Connected(run);
    }

    static RemoteControlPage Connected(AppRun run, Page old = null)
    {
        // Passing the page that was on top before a save makes the wait skip that stale instance
        // and hold out for the rebuilt page.
        run.Until(() => run.Top is RemoteControlPage p && p != old, "a new remote control page");
        var page = (RemoteControlPage)run.Top;
        var rc = (RemoteControlViewModel)page.BindingContext;
        // A raw volume above zero on both sides is taken as the sign that each processor's state
        // has arrived, so reads made after this return real values.
        run.Until(() => rc.LeftProcessorViewModel.VolumeRaw > 0 && rc.RightProcessorViewModel.VolumeRaw > 0, "both processors' values");
        return page;
    }

    /// <summary>
    /// Walks depth-first, yielding each element before its descendants. A ContentView contributes
    /// its Content rather than its logical children, and null children are dropped so the recursion
    /// never visits null.
    /// </summary>
    static IEnumerable<Element> All(Element e) => new[] { e }.Concat((e is ContentView c ? new Element[] { c.Content } : ((IElementController)e).LogicalChildren.ToArray()).Where(x => x != null).SelectMany(All));

    /// <summary>
    /// First throws when no button carries the id, so a renamed AutomationId fails the test here.
    /// </summary>
    static Button Button(Page page, string id) => All(page).OfType<Button>().First(b => b.AutomationId == id);

    /// <summary>The value the page shows beside a +/- button.</summary>
    static double Shown(Page page, string buttonId) => ((Layout<View>)Button(page, buttonId).Parent.Parent).Children.OfType<ValueIndicator>().Single().Value;

    /// <summary>The on/off state the page shows above an Off/On button.</summary>
    static string State(Page page, string buttonId) => ((Layout<View>)Button(page, buttonId).Parent.Parent).Children.OfType<Label>().Last().Text;

    /// <summary>
    /// BeginInvokeOnMainThread only queues the command, so this returns before the command runs and
    /// the caller must wait for its effect.
    /// </summary>
    static void Tap(AppRun run, Button b) => Device.BeginInvokeOnMainThread(() => b.Command.Execute(b.CommandParameter));

    static void Pause(AppRun run)
    {
        // The two-second deadline is polled through run.Until so the app keeps running during the
        // pause instead of the test thread blocking.
        var end = System.DateTime.UtcNow.AddSeconds(2);
        run.Until(() => System.DateTime.UtcNow > end, "a pause");
    }

    static void Choose(AppRun run, string automationId)
    {
        // The menu opens asynchronously after OpenMoreOptionsCommand, so the popup's binding
        // context is awaited before any entry is chosen.
        run.Until(() => run.Popup?.BindingContext is MoreOptionsViewModel, "the more-options menu");
        var menu = (MoreOptionsViewModel)run.Popup.BindingContext;
        // Single throws unless exactly one entry matches the AutomationId; the tap is wrapped in a
        // Command so run.Run executes it like any other command.
        run.Run(new Command(() => menu.TappedCommand.Execute(menu.Entries.Single(e => e.AutomationId == automationId))));
    }

    [Fact]
    public void DemoVolumeOnOneSideAndProgramSwitchShowOnThePage()
    {
        var run = AppRun.Start();
        var page = EnterDemo(run);
        var rc = (RemoteControlViewModel)page.BindingContext;
        // Every demo device, both processors and any other entry in Devices, is expected to report
        // a battery level of 32.
        Assert.All(rc.Devices, d => Assert.Equal(32, d.BatteryLevel));

        var left = Shown(page, "RemoteControlPageLeftVolumeUp");
        var right = Shown(page, "RemoteControlPageRightVolumeUp");
        // Steps up when the shown value is below 4 and down otherwise, so a change is always
        // possible; a left value of 5 taps Down and expects 4.
        Tap(run, Button(page, left < 4 ? "RemoteControlPageLeftVolumeUp" : "RemoteControlPageLeftVolumeDown"));
        run.Until(() => Shown(page, "RemoteControlPageLeftVolumeUp") != left, "the left volume shown to change");
        // The right value is read after the left change is visible, proving that a one-sided
        // command leaves the other side untouched.
        Assert.Equal(right, Shown(page, "RemoteControlPageRightVolumeUp"));

        // Program buttons for both sides share a type, so the right side's button is told apart by
        // its Command instance and its parameter of 4.
        var program4 = All(page).OfType<ProgramButton>().First(b => b.Command == rc.RightProcessorViewModel.ChangeActiveProgramCommand && (int)b.CommandParameter == 4);
        Tap(run, program4);
        run.Until(() => program4.ActiveProgram == 4 && program4.IsSelected, "program 4 active on the right");
        Assert.Equal(program4.Text, rc.RightProcessorViewModel.ProgramName);
        Assert.NotEmpty(program4.Text);
        // Checks that the program change stayed on the right side only.
        Assert.NotEqual(4, rc.LeftProcessorViewModel.Program);
    }

    [Fact]
    public void ReorderedWidgetsAndRenamedProgramAreKept()
    {
        var run = AppRun.Start();
        var first = EnterDemo(run);
        var rc = (RemoteControlViewModel)first.BindingContext;
        run.Run(rc.OpenMoreOptionsCommand);
        Choose(run, "OpenRemoteControlCustomizePage");
        var customize = (RemoteControlCustomizeViewmodel)run.WaitFor<RemoteControlCustomizePage>().BindingContext;
        // The customize page loads its widgets asynchronously, and the reversal below needs all
        // seven in place.
        run.Until(() => customize.Widgets.Count == 7, "the widgets to order");
        var order = customize.Widgets.Select(w => w.Type).Reverse().ToArray();
        foreach (var type in order)
            run.Run(new Command(() => customize.SelectCommand.Execute(customize.Widgets.Single(w => w.Type == type))));
        // Save becomes executable only once the order differs from the stored one.
        run.Until(() => customize.PrimaryCommand.CanExecute(null), "save enabled");
        run.Run(customize.PrimaryCommand);
        // Saving asks for confirmation, and only after it is confirmed is a new remote control
        // page built, which Connected waits for in place of the first one.
        run.Confirm();
        var page = Connected(run, first);
        // The service's stored order of visible widgets must equal the reversed order; .Result
        // blocks on the task the service returns.
        Assert.Equal(order, App.Services.FindService<IRemoteControlWidgetOrderService>().GetOrderedVisibleWidgetOrder().Result.Widgets.Select(w => w.Type));
        // Maps each widget type to the fragment used in its card's AutomationId, so
        // "RemoteControlPage" + fragment + "Card" names the card on the page.
        var ids = new Dictionary<RemoteControlWidgetType, string> { { RemoteControlWidgetType.Volume, "Volume" }, { RemoteControlWidgetType.Sensitivity, "Sensitivity" },
            { RemoteControlWidgetType.SetToDefaults, "SetToDefaults" }, { RemoteControlWidgetType.Programs, "Program" }, { RemoteControlWidgetType.Inputs, "Input" },
            { RemoteControlWidgetType.MicrophoneMonitor, "MicMonitor" }, { RemoteControlWidgetType.AudioStreaming, "Streaming" } };
        // Only ids ending in "Card" are kept, so the page's card sequence from the tree walk must
        // match the saved order exactly.
        Assert.Equal(order.Select(t => "RemoteControlPage" + ids[t] + "Card"),
            All(page).OfType<Finetuner.Controls.CollapsableCard>().Select(c => c.AutomationId).Where(id => id.EndsWith("Card")));

        rc = (RemoteControlViewModel)page.BindingContext;
        run.Run(rc.OpenMoreOptionsCommand);
        Choose(run, "OpenEditProgramNamesPage");
        var names = (EditProgramNamesViewModel)run.WaitFor<EditProgramNamesPage>().BindingContext;
        // Index 1 in the left list is the second program, which the page shows on the left button
        // whose parameter is 2.
        names.LeftProcessorPrograms[1].Name = "Music";
        // Validation runs before saving; the name is then saved and confirmed like the widget
        // order, after which the page is rebuilt once more.
        run.Run(names.ValidateEntriesCommand);
        run.Run(names.SaveCommand);
        run.Confirm();
        page = Connected(run, page);
        rc = (RemoteControlViewModel)page.BindingContext;
        // The button is read from the newly built page, whose view model and commands replace the
        // earlier ones, hence the fresh rc.
        Assert.Equal("Music", All(page).OfType<ProgramButton>().First(b => b.Command == rc.LeftProcessorViewModel.ChangeActiveProgramCommand && (int)b.CommandParameter == 2).Text);
    }

    [Fact]
    public void DemoStreamingAndMicMonitorFollowTheButtons()
    {
        var run = AppRun.Start();
        var page = EnterDemo(run);
        Tap(run, Button(page, "RemoteControlPageLeftSetStreamingStateOff"));
        // State shows the text "False" or "True" from the label above the pair of buttons.
        run.Until(() => State(page, "RemoteControlPageLeftSetStreamingStateOff") == "False", "streaming shown off");
        Tap(run, Button(page, "RemoteControlPageLeftChangeMonitorOutputStateOn"));
        run.Until(() => State(page, "RemoteControlPageLeftChangeMonitorOutputStateOn") == "True", "the mic monitor shown on");
        Assert.Equal("False", State(page, "RemoteControlPageLeftSetStreamingStateOff")); // kept through the next command's answer
        // Streaming is switched back on to show that the state follows the buttons in both
        // directions.
        Tap(run, Button(page, "RemoteControlPageLeftSetStreamingStateOn"));
        run.Until(() => State(page, "RemoteControlPageLeftSetStreamingStateOn") == "True", "streaming shown on");
    }

    [Fact]
    public void VolumeAtMaximumGoesNoHigherAndASleepingSideTakesNoCommand()
    {
        var run = AppRun.Start();
        var page = EnterDemo(run);
        var right = ((RemoteControlViewModel)page.BindingContext).RightProcessorViewModel;
        var up = Button(page, "RemoteControlPageRightVolumeUp");
        // Each tap waits for VolumeRaw to change before the next, so no step is lost to queued
        // commands; 30 is treated as the top of the range.
        while (right.VolumeRaw < 30)
        {
            var before = right.VolumeRaw;
            Tap(run, up);
            run.Until(() => right.VolumeRaw != before, "a volume step");
        }
        // One more tap at the maximum must change nothing; after the pause, a raw value of 30 is
        // expected to show as 5.
        Tap(run, up);
        Pause(run);
        Assert.Equal(5, Shown(page, "RemoteControlPageRightVolumeUp"));

        // Sleeping the app must disconnect the right side and mark it inactive on the remote
        // control.
        run.App.SendSleep();
        run.Until(() => right.ConnectionState == ConnectionState.Disconnected, "the right side disconnected");
        Assert.False(((RemoteControlViewModel)page.BindingContext).RemoteControl.IsRightProcessorActive);
        // This tap happens while disconnected; the unchanged 5 after resume shows the command was
        // neither applied nor replayed.
        Tap(run, Button(page, "RemoteControlPageRightVolumeDown"));
        Pause(run);
        run.App.SendResume();
        // After resume, the side must reconnect and report a volume again before the shown value
        // is compared.
        run.Until(() => right.ConnectionState == ConnectionState.Connected && right.VolumeRaw > 0, "the right side back");
        Assert.Equal(5, Shown(page, "RemoteControlPageRightVolumeUp"));
    }
}
