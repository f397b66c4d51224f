/*
 * Shows a model's three average hours-per-day figures (overall use, speech in quiet, speech in
 * noise) in three circular indicators from the XAML. Setting UIModel, in code or by binding,
 * triggers a callback that copies the figures into the indicators.
 */
using Finetuner.Resource;
using Finetuner.ViewModels.Statistics.ExtractedViewsUIModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Statistics.ExtractedViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AverageUsageView : ContentView
    {
        /// <summary>
        /// One-way default mode: values flow from the binding source into this view.
        /// </summary>
        public static readonly BindableProperty UIModelProperty =
            BindableProperty.Create(nameof(UIModel), typeof(AverageUsageViewModel), typeof(AverageUsageView),
                propertyChanged: UIModelPropertyChanged, defaultBindingMode: BindingMode.OneWay);

        public AverageUsageViewModel UIModel
        {
            get => (AverageUsageViewModel)GetValue(UIModelProperty);
            set => SetValue(UIModelProperty, value);
        }

        /// <summary>
        /// Runs when UIModel gets a new value, so edits inside the same model object are not shown
        /// until it is replaced.
        /// </summary>
        private static void UIModelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sender = (AverageUsageView)bindable;
            var uiModel = (AverageUsageViewModel)newValue;

            sender.averageUsagePerDayCircularIndicator.Value = uiModel.AverageUsagePerDayInHours;
            sender.speechInQuietCircularIndicator.Value = uiModel.SpeechInQuietAveragePerDayInHours;
            sender.speechInNoiseCircularIndicator.Value = uiModel.SpeechInNoiseAveragePerDayInHours;
        }

        public AverageUsageView()
        {
            // Builds the XAML tree, creating the indicator fields that the change callback writes
            // to.
            InitializeComponent();
        }
    }
}
