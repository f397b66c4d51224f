/*
 * Builds a header bar for a remote-control card from XAML, showing a title and an optional link
 * icon that toggles a combined mode. Each bindable property with a change handler copies its new
 * value straight onto a named child: the title label, two holder visibilities, and the icon's
 * opacity, image source and automation id. The toggle command has no handler and is only read when
 * the icon is tapped. The constructor sets the children to match the property defaults, because
 * change handlers run only when a value actually changes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;

namespace Finetuner.Views.Remote_Control.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CardHeader : Grid
	{
        /// <summary>
        /// Link icon opacity: dimmed to 30% while combined mode is disabled, fully opaque when
        /// enabled.
        /// </summary>
        private const double disabledOpacity = 0.3;
        private const double enabledOpacity = 1.0;
        /// <summary>
        /// Image source names for the link icon. IsCombinedModeSet picks between them, independent
        /// of whether the mode is enabled.
        /// </summary>
        private const string linkedImage = "link";
        private const string unlinkedImage = "unlink";

        /// <summary>
        /// The default is null, so the label keeps its XAML text until a different value is
        /// assigned and this handler first runs.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(
                nameof(Title),
                typeof(string),
                typeof(CardHeader),
                null,
                BindingMode.OneWay,
                null,
                TitlePropertyChanged);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        static void TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (CardHeader)bindable;
            // The new value goes to the label as is, so a null title is passed through without
            // substitution.
            view.title.Text = (string)newValue;
        }

        /// <summary>
        /// Shows or hides the outer combined-mode holder. It is separate from
        /// IsCombinedModeAvailable, which drives a different holder.
        /// </summary>
        public static readonly BindableProperty IsCombinedModeVisibleProperty =
            BindableProperty.Create(
                nameof(IsCombinedModeVisible),
                typeof(bool),
                typeof(CardHeader),
                false,
                BindingMode.OneWay,
                null,
                OnIsCombinedModeVisiblePropertyChanged    //handler needed to communicate with form.
                );

        static void OnIsCombinedModeVisiblePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (CardHeader)bindable;
            view.combinedModeVisibleHolder.IsVisible = (bool)newvalue;
        }

        public bool IsCombinedModeVisible
        {
            get { return (bool)GetValue(IsCombinedModeVisibleProperty); }
            set { SetValue(IsCombinedModeVisibleProperty, value); }
        }

        /// <summary>
        /// Drives a second holder's visibility, independently of IsCombinedModeVisible.
        /// </summary>
        public static readonly BindableProperty IsCombinedModeAvailableProperty =
            BindableProperty.Create(
                nameof(IsCombinedModeAvailable),
                typeof(bool),
                typeof(CardHeader),
                false,
                BindingMode.OneWay,
                null,
                OnIsCombinedModeAvailablePropertyChanged    //handler needed to communicate with form.
                );

        static void OnIsCombinedModeAvailablePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (CardHeader)bindable;
            view.combinedModeAvailableHolder.IsVisible = (bool)newvalue;
        }

        public bool IsCombinedModeAvailable
        {
            get { return (bool)GetValue(IsCombinedModeAvailableProperty); }
            set { SetValue(IsCombinedModeAvailableProperty, value); }
        }

        public static readonly BindableProperty IsCombinedModeEnabledProperty =
            BindableProperty.Create(
                nameof(IsCombinedModeEnabled),
                typeof(bool),
                typeof(CardHeader),
                false,
                BindingMode.OneWay,
                null,
                OnIsCombinedModeEnabledPropertyChanged    //handler needed to communicate with form.
                );

        static void OnIsCombinedModeEnabledPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (CardHeader)bindable;
            var enabled = (bool)newvalue;
            // For example, setting IsCombinedModeEnabled to true gives opacity 1.0, and false
            // gives 0.3. Only the appearance changes here; the tap handler re-checks the flag
            // itself.
            view.combinedModeImage.Opacity = enabled ? enabledOpacity : disabledOpacity;
        }

        public bool IsCombinedModeEnabled
        {
            get { return (bool)GetValue(IsCombinedModeEnabledProperty); }
            set { SetValue(IsCombinedModeEnabledProperty, value); }
        }

        public static readonly BindableProperty IsCombinedModeSetProperty =
           BindableProperty.Create(
               nameof(IsCombinedModeSet),
               typeof(bool),
               typeof(CardHeader),
               false,
               BindingMode.OneWay,
               null,
               OnIsCombinedModeSetPropertyChanged    //handler needed to communicate with form.
               );

        static void OnIsCombinedModeSetPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (CardHeader)bindable;
            var set = (bool)newvalue;
            // True shows "link" and false shows "unlink". Source and opacity are set by separate
            // properties, so the icon can appear linked yet dimmed.
            view.combinedModeImage.Source = set ? linkedImage : unlinkedImage;
        }

        public bool IsCombinedModeSet
        {
            get { return (bool)GetValue(IsCombinedModeSetProperty); }
            set { SetValue(IsCombinedModeSetProperty, value); }
        }

        /// <summary>
        /// No change handler: the command is fetched fresh on each tap, so a replaced command takes
        /// effect on the next tap.
        /// </summary>
        public static readonly BindableProperty CombinedModeToggleCommandProperty =
            BindableProperty.Create(
                nameof(CombinedModeToggleCommand),
                typeof(ICommand),
                typeof(CardHeader),
                null,
                BindingMode.TwoWay,
                null,
                null
                );

        public ICommand CombinedModeToggleCommand
        {
            get { return (ICommand)GetValue(CombinedModeToggleCommandProperty); }
            set { SetValue(CombinedModeToggleCommandProperty, value); }
        }

        public static readonly BindableProperty LinkAutomationIdProperty =
            BindableProperty.Create(
                nameof(LinkAutomationId),
                typeof(string),
                typeof(CardHeader),
                null,
                BindingMode.TwoWay,
                null,
                OnLinkAutomationIdPropertyChanged    //handler needed to communicate with form.
                );

        static void OnLinkAutomationIdPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (CardHeader)bindable;
            // Copies the id onto the icon itself rather than onto this header, so UI tests can
            // locate the tappable link image.
            view.combinedModeImage.AutomationId = (string)newvalue;
        }

        public string LinkAutomationId
        {
            get { return (string)GetValue(LinkAutomationIdProperty); }
            set { SetValue(LinkAutomationIdProperty, value); }
        }

        public CardHeader()
        {
            // Must run first, because it creates the named children that the following lines and
            // every change handler write to.
            InitializeComponent();

            // Mirrors the false defaults of the bindable properties. Without this, a property left
            // at its default would never fire its handler, and the children would keep their XAML
            // state.
            combinedModeVisibleHolder.IsVisible = false;
            combinedModeAvailableHolder.IsVisible = false;
            combinedModeImage.Source = unlinkedImage;
            combinedModeImage.Opacity = disabledOpacity;
        }

        private void OnCombinedModeIconTapped(object sender, EventArgs e)
        {
            // The command runs only if it exists, reports CanExecute(null) as true, and
            // IsCombinedModeEnabled is set. A dimmed icon therefore ignores taps even when the
            // command could execute.
            ICommand cmd = CombinedModeToggleCommand;
            if (cmd != null && cmd.CanExecute(null) && IsCombinedModeEnabled)
                cmd.Execute(null);
        }

        private void BackgroundTapped(object sender, EventArgs e)
        {
        }
    }
}
