/*
 * Shows the three audio-stream menu entries and opens the page that matches a tapped entry.
 * TapCommand casts its parameter to MenuEntry, turns itself off, then picks a page by comparing
 * PageType. The configuration, firmware update and bonding deletion pages are pushed modally, each
 * inside a new BaseNavigationPage, while the mix settings page goes onto the regular stack.
 * Exceptions from a push are caught, so once the command has been disabled it is enabled again
 * even when a push fails.
 */
using Finetuner.Services.PlatformInfo;
using Finetuner.Utils;
using Finetuner.ViewModels.Adapters;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using INavigation = Finetuner.ViewModels.Adapters.INavigation;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover
{
    using Resource = Finetuner.Resource.AppResource;
    public class MfiCoverViewModel : BaseViewModel
    {
        private readonly INavigation navigation;
        private readonly IModalNavigation modalNavigation;

        public Command TapCommand { get; }

        public ObservableCollection<MenuEntry> Entries { get; } = new ObservableCollection<MenuEntry>()
        {
            new(Resource.ConnectivityOptions_AudioStream_Configuration_Menu_title, typeof(Views.ConnectivityOptions.MfiCover.ConfigurationWizard.MfiCoverSelectionPage), "AudioStreamConfiguration"),
            new(Resource.ConnectivityOptions_AudioStream_FirmwareUpdate_Menu_title, typeof(Views.ConnectivityOptions.MfiCover.FirmwareUpdates.FirmwareUpdatePage), "AudioStreamFirmwareUpdate"),
            new(Resource.ConnectivityOptions_AudioStream_Reset_Menu_title, typeof(Views.ConnectivityOptions.MfiCover.BondingDeletion.BondingDeletionPage), "AudioStreamBondingDeletion"),
        };

        /// <summary>
        /// Shared enable flag read by TapCommand's canExecute delegate; it starts true, so the menu
        /// is usable immediately.
        /// </summary>
        bool canExecute = true;

        public MfiCoverViewModel(INavigation navigation, IModalNavigation modalNavigation)
        {
            // Both services are required; a null argument throws ArgumentNullException here rather
            // than failing at the first tap.
            this.navigation = navigation ?? throw new ArgumentNullException(nameof(navigation), "Navigation service cannot be null.");
            this.modalNavigation = modalNavigation ?? throw new ArgumentNullException(nameof(modalNavigation), "Modal navigation service cannot be null.");

            // The async lambda awaits OnTapCommand; canExecute is read each time the command is
            // queried, so ChangeCanExecute must be called after the flag changes.
            this.TapCommand = new Command(async menuEntry => await OnTapCommand(menuEntry),
                canExecute: _ => canExecute);
        }

        private void ChangeCanExecute(bool enable)
        {
            canExecute = enable;
            TapCommand.ChangeCanExecute();
        }

        private async Task OnTapCommand(object menuEntry)
        {
            // The cast runs before the command is disabled, so a parameter that is not a MenuEntry
            // throws without leaving the command switched off.
            var entry = (MenuEntry)menuEntry;
            ChangeCanExecute(enable: false);

            try
            {
                if (entry.PageType == typeof(Views.ConnectivityOptions.MfiCover.ConfigurationWizard.MfiCoverSelectionPage))
                {
                    // Modal pushes wrap a fresh page instance in a new BaseNavigationPage; the
                    // regular push of MixSettingsPage below does not.
                    await modalNavigation.PushAsync(new Views.Base.BaseNavigationPage(new Views.ConnectivityOptions.MfiCover.ConfigurationWizard.MfiCoverSelectionPage()), true);
                }
                else if (entry.PageType == typeof(Views.ConnectivityOptions.MfiCover.MixSettings.MixSettingsPage))
                {
                    await navigation.PushAsync(new Views.ConnectivityOptions.MfiCover.MixSettings.MixSettingsPage(), true);
                }
                else if (entry.PageType == typeof(Views.ConnectivityOptions.MfiCover.FirmwareUpdates.FirmwareUpdatePage))
                {
                    await modalNavigation.PushAsync(new Views.Base.BaseNavigationPage(new Views.ConnectivityOptions.MfiCover.FirmwareUpdates.FirmwareUpdatePage()), true);
                }
                else if (entry.PageType == typeof(Views.ConnectivityOptions.MfiCover.BondingDeletion.BondingDeletionPage))
                {
                    await modalNavigation.PushAsync(new Views.Base.BaseNavigationPage(new Views.ConnectivityOptions.MfiCover.BondingDeletion.BondingDeletionPage()), true);
                }
            }
            catch (Exception e)
            {
                // Swallowing inner most Exception
                while (e.InnerException != null)
                    e = e.InnerException;
            }

            // Reached after both a successful push and a caught failure, so the menu does not stay
            // locked after a push.
            ChangeCanExecute(enable: true);
        }
    }
}
