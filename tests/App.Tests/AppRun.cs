using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Finetuner;
using Finetuner.Host;
using Finetuner.ViewModels;
using Finetuner.ViewModels.Wizard;
using Finetuner.Views;
using Finetuner.Views.Wizard;
using HeadlessForms;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The app started as the host starts it, on the calling thread, with its main loop pumped here.</summary>
public class AppRun
{
    static AppRun()
    {
        var folder = Path.Combine(Path.GetTempPath(), "finetuner-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("FINETUNER_DATA_DIR", folder);
    }

    public readonly List<string> Log = new List<string>();
    public HeadlessPlatform Platform;
    public App App;
    public PageTracker Pages;

    public static AppRun Start()
    {
        var run = new AppRun();
        (run.Platform, run.App, run.Pages) = Program.Start(run.Log.Add);
        return run;
    }

    public Page Top => Pages.Shown;

    public Page Popup => PopupNavigation.Instance.PopupStack.LastOrDefault();

    /// <summary>Runs the main loop until the condition holds (or fails after the timeout).</summary>
    public void Until(Func<bool> condition, string what, int seconds = 20)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < end, $"timed out waiting for {what}; pages: {string.Join(", ", Log)}");
            Platform.RunPending(TimeSpan.FromMilliseconds(50));
        }
    }

    public T WaitFor<T>() where T : Page
    {
        Until(() => Top is T, typeof(T).Name);
        return (T)Top;
    }

    public void Run(ICommand command) => Device.BeginInvokeOnMainThread(() => command.Execute(null));

    /// <summary>Taps the primary button of the dialog on top.</summary>
    public void Confirm()
    {
        Until(() => Popup != null, "a dialog");
        Run(((dynamic)Popup.BindingContext).PrimaryCommand);
    }

    /// <summary>Welcome -> demo mode -> both demo processors paired to the demo user through the wizard.</summary>
    public void EnterDemoAndPairBoth()
    {
        Run(((WelcomeViewModel)WaitFor<WelcomePage>().BindingContext).OpenDemoModeCommand);
        Confirm();
        for (int i = 0; i < 2; i++)
        {
            var processors = (ProcessorsViewModel)WaitFor<ProcessorsPage>().BindingContext;
            Until(() => processors.NextCommand.CanExecute(null), "a processor to pair");
            Run(processors.NextCommand);
            Run(((OwnersViewModel)WaitFor<OwnersPage>().BindingContext).NextCommand);
            Confirm();
            Until(() => Popup == null, "the dialog closed");
        }
    }
}
