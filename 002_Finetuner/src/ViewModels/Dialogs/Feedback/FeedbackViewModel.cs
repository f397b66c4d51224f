/*
 * Runs the feedback popup. It loads a saved draft, lets the user pick a rating and type text,
 * sends the result, and saves the draft again when the popup unloads. LoadAsync must run before
 * the commands or UnloadAsync, because they all use Feedback. canExecute disables every command
 * during an operation. Send also needs canSendExecute, which follows form validity: a rating other
 * than None and text of at most 1000 characters. A successful send, or a failed one without a
 * reply request, resets Feedback to blank first, so the draft written on unload is empty.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Finetuner.Controls.FeedbackControls;
using Finetuner.Helpers;
using Finetuner.Resource;
using Finetuner.Services.Feedback.FeedbackCounter;
using Finetuner.Services.Feedback.FeedbackLocalStorage;
using Finetuner.Services.Feedback.FeedbackRemoteStorage;
using Finetuner.Services.Feedback.Models;
using Finetuner.ViewModels.Adapters;
using Finetuner.Views.Dialogs;

using Welsarex.Core.Data;

using Dradedor.Core.Utility.Common;

using Rg.Plugins.Popup.Contracts;

using Xamarin.Forms;

namespace Finetuner.ViewModels.Dialogs.Feedback
{
    public class FeedbackViewModel : BaseViewModel
    {
        private readonly IFeedbackCounterService feedbackCounterService;
        private readonly IFeedbackLocalStorageService feedbackLocalStorageService;
        private readonly IFeedbackRemoteStorageService feedbackRemoteStorageService;
        private readonly IPopupNavigation popupNavigation;
        private readonly IDialog dialog;

        FeedbackUIModel feedback;

        /// <summary>
        /// Completes with true when the popup unloads, letting a caller wait for the dialog to
        /// finish.
        /// </summary>
        public Task Task => tcs.Task;
        public FeedbackUIModel Feedback
        {
            get => feedback;
            set => this.SetObservableProperty(ref feedback, value);
        }

        string greeting;
        public string Greeting
        {
            get => greeting;
            set => this.SetObservableProperty(ref greeting, value);
        }

        public bool IsManuallyTriggered { get; set; }
        public string QuestionText { get; } = string.Format(AppResource.Feedback_EmojiQuestion_txt, 2);

        /// <summary>
        /// Turns an exception from sending into the title and subtitle of the error dialog.
        /// </summary>
        Finetuner.Utils.ExceptionErrorMapper onSendExceptionMapper = Finetuner.Utils.CommonExceptionErrorMappers.BackendMapper;
        private readonly TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

        public FeedbackViewModel(
            bool isManuallyTriggered,
            IFeedbackCounterService feedbackCounterService,
            IFeedbackLocalStorageService feedbackLocalStorageService,
            IFeedbackRemoteStorageService feedbackRemoteStorageService,
            IPopupNavigation popupNavigation,
            IDialog dialog)
        {
            this.feedbackCounterService = feedbackCounterService ?? throw new ArgumentNullException(nameof(feedbackCounterService));
            this.feedbackLocalStorageService = feedbackLocalStorageService ?? throw new ArgumentNullException(nameof(feedbackLocalStorageService));
            this.feedbackRemoteStorageService = feedbackRemoteStorageService ?? throw new ArgumentNullException(nameof(feedbackRemoteStorageService));
            this.popupNavigation = popupNavigation ?? throw new ArgumentNullException(nameof(popupNavigation));
            this.dialog = dialog ?? throw new ArgumentNullException(nameof(dialog));
            IsManuallyTriggered = isManuallyTriggered;
            // Send needs both flags. The other commands only check that no operation is running.
            SendCommand = new Command(async () => await OnSend(), () => canExecute && canSendExecute);
            CancelCommand = new Command(async () => await OnNotNow(), () => canExecute);
            DontShowAgainCommand = new Command(async () => await OnDontShowAgain(), () => canExecute);
            FeedbackTappedCommand = new Command<FeedbackStatus>(OnFeedbackTapped, (_) => canExecute);
            TextChangedCommand = new Command<object>(async (object obj) => await OnTextChanged(obj), _ => canExecute);

            // The greeting is built once, from the main user's first name as read from Settings at
            // construction time.
            Greeting = string.Format(AppResource.Feedback_title, Settings.MainUser.FirstName);
        }
        public override async Task LoadAsync(object parameter = null)
        {
            await base.LoadAsync(parameter);

            Optional<FeedbackModel> optionalFeedbackModel = await feedbackLocalStorageService.ReadAsync();
            // An empty Optional means no draft was saved, so the form starts blank.
            if (!optionalFeedbackModel.HasValue)
            {
                Feedback = new FeedbackUIModel();
            }
            else
            {
                Feedback = FeedbackUIModel.FromFeedbackModel(optionalFeedbackModel.Value);
            }

            // canSendExecute starts false, so Send is enabled here only if the loaded draft is
            // already complete.
            ChangeCanSendExecute(IsFormValid());
        }
        public override async Task UnloadAsync(object parameter = null)
        {
            await base.UnloadAsync(parameter);

            // The current form is stored even if it is blank or invalid, so the next LoadAsync
            // shows exactly what the user left.
            await feedbackLocalStorageService.WriteAsync(Feedback.ToFeedbackModel());

            // TrySetResult leaves the task's result unchanged if unload runs more than once.
            tcs.TrySetResult(true);
        }

        private void OnFeedbackTapped(FeedbackStatus status)
        {
            Feedback.SelectedFeedbackStatus = status;
            ChangeCanSendExecute(IsFormValid());
        }
        private async Task OnSend()
        {
            // This also sets IsBusy, so the view can show progress while the send is in flight.
            ChangeCanExecute(false);

            try
            {
                await feedbackRemoteStorageService.SendFeedback(Feedback.ToFeedbackModel());

                await dialog.DisplayDialog(
                    imagePath: "success.png",
                    title: AppResource.General_Success_dialog,
                    message: AppResource.Feedback_SendingSuccess_txt,
                    cancel: AppResource.General_OK_btn);

                // The form is cleared before closing, so the draft saved by UnloadAsync does not
                // bring back feedback that was already sent.
                Feedback = new FeedbackUIModel();

                await CloseDialogAsync();
            }
            catch (Exception e)
            {
                // If the user asked for a reply, the error is shown and the form stays open with
                // its contents for another attempt. Otherwise the feedback is dropped and the
                // dialog closes.
                if (Feedback.ReceiveReply)
                {
                    onSendExceptionMapper.Map(e, out string title, out string subtitle);

                    await dialog.DisplayDialog(
                        imagePath: "error.png",
                        title: title,
                        message: subtitle,
                        cancel: AppResource.General_OK_btn);

                    ChangeCanExecute(true);
                }
                else
                {
                    Feedback = new FeedbackUIModel();
                    await CloseDialogAsync();
                }
            }
        }
        private async Task OnNotNow()
        {
            ChangeCanExecute(false);

            await CloseDialogAsync();
        }
        private async Task CloseDialogAsync()
        {
            try
            {
                // Errors from popping are ignored, so the calling command handlers always
                // continue.
                await popupNavigation.PopAsync(true);
            }
            catch
            {

            }
        }
        private async Task OnDontShowAgain()
        {
            ChangeCanExecute(false);

            // The counter service is told to hide the dialog permanently before it closes, so the
            // choice is recorded even if the close fails.
            feedbackCounterService.PermanentlyHideFeedbackDialog();

            await CloseDialogAsync();

            ChangeCanExecute(true);
        }
        private Task OnTextChanged(object parameter)
        {
            // The parameter must be a BorderedEditor, or the cast throws. Text is stored even when
            // it is too long. For example, 1001 characters marks the editor invalid and disables
            // Send, but keeps the text.
            var editor = (BorderedEditor)parameter;
            Feedback.Text = editor.Text;
            editor.IsValid = IsTextInputValid(Feedback.Text);
            ChangeCanSendExecute(IsFormValid());

            return Task.CompletedTask;
        }
        private bool IsTextInputValid(string text)
        {
            // text must not be null. The limit is inclusive, so exactly 1000 characters is valid.
            return text.Length <= 1000;
        }
        private bool IsFormValid()
        {
            return IsTextInputValid(Feedback.Text) && Feedback.SelectedFeedbackStatus != FeedbackStatus.None;
        }

        private void ChangeCanExecute(bool value)
        {
            // IsBusy is the inverse of canExecute, and both Send and the other commands are
            // re-evaluated.
            IsBusy = !value;

            canExecute = value;
            ((Command)SendCommand).ChangeCanExecute();
            ((Command)CancelCommand).ChangeCanExecute();
            ((Command)DontShowAgainCommand).ChangeCanExecute();
        }
        /// <summary>
        /// Only Send depends on form validity, so only Send is refreshed here.
        /// </summary>
        private void ChangeCanSendExecute(bool value)
        {
            canSendExecute = value;
            ((Command)SendCommand).ChangeCanExecute();
        }

        public Command CancelCommand { get; }
        public Command SendCommand { get; }
        public Command DontShowAgainCommand { get; }
        public Command<FeedbackStatus> FeedbackTappedCommand { get; }
        public ICommand TextChangedCommand { get; }

        bool canExecute = true;
        bool canSendExecute;
    }
}
