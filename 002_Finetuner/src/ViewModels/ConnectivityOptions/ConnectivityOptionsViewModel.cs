/*
 * Shows a menu of two connectivity entries and, on a tap, pushes the page that matches the tapped
 * entry onto the navigation stack. TapCommand receives a MenuEntry and disables itself while the
 * push is awaited. It re-enables itself afterwards, so repeated taps cannot start a second push in
 * the meantime.
 */
using Finetuner.ViewModels.Adapters;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using INavigation = Finetuner.ViewModels.Adapters.INavigation;

namespace Finetuner.ViewModels.ConnectivityOptions
{
    using Resource = Finetuner.Resource.CompanyResources;
    public class ConnectivityOptionsViewModel : BaseViewModel
    {
        private readonly INavigation navigation;

        public Command TapCommand { get; }

        /// <summary>
        /// OnTapCommand only compares each entry's PageType; it does not use it to create the page.
        /// A new entry therefore also needs a matching branch there, or its tap does nothing.
        /// </summary>
        public ObservableCollection<MenuEntry> Entries { get; } = new ObservableCollection<MenuEntry>()
        {
            new(Resource.Company_Name_AudioLink, typeof(Views.AudioLinkConfiguration.AudioLinkScanningPage), "AudioLink"),
            new(Resource.Company_Name_AudioStream, typeof(Views.ConnectivityOptions.MfiCover.MfiCoverPage), "AudioStream"),
        };

        bool canExecute = true;

        public ConnectivityOptionsViewModel(INavigation navigation)
        {
            this.navigation = navigation;
            this.TapCommand = new Command(parameter => OnTapCommand(parameter), canExecute: 
                   _ => canExecute);
        }

        /// <summary>
        /// Sets the shared flag and raises CanExecuteChanged so that bound controls re-query the
        /// command; changing the flag alone would leave them showing the old state.
        /// </summary>
        private void ChangeCanExecute(bool enable)
        {
            canExecute = enable;
            TapCommand.ChangeCanExecute();
        }

        private async void OnTapCommand(object parameter)
        {
            ChangeCanExecute(enable: false);

            // The command parameter must be a MenuEntry; any other non-null object throws
            // InvalidCastException here.
            var entry = (MenuEntry)parameter;

            if (entry.PageType == typeof(Views.AudioLinkConfiguration.AudioLinkScanningPage))
            {
                await navigation.PushAsync(new Views.AudioLinkConfiguration.AudioLinkScanningPage(),
                true);
            }
            else if (entry.PageType == typeof(Views.ConnectivityOptions.MfiCover.MfiCoverPage))
            {
                await navigation.PushAsync(new Views.ConnectivityOptions.MfiCover.MfiCoverPage(),
                true);
            }

            ChangeCanExecute(enable: true);
        }
    }

    public class MenuEntry
    {
        public string Text { get; }
        public System.Type PageType { get; }

        public string AutomationId { get; }

        public MenuEntry(string text, System.Type pageType, string automationId)
        {
            Text = text;
            PageType = pageType;
            AutomationId = automationId;
        }
    }
}
