using System.Windows.Input;
using Xamarin.Forms;

namespace Finetuner.Controls.Entries
{
    /// <summary>
    /// Entry that runs TextChangedCommand on every text change and shows IsValid in its text colour.
    /// </summary>
    public class EntryControl : ExtendedEntry
    {
        /// <summary>
        /// Invalid text turns red, and valid text returns to the default colour. The default is
        /// true, so the colour is untouched until the property is set false.
        /// </summary>
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(EntryControl), true, propertyChanged: (b, o, n) => ((EntryControl)b).TextColor = (bool)n ? Color.Default : Color.Red);

        public static readonly BindableProperty TextChangedCommandProperty =
            BindableProperty.Create(nameof(TextChangedCommand), typeof(ICommand), typeof(EntryControl));

        public static readonly BindableProperty TextChangedCommandParameterProperty =
            BindableProperty.Create(nameof(TextChangedCommandParameter), typeof(object), typeof(EntryControl));

        /// <summary>
        /// Every change of EntryAutomationId is copied to AutomationId.
        /// </summary>
        public static readonly BindableProperty EntryAutomationIdProperty =
            BindableProperty.Create(nameof(EntryAutomationId), typeof(string), typeof(EntryControl), propertyChanged: (b, o, n) => ((EntryControl)b).AutomationId = (string)n);

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        public ICommand TextChangedCommand
        {
            get => (ICommand)GetValue(TextChangedCommandProperty);
            set => SetValue(TextChangedCommandProperty, value);
        }

        public object TextChangedCommandParameter
        {
            get => GetValue(TextChangedCommandParameterProperty);
            set => SetValue(TextChangedCommandParameterProperty, value);
        }

        public string EntryAutomationId
        {
            get => (string)GetValue(EntryAutomationIdProperty);
            set => SetValue(EntryAutomationIdProperty, value);
        }

        public EntryControl()
        {
            TextChanged += (s, e) =>
            {
                // Runs on every text change, including changes made from code and clearing. The
                // parameter is read once, so CanExecute and Execute get the same value.
                var parameter = TextChangedCommandParameter;
                // Skipped when no command is bound or CanExecute is false.
                if (TextChangedCommand?.CanExecute(parameter) == true)
                    TextChangedCommand.Execute(parameter);
            };
        }
    }
}
