/*
 * Pages through a sequence of policy HTML strings one at a time inside a pushed view. Continue
 * advances the index, or pops the view once it is past the last policy. Previous steps back, or
 * pops the view at the first policy. SetupView refreshes the HTML and the button captions after
 * each move. Each command disables both buttons and re-enables them only after a short delay, so
 * rapid taps cannot skip pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.Resource;
using Finetuner.Services.Navigation;
using Xamarin.Forms;

namespace Finetuner.ViewModels.EULA
{
    public class ReadPoliciesViewModel:BaseViewModel
    {
        private readonly IEnumerable<string> allPolicies;
        private string policyHtml;
        private string rightButtonText;
        private string leftButtonText;
        private bool isPrimaryShownOnly;
        private int currentPolicyIndex = 0;
        private bool commandsCanExecute = true;

        /// <summary>
        /// SetupView reads element 0 immediately, so an empty sequence makes construction throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ReadPoliciesViewModel(IEnumerable<string> policiesToShow)
        {
            allPolicies = policiesToShow;
            ContinueCommand = new Command(async () => await OnContinueCommand(), () => commandsCanExecute);
            PreviousCommand = new Command(async () => await OnPreviousCommand(), () => commandsCanExecute);
            SetupView();
        }
        
        public Command PreviousCommand { get; }

        public Command ContinueCommand { get; }


        private async Task OnContinueCommand()
        {
            ChangeCommandsCanExecute(false);
            IsBusy = true;
            // With 3 policies at index 2, 2 + 1 >= 3 holds, so the view pops instead of advancing.
            if (currentPolicyIndex + 1 >= allPolicies.Count())
            {
                await PopView(new ViewTransitionArgs(false, true));
            }
            else
            {
                currentPolicyIndex++;
                SetupView();
            }

            IsBusy = false;
            // A 250 ms pause before re-enabling absorbs double taps during the page change.
            await Task.Delay(250);
            ChangeCommandsCanExecute(true);
        }

        private async Task OnPreviousCommand()
        {
            ChangeCommandsCanExecute(false);
            IsBusy = true;
            if(currentPolicyIndex==0)
                await PopView(new ViewTransitionArgs(false, true));
            else
            {
                currentPolicyIndex--;
                SetupView();
            }

            IsBusy = false;
            await Task.Delay(250);
            ChangeCommandsCanExecute(true);
        }
        
        public string PolicyHtml
        {
            get => policyHtml;
            set
            {
                SetObservableProperty(ref policyHtml, value);
                OnPropertyChanged(nameof(PolicyHtml));
            }
        }

        public string RightButtonText
        {
            get => rightButtonText;
            set => SetObservableProperty(ref rightButtonText, value);
        }

        public string LeftButtonText
        {
            get => leftButtonText;
            set =>SetObservableProperty(ref leftButtonText, value);
        }

        public bool IsPrimaryShownOnly
        {
            get => isPrimaryShownOnly;
            set => SetObservableProperty(ref isPrimaryShownOnly, value);
        }

        private void SetupView()
        {
            // With a single policy, only the primary button is meant to show.
            if (allPolicies.Count() == 1)
            {
                IsPrimaryShownOnly = true;
            }
            PolicyHtml = allPolicies.ElementAt(currentPolicyIndex);
            Title = AppResource.Policy_Policy_txt;
            OnPropertyChanged(Title);
            // For 3 policies the captions are Cancel/Continue at index 0, Previous/Continue at
            // index 1 and Previous/Done at index 2.
            LeftButtonText = currentPolicyIndex==0
                ? AppResource.General_Cancel_btn
                : AppResource.General_Previous_btn; 
            RightButtonText = currentPolicyIndex == allPolicies.Count()-1
                ? AppResource.General_Done_btn
                : AppResource.General_Continue_btn;
        }

        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            PreviousCommand.ChangeCanExecute();
            ContinueCommand.ChangeCanExecute();
        }
    }
}
