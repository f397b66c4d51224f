/*
 * A Grid-based button whose Text and ClickedCommand are bindable properties. Each property's
 * change callback pushes the new value into an element built by InitializeComponent: Text goes to
 * the label field buttonLabel, and ClickedCommand goes to the Command of buttonTap. The callbacks
 * run for every change, including values set from bindings.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Finetuner.Controls.Buttons
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ActionButton : Grid
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ActionButton), propertyChanged: OnTextChanged);
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
        public static readonly BindableProperty ClickedCommandProperty =
            BindableProperty.Create(nameof(ClickedCommand), typeof(ICommand), typeof(ActionButton), propertyChanged: OnClickedCommandChanged);
        public ICommand ClickedCommand
        {
            get => (ICommand)GetValue(ClickedCommandProperty);
            set => SetValue(ClickedCommandProperty, value);
        }

        public ActionButton()
        {
            InitializeComponent();
        }

        private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ActionButton;
            // buttonLabel is null until InitializeComponent has filled it. A Text set before then
            // is kept in TextProperty but not copied to the label.
            if (control.buttonLabel == null) return;

            control.buttonLabel.Text = control.Text;
        }

        private static void OnClickedCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ActionButton;
            // Every change replaces buttonTap's command, so setting ClickedCommand to null leaves
            // the tap with no command.
            control.buttonTap.Command = control.ClickedCommand;
        }
    }
}
