/*
 * Fills a statistics card for coil-off events, time disconnected from the implant, and streaming
 * time over audio link and over cable. Values are not bound in XAML; each time UIModel is
 * assigned, its change callback copies numbers, visibility flags and localized label texts onto
 * named elements of the view. Each duration is shown in days or in hours, chosen by its whole-day
 * count.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Finetuner.ViewModels.Statistics.ExtractedViewsUIModels;
using Finetuner.Converters;
using System.Globalization;
using Finetuner.Resource;

namespace Finetuner.Views.Statistics.ExtractedViews
{
    #region View-XAML

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoilAndStreamingView
    {
        #region Init

        public CoilAndStreamingView()
        {
            // Builds the XAML tree whose named elements, such as coilOffGrid and the circular
            // indicators, the change callback writes into.
            InitializeComponent();
        }

        #endregion Init

        #region UIModel-Bindable-Property

        public CoilAndStreamingInformationViewModel UIModel
        {
            get { return (CoilAndStreamingInformationViewModel)GetValue(UIModelProperty); }
            set { SetValue(UIModelProperty, value); }
        }

        /// <summary>
        /// Defaults to null and flows one way; the propertyChanged callback is what populates the
        /// view.
        /// </summary>
        public static readonly BindableProperty UIModelProperty = BindableProperty.Create(nameof(UIModel), typeof(CoilAndStreamingInformationViewModel), typeof(CoilAndStreamingView), null, BindingMode.OneWay, propertyChanged: UIModelPropertyChanged);

        /// <summary>
        /// The callback is static, so it recovers the view instance by casting bindable.
        /// </summary>
        static void UIModelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (CoilAndStreamingView)bindable;
            CoilAndStreamingInformationViewModel viewModel = (CoilAndStreamingInformationViewModel)newValue;
            // The converters are called directly rather than through bindings, and their object
            // results are cast to bool.
            var doubleToVisibilityConverter = new DoubleToVisibilityConverter();
            var timeSpanToTimeVisibilityConverter = new TimeSpanToTimeVisibilityConverter();

            // Coil was Off Average
            view.coilOffGrid.IsVisible = (bool)doubleToVisibilityConverter.Convert(viewModel.CoilOffEventsAveragePerDay, null, null, CultureInfo.CurrentCulture);
            view.coilOffCircularIndicator.Value = viewModel.CoilOffEventsAveragePerDay;
            view.coilOffLabel.Text = AppResource.StatisticsPage_DisconnectedFromImplant_Number_txt;

            // diconnected Time
            view.disconnectedTimeGrid.IsVisible = (bool)timeSpanToTimeVisibilityConverter.Convert(viewModel.DisconnectedFromImplant, null, null, CultureInfo.CurrentCulture);
            // The separator follows the same converter result as its grid, and this value is read
            // again below for the audio link separator, so it must be set first.
            view.disconnectedTimeSeperatorLine.IsVisible = (bool)timeSpanToTimeVisibilityConverter.Convert(viewModel.DisconnectedFromImplant, null, null, CultureInfo.CurrentCulture);
            // Days > 1 means at least two whole days: 1 day 20 h gives Days 1 and shows TotalHours
            // 44, while 2 days 6 h shows TotalDays 2.25.
            view.disconnectedTimeLabel.Text = viewModel.DisconnectedFromImplant.Days > 1 ? AppResource.StatisticsPage_DisconnectedFromImplant_Days_txt : AppResource.StatisticsPage_DisconnectedFromImplant_Hours_txt;
            view.disconnectedTimeCircularIndicator.Value = viewModel.DisconnectedFromImplant.Days > 1 ? viewModel.DisconnectedFromImplant.TotalDays : viewModel.DisconnectedFromImplant.TotalHours;

            // AudioLink usage
            view.audioLinkUsageTimeSeperatorLine.IsVisible = view.coilOffGrid.IsVisible || view.disconnectedTimeSeperatorLine.IsVisible;
            view.audioLinkUsageLabel.Text = viewModel.TotalStreamingOverAudioLinkUsage.Days > 1 ? AppResource.StatisticsPage_StreamingAudioLink_Days_txt : AppResource.StatisticsPage_StreamingAudioLink_Hours_txt;
            // Same days-or-hours rule as the disconnected time.
            view.audioLinkUsageCircularIndicator.Value = viewModel.TotalStreamingOverAudioLinkUsage.Days > 1 ? viewModel.TotalStreamingOverAudioLinkUsage.TotalDays : viewModel.TotalStreamingOverAudioLinkUsage.TotalHours;
            
            // Cable usage
            view.cabelUsageLabel.Text = viewModel.TotalStreamingOverCableUsage.Days > 1 ? AppResource.StatisticsPage_StreamingCable_Days_txt : AppResource.StatisticsPage_StreamingCable_Hours_txt;
            // Cable usage also uses this rule and, like audio link usage, sets no visibility of
            // its own here.
            view.cabelUsageCircularIndicator.Value = viewModel.TotalStreamingOverCableUsage.Days > 1 ? viewModel.TotalStreamingOverCableUsage.TotalDays : viewModel.TotalStreamingOverCableUsage.TotalHours;
        }
        #endregion UIModel-Bindable-Property
    }
    #endregion View-XAML
}
