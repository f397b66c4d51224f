/*
 * Wraps an inner editor in a bordered frame whose border and text colours follow a validity flag.
 * Bindable Text and Placeholder are pushed down into the inner editor, while user edits flow back
 * up into Text and trigger an optional command. Changes to IsValid drive an animation state
 * machine with "Valid" and "Invalid" states, and transitions between them repaint both colours
 * from one progress value. The state machine has to exist before any IsValid change arrives, so
 * the constructor builds it right after InitializeComponent.
 */
using System.ComponentModel;
using System.Windows.Input;
using Finetuner.Animations;
using Finetuner.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.FeedbackControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BorderedEditor : ContentView
    {
        /// <summary>
        /// Nothing listens for changes to the four colour properties; they are read only when a
        /// state, an animation frame or an IsEnabled change is applied, so a new colour shows at
        /// the next such event.
        /// </summary>
        public static BindableProperty ValidColorProperty =
            BindableProperty.Create("ValidColor", typeof(Color), typeof(BorderedEditor), Color.FromHex("#cccccc"));

        public static BindableProperty InvalidColorProperty =
            BindableProperty.Create("InvalidColor", typeof(Color), typeof(BorderedEditor), Color.FromHex("#ff0000"));

        public static BindableProperty ValidTextColorProperty =
            BindableProperty.Create("ValidTextColor", typeof(Color), typeof(BorderedEditor), Color.FromHex("#4d4d4d"));

        public static BindableProperty InvalidTextColorProperty =
            BindableProperty.Create("InvalidTextColor", typeof(Color), typeof(BorderedEditor), Color.FromHex("#ff0000"));

        public static BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(BorderedEditor), "", propertyChanged: OnTextPropertyChanged);

        public static BindableProperty PlaceholderProperty =
            BindableProperty.Create("Placeholder", typeof(string), typeof(BorderedEditor), "", propertyChanged: OnPlaceholderPropertyChanged);

        public static BindableProperty IsValidProperty =
            BindableProperty.Create("IsValid", typeof(bool), typeof(BorderedEditor), true, propertyChanged: OnIsValidPropertyChanged);

        public static BindableProperty TextChangedCommandProperty =
            BindableProperty.Create("TextChangedCommand", typeof(ICommand), typeof(BorderedEditor));

        public static BindableProperty TextChangedCommandParameterProperty =
            BindableProperty.Create("TextChangedCommandParameter", typeof(object), typeof(BorderedEditor));

        /// <summary>
        /// Written only by the inner editor's focus handlers, so bindings can observe focus; the
        /// control itself never reads it.
        /// </summary>
        public static BindableProperty IsEditorFocusedProperty =
            BindableProperty.Create("IsEditorFocused", typeof(bool), typeof(BorderedEditor), false);

        /// <summary>
        /// Built once in SetupStateMachine and used by OnIsValidPropertyChanged to switch between
        /// its two named states.
        /// </summary>
        private IAnimationStateMachine stateMachine;

        public Color ValidColor
        {
            get => (Color)GetValue(ValidColorProperty);
            set => SetValue(ValidColorProperty, value);
        }

        public Color InvalidColor
        {
            get => (Color)GetValue(InvalidColorProperty);
            set => SetValue(InvalidColorProperty, value);
        }

        public Color ValidTextColor
        {
            get => (Color)GetValue(ValidTextColorProperty);
            set => SetValue(ValidTextColorProperty, value);
        }

        public Color InvalidTextColor
        {
            get => (Color)GetValue(InvalidTextColorProperty);
            set => SetValue(InvalidTextColorProperty, value);
        }

        private static void OnTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var borderedEditor = (BorderedEditor)bindable;
            // The inner editor then raises TextChanged, and OnTextChanged writes the same string
            // back into Text, which does not raise another property change, so the round trip ends
            // there.
            borderedEditor.borderlessEditor.Text = (string)newvalue;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        private static void OnPlaceholderPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var borderedEditor = (BorderedEditor)bindable;
            borderedEditor.borderlessEditor.Placeholder = (string)newvalue;
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        private static void OnIsValidPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var borderedEditor = (BorderedEditor)bindable;
            // Maps true to "Valid" and false to "Invalid"; since the default is true, the first
            // switch happens only when the value becomes false.
            borderedEditor.stateMachine.ChangeState((bool)newvalue ? "Valid" : "Invalid", false);
        }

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

        public bool IsEditorFocused
        {
            get => (bool)GetValue(IsEditorFocusedProperty);
            set => SetValue(IsEditorFocusedProperty, value);
        }

        public BorderedEditor()
        {
            InitializeComponent();
            // Runs before the event subscriptions so IsValid changes from bindings find the state
            // machine ready.
            SetupStateMachine();

            PropertyChanged += OnPropertyChanged;
            borderlessEditor.TextChanged += OnTextChanged;
            borderlessEditor.Focused += OnEditorFocused;
            borderlessEditor.Unfocused += OnEditorUnfocused;
        }

        private void OnEditorFocused(object sender, FocusEventArgs e)
        {
            IsEditorFocused = true;
        }

        private void OnEditorUnfocused(object sender, FocusEventArgs e)
        {
            IsEditorFocused = false;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == IsEnabledProperty.PropertyName)
            {
                // Enabled text uses ValidTextColor; disabled text borrows the border colour
                // ValidColor for a muted look, whatever IsValid is.
                borderlessEditor.TextColor = IsEnabled ? ValidTextColor : ValidColor;
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Ignores events whose old and new text are equal, so neither Text nor the command is
            // touched.
            if (e.OldTextValue == e.NewTextValue) return;

            Text = e.NewTextValue;
            // Runs after Text is updated, so a command reading the bound text sees the new value;
            // a Text set from a binding also reaches here through the inner editor's TextChanged.
            ExecuteTextChangedCommand(TextChangedCommandParameter);
        }

        private void ExecuteTextChangedCommand(object parameter)
        {
            // A missing command or a false CanExecute skips execution quietly; both checks get the
            // same parameter.
            if (TextChangedCommand == null) return;
            if (!TextChangedCommand.CanExecute(parameter)) return;
            TextChangedCommand.Execute(parameter);
        }

        private void SetupStateMachine()
        {
            stateMachine = new AnimationStateMachine(this, null);
            stateMachine.AddState("Valid", OnValidState);
            stateMachine.AddState("Invalid", OnInvalidState);

            // Valid to Invalid runs the callback from 0 up to 1 and Invalid to Valid from 1 down
            // to 0, both with length 300 and cubic ease-out, so one callback serves both
            // directions.
            stateMachine.SetAnimation("Valid", "Invalid", new Animation(OnAnimationCallback, 0, 1, Easing.CubicOut), 300);
            stateMachine.SetAnimation("Invalid", "Valid", new Animation(OnAnimationCallback, 1, 0, Easing.CubicOut), 300);
        }

        private void OnAnimationCallback(double value)
        {
            // Border and text are driven by the same progress value, so they change in step.
            frame.BorderColor = ValidColor.LinearRgbInterpolation(InvalidColor, value);
            borderlessEditor.TextColor = ValidTextColor.LinearRgbInterpolation(InvalidTextColor, value);
        }

        private void OnValidState()
        {
            frame.BorderColor = ValidColor;
            // Repeats the IsEnabled check from OnPropertyChanged so a disabled control keeps its
            // muted text on returning to valid.
            borderlessEditor.TextColor = IsEnabled ? ValidTextColor : ValidColor;
        }

        private void OnInvalidState()
        {
            frame.BorderColor = InvalidColor;
            // Applies InvalidTextColor even when the control is disabled.
            borderlessEditor.TextColor = InvalidTextColor;
        }
    }
}
