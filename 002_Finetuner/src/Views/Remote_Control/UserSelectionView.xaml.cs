/*
 * Turns a tap on a recipient into a selection: the recipient is stored on the bound
 * UserSelectionViewModel, the owners list collapses, then the bindable command runs with it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Finetuner.ViewModels.Remote_Control;
using Xamarin.Forms;

namespace Finetuner.Views.Remote_Control {
    public partial class UserSelectionView : ContentView {
        /// <summary>
        /// Defaults to null, so the command is optional.
        /// </summary>
        public static readonly BindableProperty UserSelectedCommandProperty =
            BindableProperty.Create(nameof(UserSelectedCommand),
                typeof(ICommand), typeof(UserSelectionView), null, BindingMode.OneWay);

        public ICommand UserSelectedCommand {
            get => (ICommand) GetValue(UserSelectedCommandProperty);
            set => SetValue(UserSelectedCommandProperty, value);
        }

        public UserSelectionView() => InitializeComponent();

        private void RecipientTapped(object sender, EventArgs eventArgs) {
            if (eventArgs is TappedEventArgs tappedEventArgs == false)
                return;

            // A tap is ignored unless its parameter is a SelectableRecipient and the binding
            // context is the view model.
            if (tappedEventArgs.Parameter is SelectableRecipient selectedRecipient == false)
                return;

            if (BindingContext is UserSelectionViewModel vm == false)
                return;

            vm.SelectedRecipient = selectedRecipient;
            ownersExpandableLayout.Collapse();
            // Read once so CanExecute and Execute see the same command.
            var userSelectedCommand = UserSelectedCommand;
            // A null command or a false CanExecute skips only the command; the selection is still
            // stored.
            if (userSelectedCommand?.CanExecute(selectedRecipient) == true) userSelectedCommand.Execute(selectedRecipient);
        }
    }
}
