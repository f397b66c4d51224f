// Stands in for the Android head (the phone app's start), which can't be built here: starts the app on the headless Forms platform.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using HeadlessForms;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Finetuner.Host
{
    /// <summary>
    /// Starts the app as the phone's head does: the platform, the platform services, the App, its start;
    /// then writes each page as it is shown until stopped (Ctrl+C).
    /// </summary>
    public static class Program
    {
        public static string DataFolder =>
            Environment.GetEnvironmentVariable("FINETUNER_DATA_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Finetuner");

        /// <summary>Installs the platform and the platform services, creates and starts the App.</summary>
        public static (HeadlessPlatform Platform, App App, PageTracker Pages) Start(Action<string> write)
        {
            Directory.CreateDirectory(DataFolder);
            var platform = HeadlessPlatform.Install(DataFolder);
            PlatformServices.Register(DataFolder);
            var app = new App();
            var pages = new PageTracker(app);
            pages.PageShown += (sender, page) => write?.Invoke($"page: {page?.GetType().FullName} \"{page?.Title}\"");
            app.SendStart();
            pages.Start(TimeSpan.FromMilliseconds(100));
            return (platform, app, pages);
        }

        public static void Main()
        {
            using (var stop = new CancellationTokenSource())
            {
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Cancel(); };
                var (platform, app, _) = Start(Console.WriteLine);
                platform.QuitRequested += (sender, e) => stop.Cancel();
                Page popup = null;
                Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
                {
                    var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
                    if (top != popup && top != null)
                    {
                        Console.WriteLine($"popup: {top.GetType().FullName}");
                    }
                    popup = top;
                    return true;
                });
                platform.Run(stop.Token);
                app.SendSleep();
            }
        }
    }
}
