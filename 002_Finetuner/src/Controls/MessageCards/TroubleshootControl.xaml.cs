/*
 * A Xamarin.Forms view that shows a title and a subtitle, each exposed as a bindable property.
 * When either property changes, a static callback casts the bindable object back to this view and
 * writes the new string into the matching label from the XAML. The labels are only updated by
 * these callbacks, not read back.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;


namespace Finetuner.Controls.MessageCards
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TroubleshootControl : ContentView
    {

        public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(
            "Title",
            typeof(string),
            typeof(TroubleshootControl),
            default(string),
            BindingMode.OneWay,
            null, OnTitlePropertyChanged);

        /// <summary>
        /// Runs on every Title change, including one made by a binding. A null value reaches the
        /// label as null text.
        /// </summary>
        static void OnTitlePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (TroubleshootControl)bindable;
            control.titleLabel.Text = (string)newvalue;
        }

        public string Title
        {
            // Returns the stored property value, not the label's current text.
            get => (string)GetValue(TitleProperty);

            set => SetValue(TitleProperty, value);
        }

        public static readonly BindableProperty SubtitleProperty =
        BindableProperty.Create(
            "Subtitle",
            typeof(string),
            typeof(TroubleshootControl),
            default(string),
            BindingMode.OneWay,
            null, OnSubtitlePropertyChanged);

        static void OnSubtitlePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (TroubleshootControl)bindable;
            control.subtitleLabel.Text = (string)newvalue;
        }

        public string Subtitle
        {
            get => (string)GetValue(SubtitleProperty);

            set => SetValue(SubtitleProperty, value);
        }

        public TroubleshootControl()
        {
            // Builds titleLabel and subtitleLabel, which both change callbacks write to.
            InitializeComponent();
        }
    }
}
