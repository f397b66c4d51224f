/*
 * A reusable pair of action buttons whose text, command, style, automation id and active flag are
 * each exposed as a bindable property on the control. Each property's change callback casts the
 * bindable back to the control and copies the new value onto the matching inner button, so values
 * flow one way from the page into PrimaryButton or SecondaryButton. The constructor builds the
 * visual tree first and then pushes the current values in, because change callbacks are not raised
 * for default values. IsPrimaryShownOnly switches the layout between one wide primary button and
 * two buttons side by side.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainActionButtonsControl : ContentView
    {
        #region Bindable Properties

        /// <summary>
        /// Every property here uses OneWay binding and a change callback that forwards the value to
        /// one inner button; the text defaults are empty strings, and the command and automation id
        /// defaults are null.
        /// </summary>
        public static readonly BindableProperty PrimaryButtonTextProperty = BindableProperty.Create("PrimaryButtonText", typeof(string), typeof(MainActionButtonsControl), "", BindingMode.OneWay, null, OnPrimaryButtonTextPropertyChanged);
        public static readonly BindableProperty SecondaryButtonTextProperty = BindableProperty.Create("SecondaryButtonText", typeof(string), typeof(MainActionButtonsControl), "", BindingMode.OneWay, null, OnSecondaryButtonTextPropertyChanged);
        public static readonly BindableProperty PrimaryButtonCommandProperty = BindableProperty.Create("PrimaryButtonCommand", typeof(ICommand), typeof(MainActionButtonsControl), null, BindingMode.OneWay, null, OnPrimaryButtonCommandChanged);
        public static readonly BindableProperty SecondaryButtonCommandProperty = BindableProperty.Create("SecondaryButtonCommand", typeof(ICommand), typeof(MainActionButtonsControl), null, BindingMode.OneWay, null, OnSecondaryButtonCommandChanged);
        /// <summary>
        /// The default style is read from Application.Current.Resources once, when the static
        /// fields initialize, so the application and this resource key must already exist before
        /// the control type is first used.
        /// </summary>
        public static readonly BindableProperty PrimaryActionButtonStyleProperty = BindableProperty.Create("PrimaryActionButtonStyle", typeof(Style), typeof(MainActionButtonsControl), Application.Current.Resources["PrimaryActionButtonStyle"], BindingMode.OneWay, null, OnPrimaryActionButtonStylePropertyChanged);
        public static readonly BindableProperty SecondaryActionButtonStyleProperty = BindableProperty.Create("SecondaryActionButtonStyle", typeof(Style), typeof(MainActionButtonsControl), Application.Current.Resources["SecondaryActionButtonStyle"], BindingMode.OneWay, null, OnSecondaryActionButtonStylePropertyChanged);
        public static readonly BindableProperty PrimaryAutomationIdProperty = BindableProperty.Create("PrimaryAutomationId", typeof(string), typeof(MainActionButtonsControl), null, BindingMode.OneWay, null, OnPrimaryAutomationIdPropertyChanged);
        public static readonly BindableProperty SecondaryAutomationIdProperty = BindableProperty.Create("SecondaryAutomationId", typeof(string), typeof(MainActionButtonsControl), null, BindingMode.OneWay, null, OnSecondaryAutomationIdPropertyChanged);
        /// <summary>
        /// Both buttons start active, since true is the default for each IsActive property.
        /// </summary>
        public static readonly BindableProperty PrimaryIsActiveProperty = BindableProperty.Create("PrimaryIsActive", typeof(bool), typeof(MainActionButtonsControl), true, BindingMode.OneWay, null, OnPrimaryIsActivePropertyChanged);
        public static readonly BindableProperty SecondaryIsActiveProperty = BindableProperty.Create("SecondaryIsActive", typeof(bool), typeof(MainActionButtonsControl), true, BindingMode.OneWay, null, OnSecondaryIsActivePropertyChanged);
        public static readonly BindableProperty IsPrimaryShownOnlyProperty = BindableProperty.Create("IsPrimaryShownOnly", typeof(bool), typeof(MainActionButtonsControl), null, BindingMode.OneWay, null, OnIsPrimaryShownOnlyPropertyChanged);

        private static void OnPrimaryButtonTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // Every callback below follows this pattern: cast to the control, then overwrite the
            // button's member with the new value, including a null or empty one; oldvalue is never
            // read.
            var view = (MainActionButtonsControl)bindable;
            view.PrimaryButton.Text = (string)newvalue;
        }

        public string PrimaryButtonText
        {
            get { return (string)GetValue(PrimaryButtonTextProperty); }
            set { SetValue(PrimaryButtonTextProperty, value); }
        }

        private static void OnSecondaryButtonTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (MainActionButtonsControl)bindable;
            view.SecondaryButton.Text = (string)newvalue;
        }

        public string SecondaryButtonText
        {
            get { return (string)GetValue(SecondaryButtonTextProperty); }
            set { SetValue(SecondaryButtonTextProperty, value); }
        }

        private static void OnPrimaryButtonCommandChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (MainActionButtonsControl)bindable;
            // A null command leaves the primary button with no ClickedCommand; the previous
            // command is replaced without any other handling.
            view.PrimaryButton.ClickedCommand = (ICommand)newvalue;
        }

        public ICommand PrimaryButtonCommand
        {
            get { return (ICommand)GetValue(PrimaryButtonCommandProperty); }
            set { SetValue(PrimaryButtonCommandProperty, value); }
        }

        private static void OnSecondaryButtonCommandChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (MainActionButtonsControl)bindable;
            view.SecondaryButton.ClickedCommand = (ICommand)newvalue;
        }

        public ICommand SecondaryButtonCommand
        {
            get { return (ICommand)GetValue(SecondaryButtonCommandProperty); }
            set { SetValue(SecondaryButtonCommandProperty, value); }
        }
        private static void OnPrimaryActionButtonStylePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (MainActionButtonsControl)bindable;
            // A style set through this property replaces the one the constructor took from
            // resources, and a null value clears the button's style.
            view.PrimaryButton.Style = (Style)newvalue;
        }

        public Style PrimaryActionButtonStyle
        {
            get { return (Style)GetValue(PrimaryActionButtonStyleProperty); }
            set { SetValue(PrimaryActionButtonStyleProperty, value); }
        }

        private static void OnSecondaryActionButtonStylePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (MainActionButtonsControl)bindable;
            view.SecondaryButton.Style = (Style)newvalue;
        }

        public Style SecondaryActionButtonStyle
        {
            get { return (Style)GetValue(SecondaryActionButtonStyleProperty); }
            set { SetValue(SecondaryActionButtonStyleProperty, value); }
        }
        
        private static void OnPrimaryAutomationIdPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (MainActionButtonsControl)bindable;
            view.PrimaryButton.AutomationId = (string)newvalue;
        }

        public string PrimaryAutomationId
        {
            get { return (string)GetValue(PrimaryAutomationIdProperty); }
            set { SetValue(PrimaryAutomationIdProperty, value); }
        }

        private static void OnSecondaryAutomationIdPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (MainActionButtonsControl)bindable;
            view.SecondaryButton.AutomationId = (string)newvalue;
        }

        public string SecondaryAutomationId
        {
            get { return (string)GetValue(SecondaryAutomationIdProperty); }
            set { SetValue(SecondaryAutomationIdProperty, value); }
        }

        private static void OnPrimaryIsActivePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (MainActionButtonsControl)bindable;
            view.PrimaryButton.IsActive = (bool)newvalue;
        }

        public bool PrimaryIsActive
        {
            get { return (bool)GetValue(PrimaryIsActiveProperty); }
            set { SetValue(PrimaryIsActiveProperty, value); }
        }

        private static void OnSecondaryIsActivePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (MainActionButtonsControl)bindable;
            view.SecondaryButton.IsActive = (bool)newvalue;
        }

        public bool SecondaryIsActive
        {
            get { return (bool)GetValue(SecondaryIsActiveProperty); }
            set { SetValue(SecondaryIsActiveProperty, value); }
        }

        private static void OnIsPrimaryShownOnlyPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (MainActionButtonsControl)bindable;
            // A null or non-bool value is handled like false and gives the two-button layout.
            if (newvalue is bool && (bool)newvalue)
            {
                // Example: with true, the primary button moves to column 0 and spans 2 columns, so
                // it fills the row while the secondary button is hidden.
                Grid.SetColumn(view.PrimaryButton, 0);
                Grid.SetColumnSpan(view.PrimaryButton, 2);
                view.SecondaryButton.IsVisible = false;
            }
            else
            {
                // Restores the two-button layout, with the primary button back in column 1 with
                // span 1 and the secondary button visible again, so setting false after true
                // undoes all three steps.
                Grid.SetColumn(view.PrimaryButton, 1);
                Grid.SetColumnSpan(view.PrimaryButton, 1);
                view.SecondaryButton.IsVisible = true;
            }
        }

        public bool IsPrimaryShownOnly
        {
            get { return (bool)GetValue(IsPrimaryShownOnlyProperty); }
            set { SetValue(IsPrimaryShownOnlyProperty, value); }
        }

        #endregion Bindable Properties

        public MainActionButtonsControl()
		{
			// InitializeComponent must run first because it creates PrimaryButton and
			// SecondaryButton, which every later line and every change callback writes to.
			InitializeComponent();
            // The styles come straight from the resources rather than from the style properties.
            // That matches their defaults, and a later change to either style property overrides
            // it through its callback.
            PrimaryButton.Style = (Style)Application.Current.Resources["PrimaryActionButtonStyle"];
            SecondaryButton.Style = (Style)Application.Current.Resources["SecondaryActionButtonStyle"];
            // Defaults do not raise change callbacks, so these reads copy the initial values onto
            // the buttons explicitly: true for IsActive, empty text, and a null command and id.
            PrimaryButton.IsActive = PrimaryIsActive;
            SecondaryButton.IsActive = SecondaryIsActive;
            PrimaryButton.Text = PrimaryButtonText;
            SecondaryButton.Text = SecondaryButtonText;
            PrimaryButton.ClickedCommand = PrimaryButtonCommand;
            SecondaryButton.ClickedCommand = SecondaryButtonCommand;
            PrimaryButton.AutomationId = PrimaryAutomationId;
            SecondaryButton.AutomationId = SecondaryAutomationId;
            PrimaryButton.IsActive = PrimaryIsActive;
            SecondaryButton.IsActive = SecondaryIsActive;
        }
    }
}
