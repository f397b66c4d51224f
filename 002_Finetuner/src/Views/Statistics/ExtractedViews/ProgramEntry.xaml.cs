/*
 * Shows a program's title, a whole-number percentage label and an optional value bar. Each of the
 * three bindable properties has a static change handler that copies the new value into a named
 * XAML element. The bar follows UsePercentage only while IsValueIndicatorEnabled is true, and
 * drops to zero when it is turned off. The constructor must call InitializeComponent before it
 * touches PercentageText.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Statistics.ExtractedViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgramEntry : ContentView
    {
        /// <summary>
        /// Defaults to false. The handler runs only when the value actually changes, so setting
        /// false on a fresh view leaves the bar as the XAML left it.
        /// </summary>
        public static readonly BindableProperty IsValueIndicatorEnabledProperty =
            BindableProperty.Create("IsValueIndicatorEnabled",
                                    typeof(bool),
                                    typeof(ProgramEntry), false, propertyChanged: IsValueIndicatorEnabledBindablePropertyPropertyChanged);


        private static void IsValueIndicatorEnabledBindablePropertyPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ProgramEntry statisticsCard = (ProgramEntry)bindable;

            bool isEnabled = (bool)newvalue;
            // Scales the percentage to a fraction, so 42 becomes 0.42. The bar is set here when the
            // switch changes, and again on each UsePercentage change while the switch is on.
            statisticsCard.ValueIndicator.Value = isEnabled
                ? statisticsCard.UsePercentage * 0.01
                : 0.0;
        }

        public bool IsValueIndicatorEnabled
        {
            get { return (bool)GetValue(IsValueIndicatorEnabledProperty); }
            set { SetValue(IsValueIndicatorEnabledProperty, value); }
        }

        /// <summary>
        /// No default is given, so the string default is null, and Title.Text is written only when
        /// ProgramTitle is first assigned.
        /// </summary>
        public static readonly BindableProperty ProgramTitleProperty =
            BindableProperty.Create("ProgramTitle",
                                    typeof(string),
                                    typeof(ProgramEntry), propertyChanged: ProgramTitlePropertyChanged);
        public string ProgramTitle
        {
            get => (string)GetValue(ProgramTitleProperty);
            set => SetValue(ProgramTitleProperty, value);
        }

        private static void ProgramTitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ProgramEntry statisticsCard = (ProgramEntry)bindable;
            statisticsCard.Title.Text = (string)newValue;
        }

        /// <summary>
        /// Holds a percentage such as 42, not a fraction such as 0.42. The default of 0 raises no
        /// change callback.
        /// </summary>
        public static readonly BindableProperty UsePercentageProperty =
            BindableProperty.Create("UsePercentage",
                                    typeof(double),
                                    typeof(ProgramEntry), 0d, propertyChanged: UsePercentagePropertyChanged);

        public double UsePercentage
        {
            get => (double)GetValue(UsePercentageProperty);
            set => SetValue(UsePercentageProperty, value);
        }

        private static void UsePercentagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ProgramEntry statisticsCard = (ProgramEntry)bindable;
            double percentage = (double)newValue;
            // F0 rounds to a whole number, so 42.6 shows as "43%".
            statisticsCard.PercentageText.Text = $"{percentage:F0}%";
            // The bar is updated only while the switch is on, so values set while it is off reach
            // the bar only when the switch is turned on.
            if (statisticsCard.IsValueIndicatorEnabled)
                statisticsCard.ValueIndicator.Value = percentage * 0.01;
        }

        public ProgramEntry()
        {
            InitializeComponent();
            // The default UsePercentage of 0 never fires its handler, so this writes the initial
            // "0%" label.
            PercentageText.Text = $"{UsePercentage:F0}%";
        }
    }
}
