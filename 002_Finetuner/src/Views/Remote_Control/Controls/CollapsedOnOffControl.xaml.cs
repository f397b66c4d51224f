/*
 * Renders a two-button on/off row whose left and right halves are driven by bindable flags. Each
 * property's change callback routes to one of three refresh methods: selection and the on/off
 * texts go through UpdateSelection, the active flags through UpdateActivity, and the enabled flags
 * through UpdateEnabled, which collapses grid columns. Each refresh rewrites both sides at once,
 * so a change to one side also reapplies the other side's current state. The constructor runs all
 * three refreshes after InitializeComponent, because change callbacks fire only when a value
 * changes. Taps anywhere on the grid run the bound Command through a tap recognizer installed when
 * Command is set.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Remote_Control.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CollapsedOnOffControl : ContentView
    {
        /// <summary>
        /// Declared with a TwoWay default binding mode, as are all the properties here; its change
        /// callback is the only path by which the child buttons learn a new value after
        /// construction.
        /// </summary>
        public static readonly BindableProperty IsLeftSelectedProperty = BindableProperty.Create("IsLeftSelected", typeof(bool), typeof(CollapsedOnOffControl), null, BindingMode.TwoWay, null, OnIsLeftSelectedPropertyChanged);

        public bool IsLeftSelected
        {
            get => (bool)GetValue(IsLeftSelectedProperty);
            set => SetValue(IsLeftSelectedProperty, value);
        }

        /// <summary>
        /// Refreshes the texts of both buttons, not just the left one, because UpdateSelection
        /// recomputes both from the current values.
        /// </summary>
        private static void OnIsLeftSelectedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CollapsedOnOffControl)bindable;
            control.UpdateSelection();
        }

        /// <summary>
        /// Copied to ButtonLeft.IsActive by UpdateActivity; the control makes no other use of it.
        /// </summary>
        public static readonly BindableProperty IsLeftActiveProperty = BindableProperty.Create("IsLeftActive", typeof(bool), typeof(CollapsedOnOffControl), null, BindingMode.TwoWay, null, IsLeftActivePropertyChanged);

        public bool IsLeftActive
        {
            get => (bool)GetValue(IsLeftActiveProperty);
            set => SetValue(IsLeftActiveProperty, value);
        }

        private static void IsLeftActivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CollapsedOnOffControl)bindable;
            control.UpdateActivity();
        }

        /// <summary>
        /// Decides whether the left column takes space; false collapses the column to zero width
        /// instead of changing the button itself.
        /// </summary>
        public static readonly BindableProperty IsLeftEnabledProperty = BindableProperty.Create("IsLeftEnabled", typeof(bool), typeof(CollapsedOnOffControl), null, BindingMode.TwoWay, null, IsLeftEnabledPropertyChanged);

        public bool IsLeftEnabled
        {
            get => (bool)GetValue(IsLeftEnabledProperty);
            set => SetValue(IsLeftEnabledProperty, value);
        }

        private static void IsLeftEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CollapsedOnOffControl)bindable;
            control.UpdateEnabled();
        }

        public static readonly BindableProperty IsRightSelectedProperty = BindableProperty.Create("IsRightSelected", typeof(bool), typeof(CollapsedOnOffControl), null, BindingMode.TwoWay, null, OnIsRightSelectedPropertyChanged);

        public bool IsRightSelected
        {
            get => (bool)GetValue(IsRightSelectedProperty);
            set => SetValue(IsRightSelectedProperty, value);
        }

        private static void OnIsRightSelectedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CollapsedOnOffControl)bindable;
            control.UpdateSelection();
        }

        public static readonly BindableProperty IsRightActiveProperty = BindableProperty.Create("IsRightActive", typeof(bool), typeof(CollapsedOnOffControl), null, BindingMode.TwoWay, null, IsRightActivePropertyChanged);

        public bool IsRightActive
        {
            get => (bool)GetValue(IsRightActiveProperty);
            set => SetValue(IsRightActiveProperty, value);
        }

        private static void IsRightActivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CollapsedOnOffControl)bindable;
            control.UpdateActivity();
        }

        public static readonly BindableProperty IsRightEnabledProperty = BindableProperty.Create("IsRightEnabled", typeof(bool), typeof(CollapsedOnOffControl), null, BindingMode.TwoWay, null, IsRightEnabledPropertyChanged);

        public bool IsRightEnabled
        {
            get => (bool)GetValue(IsRightEnabledProperty);
            set => SetValue(IsRightEnabledProperty, value);
        }

        private static void IsRightEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CollapsedOnOffControl)bindable;
            control.UpdateEnabled();
        }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(CollapsedOnOffControl), null, BindingMode.TwoWay, null, OnCommandPropertyChanged);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Replaces any existing recognizers with a single tap recognizer on the whole grid, so
        /// only the newest command runs and a tap on either side triggers it; the command is given
        /// no parameter.
        /// </summary>
        private static void OnCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CollapsedOnOffControl)bindable;
            var command = (ICommand)newValue;

            // Clearing first keeps repeated Command assignments from stacking recognizers that
            // would each run on a single tap.
            control.grid.GestureRecognizers.Clear();
            control.grid.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = (ICommand)newValue
            });
        }

        /// <summary>
        /// Text shown by whichever button is selected; changing it refreshes the labels on both
        /// buttons.
        /// </summary>
        public static readonly BindableProperty OnTextProperty = BindableProperty.Create("OnText", typeof(string), typeof(CollapsedOnOffControl), null, BindingMode.TwoWay, null, OnTextPropertyChanged);

        public string OnText
        {
            get => (string)GetValue(OnTextProperty);
            set => SetValue(OnTextProperty, value);
        }

        private static void OnTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CollapsedOnOffControl)bindable;
            control.UpdateSelection();
        }

        public static readonly BindableProperty OffTextProperty = BindableProperty.Create("OffText", typeof(string), typeof(CollapsedOnOffControl), null, BindingMode.TwoWay, null, OffTextPropertyChanged);

        public string OffText
        {
            get => (string)GetValue(OffTextProperty);
            set => SetValue(OffTextProperty, value);
        }

        private static void OffTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CollapsedOnOffControl)bindable;
            control.UpdateSelection();
        }

        public CollapsedOnOffControl()
        {
            // Must run before any refresh, since it creates the named elements ButtonLeft,
            // ButtonRight, grid and the two columns that the refresh methods write to.
            InitializeComponent();

            // Pushes the starting property values to the children; the change callbacks do not run
            // for values that were never changed, so without these calls the children would not
            // reflect the initial state.
            UpdateActivity();
            UpdateSelection();
            UpdateEnabled();
        }

        private void UpdateActivity()
        {
            ButtonLeft.IsActive = IsLeftActive;
            ButtonRight.IsActive = IsRightActive;
        }

        /// <summary>
        /// For example, with IsLeftSelected true and IsRightSelected false, the left button shows
        /// OnText and the right shows OffText; the text value is assigned as it is, with no
        /// substitute when it is null.
        /// </summary>
        private void UpdateSelection()
        {
            ButtonLeft.Text = IsLeftSelected ? OnText : OffText;
            ButtonRight.Text = IsRightSelected ? OnText : OffText;
        }

        /// <summary>
        /// Star widths split the available width equally between the enabled columns, while a width
        /// of 0 collapses a disabled side.
        /// </summary>
        private void UpdateEnabled()
        {
            LeftColumn.Width = IsLeftEnabled ? GridLength.Star : new GridLength(0);
            RightColumn.Width = IsRightEnabled ? GridLength.Star : new GridLength(0);

            // A 10-unit gap is kept only when both columns show; for example, left enabled and
            // right disabled gives widths Star and 0 with spacing 0, so the left button fills the
            // grid with no trailing gap.
            grid.ColumnSpacing = IsLeftEnabled && IsRightEnabled ? 10 : 0;
        }
    }
}
