/*
 * Lets the user choose which remote control widgets are shown, and in what order, by tapping them
 * in sequence. Widgets are loaded from the stored order after verification, with visible ones
 * first, and every holder starts unselected. Each tap either numbers a widget or removes its
 * number and closes the gap. Save builds a new order from those numbers, stores it on the backend
 * and then in local configuration, reloads the remote control page and closes the modal. Cancel
 * asks for confirmation before closing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.RemoteControlWidgetOrdering;
using Finetuner.Utils;
using Finetuner.ViewModels.Adapters;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Remote_Control
{
    public class RemoteControlCustomizeViewmodel : BaseViewModel
    {
        public Command PrimaryCommand { get; }
        public Command SecondaryCommand { get; }
        public Command SelectCommand { get; }

        private readonly IModalNavigation modalNavigation;
        private readonly IRemoteControlWidgetOrderConfiguration remoteControlWidgetOrderConfiguration;
        private readonly IRemoteControlWidgetOrderVerifierService remoteControlWidgetOrderVerifierService;
        private readonly IRemoteControlWidgetOrderBackendConfiguration remoteControlWidgetOrderBackendConfiguration;
        private readonly IReloadRemoteControlPageService reloadRemoteControlPageService;
        private readonly IAnalyticsService analyticsService;
        private readonly IDialog dialog;
        /// <summary>
        /// canExecute gates all three commands while a save or a cancel dialog is running.
        /// canPrimaryExecute also gates Save until at least one widget is numbered.
        /// </summary>
        private bool canExecute = true;
        private bool canPrimaryExecute = false;
        private readonly ExceptionErrorMapper backendExceptionMapper = CommonExceptionErrorMappers.BackendMapper;
        /// <summary>
        /// The next number to hand out on selection. It stays one above the highest assigned
        /// number; for example, after three widgets are selected it is 4.
        /// </summary>
        private int counter = 1;
        
        public ObservableCollection<RemoteControlWidgetHolder> Widgets { get; } =
            new ObservableCollection<RemoteControlWidgetHolder>();

        public RemoteControlCustomizeViewmodel(
            IModalNavigation modalNavigation,
            IRemoteControlWidgetOrderConfiguration remoteControlWidgetOrderConfiguration,
            IRemoteControlWidgetOrderVerifierService remoteControlWidgetOrderVerifierService,
            IRemoteControlWidgetOrderBackendConfiguration remoteControlWidgetOrderBackendConfiguration,
            IReloadRemoteControlPageService reloadRemoteControlPageService,
            IAnalyticsService analyticsService,
            IDialog dialog)
        {
            this.modalNavigation = modalNavigation;
            this.remoteControlWidgetOrderConfiguration = remoteControlWidgetOrderConfiguration;
            this.remoteControlWidgetOrderVerifierService = remoteControlWidgetOrderVerifierService;
            this.remoteControlWidgetOrderBackendConfiguration = remoteControlWidgetOrderBackendConfiguration;
            this.reloadRemoteControlPageService = reloadRemoteControlPageService;
            this.analyticsService = analyticsService;
            this.dialog = dialog;

            PrimaryCommand = new Command(async (object _) => await OnPrimary(), (a) => canExecute && canPrimaryExecute);
            SecondaryCommand = new Command(async (object _) => await OnSecondary(), (a) => canExecute);
            SelectCommand = new Command(OnSelect, (a) => canExecute);
        }

        private void ChangeCanExecute(bool canExecute)
        {
            this.canExecute = canExecute;
            // All three commands are refreshed, so the Save and Cancel buttons are told when
            // canExecute changes.
            SelectCommand.ChangeCanExecute();
            PrimaryCommand.ChangeCanExecute();
            SecondaryCommand.ChangeCanExecute();
        }

        private void ChangeCanPrimaryExecute(bool canExecute)
        {
            canPrimaryExecute = canExecute;
            PrimaryCommand.ChangeCanExecute();
        }

        public override async Task LoadAsync(object parameter = null) 
        {
            await ReloadWidgets();
        }

        private async Task ReloadWidgets()
        {
            var remoteControlWidgetOrder = await remoteControlWidgetOrderConfiguration.GetAsync();
            var verifiedRemoteControlWidgetOrder = remoteControlWidgetOrderVerifierService.Verify(remoteControlWidgetOrder);

            // OrderByDescending on a bool puts visible widgets first. Its stable sort keeps the
            // stored order within each group.
            var currentWidgets = verifiedRemoteControlWidgetOrder.Widgets.OrderByDescending(x => x.IsVisible);

            Widgets.Clear();

            foreach (var widget in currentWidgets)
            {
                // New holders start with Number -1, so the previous visibility shows only in the
                // list order and not as a selection.
                Widgets.Add(new RemoteControlWidgetHolder(widget.Type));
            }
        }

        private void ReorderSections()
        {
            var sortedWidgets =
                Widgets.OrderBy(holder => holder.Number,
                new RemoteControlSectionHolderComparer())
                .ToArray();

            Widgets.Clear();

            foreach (var w in sortedWidgets)
            {
                Widgets.Add(w);
            }
        }

        private async Task OnPrimary()
        {
            IsBusy = true;
            ChangeCanExecute(false);

            // Numbered widgets come first in ascending order, followed by the unnumbered ones in
            // their current list order. Only numbered widgets are marked visible. For example,
            // numbers [-1, 2, 1] give the widget numbered 1, then the one numbered 2 (both
            // visible), then the unnumbered one (hidden).
            var remoteControlWidgetOrder = new RemoteControlWidgetOrder(
                Widgets.OrderBy(h => h.Number, new RemoteControlSectionHolderComparer())
                .Select(h => new RemoteControlWidget(h.Type, h.Number > 0))
                .ToArray());

            try
            {
                // The backend is saved first, and local configuration is written only after that
                // succeeds, so a failed request leaves the stored order unchanged.
                await remoteControlWidgetOrderBackendConfiguration.SaveAsync(remoteControlWidgetOrder);
            }
            catch (Exception e)
            {
                // The mapper turns the exception into a title and subtitle for the error dialog.
                // The commands are then re-enabled so the user can retry or cancel.
                backendExceptionMapper.Map(e, out string title, out string subtitle);

                await dialog.DisplayDialog("error.png", title, subtitle, AppResource.General_OK_btn, null, true);
                ChangeCanExecute(true);
                IsBusy = false;
                return;
            }

            await remoteControlWidgetOrderConfiguration.SaveAsync(remoteControlWidgetOrder);

            await dialog.DisplayDialog(
                "success.png",
                AppResource.General_Success_dialog,
                AppResource.RemoteControlPage_CustomizeCards_Success_dialog,
                AppResource.General_OK_btn,
                null,
                true
            );

            analyticsService.TrackEvent("RemoteControlCardsReordered");

            // Commands stay disabled on this path while the page is reloaded and the modal is
            // closed.
            await reloadRemoteControlPageService.Reload();
            await modalNavigation.PopAsync(true);
        }

        private async Task OnSecondary()
        {
            IsBusy = true;
            ChangeCanExecute(false);

            var response = await dialog.DisplayDialog("",
                AppResource.General_Cancel_title, AppResource.General_CancelLooseChanges_dialog,
                AppResource.General_No_btn, AppResource.General_Yes_txt, true);

            // Declining restores the commands and the busy state. Accepting closes the modal
            // without saving anything.
            if (!response)
            {
                ChangeCanExecute(true);
                IsBusy = false;
                return;
            }

            await modalNavigation.PopAsync(true);
        }

        private void OnSelect(object obj)
        {
            var holder = (RemoteControlWidgetHolder)obj;

            // An unnumbered widget (Number -1) gets the next counter value.
            if (holder.Number <= 0)
            {
                holder.Number = counter;
                counter += 1;
            }
            else
            {
                // Deselecting sets the widget back to -1 and moves every higher number down by
                // one, so the numbers stay 1..n with no gaps. For example, with A=1, B=2, C=3 and
                // counter 4, deselecting B gives B=-1, C=2 and counter 3.
                var prevNumber = holder.Number;
                holder.Number = -1;

                foreach (var h in Widgets)
                {
                    if (h.Number > prevNumber)
                    {
                        h.Number -= 1;
                    }
                }

                counter -= 1;
            }

            UpdatePrimaryButtonCanExecute();
        }

        /// <summary>
        /// Enables Save as soon as one widget is numbered, and disables it when none is.
        /// </summary>
        private void UpdatePrimaryButtonCanExecute()
        {
            foreach (var holder in Widgets)
            {
                if (holder.Number > 0)
                {
                    ChangeCanPrimaryExecute(true);
                    return;
                }
            }

            ChangeCanPrimaryExecute(false);
        }
    }
}
