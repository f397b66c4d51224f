/*
 * Wraps an inner picker in a composite control that exposes bindable properties for its text,
 * items, font, title and automation id, and shows a valid or invalid look. Each forwarding
 * property has a changed callback that copies the new value onto the inner picker, so values flow
 * outward only. Selection changes in the inner picker are not copied back into SelectedItem; they
 * only run ItemSelectedCommand. IsValid drives a two-state animation machine whose transitions
 * blend the border between ValidBorderColor and InvalidBorderColor.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Finetuner.Animations;
using Finetuner.Controls.Entries;
using Finetuner.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Picker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPicker
    {
        /// <summary>
        /// Declared as string, while the inner picker's SelectedItem is an object, so only string
        /// items can be pushed this way.
        /// </summary>
        public static BindableProperty SelectedItemProperty = BindableProperty
            .Create(
                nameof(SelectedItem),
                typeof(string),
                typeof(CustomPicker),
                string.Empty,
                BindingMode.TwoWay,
                null,
                OnSelectedItemPropertyChanged);

        /// <summary>
        /// Xamarin.Forms runs this only when the value actually changes, so the string.Empty
        /// default is never copied to the inner picker.
        /// </summary>
        private static void OnSelectedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var extendedPicker = (CustomPicker) bindable;
            extendedPicker.extendedPicker.SelectedItem = (string) newValue;
        }

        public string SelectedItem
        {
            get => (string) GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Has no changed callback; the colour is read only when a state is entered or an animation
        /// frame runs, so changing it leaves the current border as it is until the next transition.
        /// </summary>
        public static BindableProperty ValidBorderColorProperty =
            BindableProperty.Create(
                nameof(ValidBorderColor),
                typeof(Color),
                typeof(CustomPicker),
                Color.FromHex("#cccccc"),
                BindingMode.TwoWay);

        public Color ValidBorderColor
        {
            get => (Color) GetValue(ValidBorderColorProperty);
            set => SetValue(ValidBorderColorProperty, value);
        }
        
        public static BindableProperty InvalidBorderColorProperty =
            BindableProperty.Create(
                nameof(InvalidBorderColor),
                typeof(Color),
                typeof(CustomPicker),
                Color.FromHex("#ff0000"),
                BindingMode.TwoWay);

        public Color InvalidBorderColor
        {
            get => (Color) GetValue(InvalidBorderColorProperty);
            set => SetValue(InvalidBorderColorProperty, value);
        }

        /// <summary>
        /// A null FontFamily reaches the inner picker only if it is set explicitly after a non-null
        /// value, since the default never triggers the callback.
        /// </summary>
        public static BindableProperty FontFamilyProperty = BindableProperty
            .Create(
                nameof(FontFamily),
                typeof(string),
                typeof(CustomPicker),
                null,
                BindingMode.TwoWay,
                null,
                OnFontFamilyPropertyChanged);

        private static void OnFontFamilyPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var extendedPicker = (CustomPicker) bindable;
            extendedPicker.extendedPicker.FontFamily = (string) newvalue;
        }

        public string FontFamily
        {
            get => (string) GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        /// <summary>
        /// The 15.0 default is not forwarded; the inner picker keeps its own size until FontSize is
        /// assigned a different value.
        /// </summary>
        public static BindableProperty FontSizeProperty = BindableProperty
            .Create(
                nameof(FontSize),
                typeof(double),
                typeof(CustomPicker),
                15.0,
                BindingMode.TwoWay,
                null,
                OnFontSizePropertyChanged);

        private static void OnFontSizePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var extendedPicker = (CustomPicker) bindable;
            // Unboxes directly, so the bound value must be a double.
            extendedPicker.extendedPicker.FontSize = (double) newvalue;
        }

        public double FontSize
        {
            get => (double) GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        /// <summary>
        /// Forwards to the inner picker's AutomationId rather than this control's own.
        /// </summary>
        public static BindableProperty PickerAutomationIdProperty = BindableProperty
            .Create(
                nameof(PickerAutomationId),
                typeof(string),
                typeof(CustomPicker),
                null,
                BindingMode.TwoWay,
                null,
                OnPickerAutomationIdPropertyChanged);

        private static void OnPickerAutomationIdPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var extendedPicker = (CustomPicker) bindable;
            extendedPicker.extendedPicker.AutomationId = (string) newvalue;
        }

        public string PickerAutomationId
        {
            get => (string) GetValue(PickerAutomationIdProperty);
            set => SetValue(PickerAutomationIdProperty, value);
        }


        /// <summary>
        /// Any IList is passed by reference to the inner picker's ItemsSource; assigning null
        /// clears it.
        /// </summary>
        public static BindableProperty ItemSourceProperty = BindableProperty
            .Create(
                nameof(ItemSource),
                typeof(IList),
                typeof(CustomPicker),
                null,
                BindingMode.TwoWay,
                null,
                OnItemSourcePropertyChanged);

        private static void OnItemSourcePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var extendedPicker = (CustomPicker) bindable;
            extendedPicker.extendedPicker.ItemsSource = (IList) newvalue;
        }

        public IList ItemSource
        {
            get => (IList) GetValue(ItemSourceProperty);
            set => SetValue(ItemSourceProperty, value);
        }
        
        /// <summary>
        /// Has no callback; it is read each time the selection changes, so rebinding takes effect
        /// on the next change.
        /// </summary>
        public static readonly BindableProperty ItemSelectedCommandProperty =
            BindableProperty.Create(
                nameof(ItemSelectedCommand),
                typeof(ICommand),
                typeof(CustomPicker),
                null,
                BindingMode.TwoWay);

        public ICommand ItemSelectedCommand
        {
            get => (ICommand) GetValue(ItemSelectedCommandProperty);
            set => SetValue(ItemSelectedCommandProperty, value);
        }

        /// <summary>
        /// Defaults to true with no initial state change, so the first transition happens when
        /// IsValid is first set to false.
        /// </summary>
        public static BindableProperty IsValidProperty = BindableProperty
            .Create(
                nameof(IsValid),
                typeof(bool),
                typeof(CustomPicker),
                true,
                BindingMode.TwoWay,
                null,
                OnIsValidPropertyChanged);

        private static void OnIsValidPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var extendedPicker = (CustomPicker) bindable;
            // Maps true to "Valid" and false to "Invalid"; the state names must match those
            // registered in SetupStateMachine.
            extendedPicker.stateMachine.ChangeState((bool) newvalue ? "Valid" : "Invalid", false);
        }

        public bool IsValid
        {
            get => (bool) GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        public static BindableProperty TitleProperty = BindableProperty
            .Create(
                nameof(Title),
                typeof(string),
                typeof(CustomPicker),
                string.Empty,
                BindingMode.TwoWay,
                null,
                OnTitlePropertyChanged);

        private static void OnTitlePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var extendedPicker = (CustomPicker) bindable;
            extendedPicker.extendedPicker.Title = (string) newvalue;
        }
        
        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Created in the constructor and used by the IsValid callback to switch states.
        /// </summary>
        private IAnimationStateMachine stateMachine;
        
        public CustomPicker()
        {
            // Must run before the state machine is set up because the state and animation
            // callbacks use entry and extendedPicker, which it creates.
            InitializeComponent();
            SetupStateMachine();
        }

        void ExtendedPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The command gets the selected item once per change, after CanExecute.
            // On no selection SelectedItem is null. The call still runs, so the command must
            // accept this value.
            ExecuteCommand(ItemSelectedCommand, extendedPicker.SelectedItem);
        }

        /// <summary>
        /// A null command or one whose CanExecute returns false is skipped silently, with no
        /// exception.
        /// </summary>
        private void ExecuteCommand(ICommand command, object parameter = null)
        {
            if (command == null) return;
            if (!command.CanExecute(parameter)) return;
            command.Execute(parameter);
        }
        
        private void SetupStateMachine()
        {
            // Both states are registered here, and the transitions between them are set up below.
            stateMachine = new AnimationStateMachine(this, null);
            stateMachine.AddState("Valid", OnValidState);
            stateMachine.AddState("Invalid", OnInvalidState);

            // Valid to Invalid runs the animation value from 0 to 1 with cubic-out easing and a
            // length of 300.
            stateMachine.SetAnimation(
                "Valid",
                "Invalid",
                new Animation(
                    OnAnimationCallback,
                    0,
                    1,
                    Easing.CubicOut),
                300);
            
            // The reverse transition runs the same callback from 1 back to 0, so the border colour
            // retraces the same blend.
            stateMachine.SetAnimation(
                "Invalid",
                "Valid",
                new Animation(
                    OnAnimationCallback,
                    1,
                    0,
                    Easing.CubicOut),
                300);
        }
        
        /// <summary>
        /// Passes the animation value as the blend amount between ValidBorderColor and
        /// InvalidBorderColor; for example, 0.5 sets the border midway along the linear RGB blend
        /// of the two.
        /// </summary>
        private void OnAnimationCallback(double value)
        {
            entry.BorderColor = ValidBorderColor.LinearRgbInterpolation(
                InvalidBorderColor,
                value
            );
        }
        
        /// <summary>
        /// Sets the final colours directly, so the state ends on exactly ValidBorderColor whatever
        /// the last animation frame was.
        /// </summary>
        private void OnValidState()
        {
            entry.BorderColor = ValidBorderColor;
            extendedPicker.TextColor = Color.FromHex("#4d4d4d");
        }

        /// <summary>
        /// Mirrors OnValidState with the invalid border colour and a different fixed text colour.
        /// </summary>
        private void OnInvalidState()
        {
            entry.BorderColor = InvalidBorderColor;
            extendedPicker.TextColor = Color.FromHex("#B0B0B0");
        }
    }
}
