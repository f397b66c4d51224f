/*
 * Lets the user rename the programs of one or two medical devices, which are found by id among the
 * main user's devices and the devices of the users they manage. The constructor copies each
 * device's program labels and numbers into the left or right list and keeps the device objects for
 * saving. ValidateEntries marks each entry valid or invalid, and save continues only when every
 * entry was marked valid. Save then writes the names back onto the device objects by program
 * number and sends them to the backend unless in demo mode. On success it reloads the remote
 * control page and closes the modal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.ViewModels.Adapters;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Model;

namespace Finetuner.ViewModels.Remote_Control
{
    /// <summary>
    /// View model for editing the program names.
    /// </summary>
    public class EditProgramNamesViewModel : BaseViewModel
    {
        private readonly IAnalyticsService analyticsService;
        private readonly IReloadRemoteControlPageService reloadRemoteControlPageService;

        /// <summary>
        /// Devices whose programs were loaded. Save walks this list and picks the left or right
        /// entries by each device's Side, not by which constructor id found the device.
        /// </summary>
        private readonly IList<MedicalDevice> medicalDevices = new List<MedicalDevice>();
        private readonly IModalNavigation modalNavigation = new ModalNavigation();

        /// <summary>
        /// Guard flags read by the Cancel and Save commands' can-execute checks. DisableCommands
        /// and EnableCommands set both together, so neither command can run while a dialog or save
        /// is pending.
        /// </summary>
        private bool canCancelCommandExecute = true;
        private bool canSaveCommandExecute = true;

        /// <summary>
        /// True only when that side's device was found and has at least one program. A unilateral
        /// setup leaves the other list empty, so IsBilateral is false.
        /// </summary>
        public bool AreLeftProcessorProgramsVisible => LeftProcessorPrograms.Count() > 0;
        public bool AreRightProcessorProgramsVisible => RightProcessorPrograms.Count() > 0;

        public bool IsBilateral => AreLeftProcessorProgramsVisible && AreRightProcessorProgramsVisible;

        public RelayCommand SaveCommand { get; }
        public RelayCommand CancelCommand { get; }

        /// <summary>
        /// Has no can-execute guard, so it can run at any time, including while a save is in
        /// progress.
        /// </summary>
        public RelayCommand ValidateEntriesCommand { get; }

        public ObservableCollection<ValidProgramViewModel> LeftProcessorPrograms { get; } = new ObservableCollection<ValidProgramViewModel>();

        public ObservableCollection<ValidProgramViewModel> RightProcessorPrograms { get; } = new ObservableCollection<ValidProgramViewModel>();

        private const int backendTimeoutInterval = 2000;

        /// <summary>
        /// Constructor for initializing the viewmodel. The viewmodel will initialize all the
        /// relevant available programs.
        /// </summary>
        /// <param name="leftProcessorId">Id of the left processor. Should be null if unilateral.</param>
        /// <param name="rightProcessorId">Id of the right processor. Should be null if unilateral.</param>
        /// <exception cref="ArgumentNullException">Will be thrown if both left and right processor ids are null.</exception>
        public EditProgramNamesViewModel(long? leftProcessorId, long? rightProcessorId, IAnalyticsService analyticsService, IReloadRemoteControlPageService reloadRemoteControlPageService)
        {
            this.analyticsService = analyticsService;
            this.reloadRemoteControlPageService = reloadRemoteControlPageService;

            if (!leftProcessorId.HasValue && !rightProcessorId.HasValue)
            {
                throw new ArgumentNullException("Both processor IDs cannot be null.");
            }

            if (leftProcessorId.HasValue)
            {
                // Each side is filled independently, so a left device that is not found does not
                // stop the right one from loading.
                InitializeData(leftProcessorId.Value, LeftProcessorPrograms);
            }

            if (rightProcessorId.HasValue)
            {
                InitializeData(rightProcessorId.Value, RightProcessorPrograms);
            }

            // The can-execute lambdas read the flag fields on every query, so a flag change takes
            // effect once RaiseCanExecuteChanged is called.
            CancelCommand = new RelayCommand(async () => await OnCancel(), () => canCancelCommandExecute);
            SaveCommand = new RelayCommand(async () => await OnSaveAsync(), () => canSaveCommandExecute);
            ValidateEntriesCommand = new RelayCommand(ValidateEntries);
        }

        /// <summary>
        /// Initialize the view model for the supplied <paramref name="deviceId"/>.
        /// </summary>
        /// <param name="deviceId">The device to display program names for.</param>
        /// <param name="programs">List of programs (all displayed programs) available for given device.</param>
        private void InitializeData(long deviceId, ObservableCollection<ValidProgramViewModel> programs)
        {
            try
            {
                // GetMedicalDevice throws when the id is not found. The catch below absorbs that,
                // which leaves this list empty and keeps the device out of medicalDevices, so save
                // never touches it.
                var medicalDevice = GetMedicalDevice(deviceId);
                foreach (var program in medicalDevice.Programs)
                {
                    programs.Add(new ValidProgramViewModel { Name = program.Label, Number = program.Number });
                }
                // The device is added only after all of its programs were copied.
                medicalDevices.Add(medicalDevice);
            }
            catch (Exception)
            {
            }
        }

        private async Task OnCancel()
        {
            // Both commands stay disabled while the confirmation dialog is open. They are
            // re-enabled afterwards whether or not the modal was popped.
            DisableCommands();

            var response = await DisplayDialog(string.Empty,
                AppResource.General_Cancel_title, AppResource.General_CancelLooseChanges_dialog,
                AppResource.General_No_btn, AppResource.General_Yes_txt);

            if (response)
            {
                await modalNavigation.PopAsync(true);
            }

            EnableCommands();
        }

        private async Task OnSaveAsync()
        {
            DisableCommands();

            IsBusy = true;

            // This reads the IsValid flags from the last ValidateEntries run, not the current
            // text, so a name edited after the last validation is judged by its old flag.
            if (!AreProgramNamesValid())
            {
                await DisplayDialog("error.png", AppResource.General_Error_error, AppResource.General_CharacteLinit10_txt, AppResource.General_Continue_btn, null);

                IsBusy = false;
                EnableCommands();
                return;
            }

            // Labels are written onto the device objects taken from MainUser before the backend
            // call, so they are already changed in memory if the backend save then fails. A device
            // whose Side is neither Left nor Right is skipped.
            foreach (var device in medicalDevices)
            {
                switch (device.Side)
                {
                    case Side.Left:
                        TransferFromViewModelToStorage(device, LeftProcessorPrograms.ToList());
                        break;
                    case Side.Right:
                        TransferFromViewModelToStorage(device, RightProcessorPrograms.ToList());
                        break;
                }
            }

            // In demo mode the backend is not contacted, and the in-memory changes count as saved.
            if (!Settings.IsDemoMode)
            {
                var saveChangessLocally = await StoreChangesToBackend(medicalDevices);

                if (!saveChangessLocally)
                {
                    EnableCommands();

                    IsBusy = false;
                    return;
                }
            }

            // Update UI
            MainUser = MainUser;

            // Reached only after a successful backend save or in demo mode.
            analyticsService.TrackEvent("ProgramNameChanged");

            await DisplayDialog("success.png", AppResource.General_Success_dialog,
                AppResource.RemoteControlPage_ProgramRenamed_dialog, AppResource.General_Continue_btn, null);

            // The remote control page is reloaded before this modal is popped, so it picks up the
            // new labels.
            await reloadRemoteControlPageService.Reload();

            await modalNavigation.PopAsync(true);
        }

        /// <summary>
        /// Sets IsValid on every entry of both lists; AreProgramNamesValid later reads these flags.
        /// </summary>
        private void ValidateEntries()
        {
            Validate(LeftProcessorPrograms);
            Validate(RightProcessorPrograms);
        }

        private void UpdateSaveCommandState()
        {
            if (AreProgramNamesValid())
            {
                canSaveCommandExecute = true;
                SaveCommand.RaiseCanExecuteChanged();
            }
            else
            {
                canSaveCommandExecute = false;
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        private void Validate(IEnumerable<ValidProgramViewModel> programs)
        {
            foreach (var program in programs)
            {
                program.IsValid = IsInputValid(program.Name);
            }
        }

        private bool AreProgramNamesValid()
        {
            // All() is true for an empty list, so a unilateral setup is judged only on its one
            // populated side.
            return LeftProcessorPrograms.All(p => p.IsValid) && RightProcessorPrograms.All(p => p.IsValid);
        }

        /// <summary>
        /// Check if given string adheres to API contraints for program name.
        /// </summary>
        /// <param name="inputText">Input text from program entry.</param>
        /// <returns><underline>True</underline> if string adheres to name constraints. <underline>False</underline> otherwise.</returns>
        private bool IsInputValid(string inputText)
        {
            // Only the length is checked. "Audio1" (6 characters) and any 10-character name pass,
            // while an 11-character name fails. An empty name passes and is later saved as the
            // program number.
            return inputText.Length <= 10;
        }

        private void TransferFromViewModelToStorage(MedicalDevice device, List<ValidProgramViewModel> programs)
        {
            foreach (var program in programs)
            {
                // Entries are matched to model programs by Number, and an entry whose number has
                // no match is ignored.
                var modelProgram = device.Programs.FirstOrDefault(p => p.Number == program.Number);

                if (modelProgram != null)
                {
                    // An empty name falls back to the number as text. For example, program 3 with
                    // a blank name is saved as "3".
                    modelProgram.Label = program.Name.Length == 0 ? program.Number.ToString() : program.Name;
                }
            }
        }

        /// <summary>
        /// Store changes to the backend.
        /// </summary>
        /// <param name="medicalDevices">The medical devices with their changes (changes to the programs).</param>
        /// <returns><underline>True</underline> if the changes to the backend is saved. <underline>False</underline> otherwise.</returns>
        private async Task<bool> StoreChangesToBackend(IEnumerable<MedicalDevice> medicalDevices)
        {
            // TryAndHandleRemoteRequest wraps the update call. A null Item1 is treated as failure,
            // and Item2 then supplies the error dialog's title and description.
            var remoteRequestResult = await RestService.Instance.TryAndHandleRemoteRequest(async () => await RestService.Instance.UpdateMedicalDevices(medicalDevices));

            if (remoteRequestResult.Item1 == null)
            {
                await DisplayDialog("error.png", remoteRequestResult.Item2.Title, remoteRequestResult.Item2.Description, AppResource.General_OK_btn, null);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Retrieve the device with the specified ID from the main user or the users managed by the main user.
        /// </summary>
        /// <param name="id">ID of device.</param>
        /// <returns>The device with the specified ID.</returns>
        /// <exception cref="InvalidOperationException">Will be thrown if the device is not found.</exception>
        private MedicalDevice GetMedicalDevice(long id) =>
            (MainUser.MedicalDevices?.FirstOrDefault(d => d.Id == id) ??
                (MainUser.ManagedUsers?.SelectMany(u => u.MedicalDevices).FirstOrDefault(d => d.Id == id)))
            ?? throw new InvalidOperationException("Device with selected ID doesn't exist");

        /// <summary>
        /// Calls the base version first, then clears both local flags and notifies each command so
        /// that bound controls query CanExecute again.
        /// </summary>
        private void DisableCommands()
        {
            base.DisableCommands();

            canSaveCommandExecute = false;
            SaveCommand.RaiseCanExecuteChanged();

            canCancelCommandExecute = false;
            CancelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Re-enables both commands and notifies them. It runs after the cancel dialog, after a
        /// failed validation and after a failed backend save.
        /// </summary>
        private void EnableCommands()
        {
            canSaveCommandExecute = true;
            SaveCommand.RaiseCanExecuteChanged();

            canCancelCommandExecute = true;
            CancelCommand.RaiseCanExecuteChanged();
        }
    }
}
