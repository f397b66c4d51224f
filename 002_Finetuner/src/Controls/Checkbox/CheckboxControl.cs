using System.Windows.Input;
using Xamarin.Forms;

namespace Finetuner.Controls.Checkbox
{
    /// <summary>
    /// A padded image that shows the on/off state; a tap (when IsClickable) toggles it and runs Command.
    /// </summary>
    public class CheckboxControl : ContentView
    {
        private readonly Image image = new Image();

        /// <summary>
        /// TwoWay, so a tap writes the new state back to the bound source.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(CheckboxControl), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CheckboxControl)b).UpdateImage());

        public static readonly BindableProperty IsClickableProperty =
            BindableProperty.Create(nameof(IsClickable), typeof(bool), typeof(CheckboxControl), true);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CheckboxControl));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(CheckboxControl));

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public bool IsClickable
        {
            get => (bool)GetValue(IsClickableProperty);
            set => SetValue(IsClickableProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// Subclasses swap the images. The base constructor already reads them, so the overrides
        /// apply from the first image.
        /// </summary>
        protected virtual string SelectedImage => "CheckboxOn.png";

        protected virtual string UnselectedImage => "CheckboxOff.png";

        public CheckboxControl()
        {
            Content = image;
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnTapped) });
            // The IsSelected handler does not run for its default of false, so the unselected
            // image is set here.
            UpdateImage();
        }

        protected virtual void OnTapped()
        {
            // When not clickable, a tap neither toggles the state nor runs the command.
            if (!IsClickable)
                return;
            // The state flips before Command runs, so the command sees the new IsSelected.
            IsSelected = !IsSelected;
            // Skipped when no command is bound or CanExecute is false. The toggle has already
            // happened.
            if (Command?.CanExecute(CommandParameter) == true)
                Command.Execute(CommandParameter);
        }

        private void UpdateImage()
        {
            image.Source = IsSelected ? SelectedImage : UnselectedImage;
        }
    }
}
