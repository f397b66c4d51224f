/*
 * A content view whose bindable properties each forward their new value into child controls named
 * in its XAML, inside the property-changed callbacks. Setting LoggingData splits one processor
 * logging record into three UI models, one each for the average-usage, program-usage and
 * coil/streaming sub-views. The visibility, error text and scroll-view properties fan a single
 * value out to the matching cards, labels or collapsible sections. Every callback dereferences
 * XAML-named fields, so it depends on InitializeComponent having already built those controls.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Finetuner.Controls;
using Finetuner.ViewModels.Statistics.ExtractedViewsUIModels;

using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;

namespace Finetuner.Views.Statistics.ExtractedViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProcessorLoggingDataView : ContentView
	{
		#region LoggingData

		/// <summary>
		/// The default is one ProcessorLoggingData instance created when the property is
		/// registered. A BindableProperty's propertyChanged callback does not run for the default
		/// value, so the sub-views get no UI models until a different value is assigned.
		/// </summary>
		public static readonly BindableProperty LoggingDataProperty =
			BindableProperty.Create("LoggingData", typeof(ProcessorLoggingData), typeof(ProcessorLoggingDataView), new ProcessorLoggingData(), BindingMode.Default, propertyChanged: LoggingDataPropertyChanged);

		private static void LoggingDataPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			var instance = (ProcessorLoggingDataView)bindable;
			var newPropertyValue = (ProcessorLoggingData)newvalue;

			// A null value is ignored, so the sub-views keep their previous UI models and clearing
			// the property does not blank the display.
			if (newPropertyValue != null)
			{
				var averageUsageViewModel = new AverageUsageViewModel(
					newPropertyValue.AverageUsagePerDayInHours,
					newPropertyValue.SpeechInQuietAveragePerDayInHours,
					newPropertyValue.SpeechInNoiseAveragePerDayInHours);

				// The four program slots are passed as flat triples of active flag, name and usage
				// percentage, in slot order 1 to 4.
				var programEntriesViewModel = new ProgramsUsageViewModel(
					newPropertyValue.IsProgram1Active, newPropertyValue.Program1Name, newPropertyValue.Program1UsageInPercentage,
					newPropertyValue.IsProgram2Active, newPropertyValue.Program2Name, newPropertyValue.Program2UsageInPercentage,
					newPropertyValue.IsProgram3Active, newPropertyValue.Program3Name, newPropertyValue.Program3UsageInPercentage,
					newPropertyValue.IsProgram4Active, newPropertyValue.Program4Name, newPropertyValue.Program4UsageInPercentage);

				var coilAndStreamingInformationViewModel = new CoilAndStreamingInformationViewModel(
					newPropertyValue.DisconnectedFromImplant,
					newPropertyValue.CoilOffEventsAveragePerDay,
					newPropertyValue.TotalStreamingOverAudioLinkUsage,
					newPropertyValue.TotalStreamingOverCableUsage);

				// Fresh model objects are built on every change and replace each child's whole UI
				// model rather than updating it in place.
				instance.averageUsageView.UIModel = averageUsageViewModel;
				instance.programEntriesStackLayout.UIModel = programEntriesViewModel;
				instance.coilAndStreamingView.UIModel = coilAndStreamingInformationViewModel;
			}
		}

		public Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data.ProcessorLoggingData LoggingData
		{
			get { return (Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data.ProcessorLoggingData)GetValue(LoggingDataProperty); }
			set { SetValue(LoggingDataProperty, value); }
		}

		#endregion

		#region AreValueIndicatorsEnabled

		public static readonly BindableProperty AreValueIndicatorsEnabledProperty =
			BindableProperty.Create("AreValueIndicatorsEnabled", typeof(bool), typeof(ProcessorLoggingDataView), false, BindingMode.Default, propertyChanged: AreValueIndicatorsEnabledPropertyChanged);

		private static void AreValueIndicatorsEnabledPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			var instance = (ProcessorLoggingDataView)bindable;

			// Only the program-usage list receives this flag. The average-usage and coil/streaming
			// sub-views are not affected by it.
			instance.programEntriesStackLayout.AreValueIndicatorsEnabled = (bool)newvalue;
		}

		public bool AreValueIndicatorsEnabled
		{
			get { return (bool)GetValue(AreValueIndicatorsEnabledProperty); }
			set { SetValue(AreValueIndicatorsEnabledProperty, value); }
		}

		#endregion

		#region IsMainContentVisible

		public static readonly BindableProperty IsMainContentVisibleProperty =
			BindableProperty.Create("IsMainContentVisible", typeof(bool), typeof(ProcessorLoggingDataView), true, BindingMode.Default, propertyChanged: IsMainContentVisiblePropertyChanged);

		private static void IsMainContentVisiblePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			var instance = (ProcessorLoggingDataView)bindable;

			// The chained assignment gives all three content cards the same visibility. The error
			// card is controlled separately by IsErrorVisible.
			instance.averageUsageCard.IsVisible =
			instance.programUsageCard.IsVisible =
			instance.informationCard.IsVisible = (bool)newvalue;

			// Hiding leaves each section's expanded state untouched. Showing again forces all
			// three collapsible sections open, so any section the user collapsed reopens whenever
			// the content is re-shown.
			if ((bool)newvalue)
			{
				instance.averageUsageCardCollapsableContent.IsExpanded =
				instance.programUsageCardCollapsableContent.IsExpanded =
				instance.informationCardCollapsableContent.IsExpanded = true;
			}
		}

		public bool IsMainContentVisible
		{
			get { return (bool)GetValue(IsMainContentVisibleProperty); }
			set { SetValue(IsMainContentVisibleProperty, value); }
		}

		#endregion

		#region IsErrorVisible

		/// <summary>
		/// Because the callback does not fire for the default true, the error card keeps whatever
		/// visibility its XAML declares until this property first changes.
		/// </summary>
		public static readonly BindableProperty IsErrorVisibleProperty =
			BindableProperty.Create("IsErrorVisible", typeof(bool), typeof(ProcessorLoggingDataView), true, BindingMode.Default, propertyChanged: IsErrorVisiblePropertyChanged);

		private static void IsErrorVisiblePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			var instance = (ProcessorLoggingDataView)bindable;

			instance.errorCard.IsVisible = (bool)newvalue;
		}

		public bool IsErrorVisible
		{
			get { return (bool)GetValue(IsErrorVisibleProperty); }
			set { SetValue(IsErrorVisibleProperty, value); }
		}

		#endregion

		#region ExtendedScrollview

		public static readonly BindableProperty ExtendedScrollviewProperty =
			BindableProperty.Create("ExtendedScrollview", typeof(ExtendedScrollview), typeof(ProcessorLoggingDataView), null, BindingMode.OneWay, propertyChanged: ExtendedScrollviewPropertyChanged);

		private static void ExtendedScrollviewPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			var instance = (ProcessorLoggingDataView)bindable;

			// The same scroll view, null included, is handed to all three collapsible sections.
			instance.averageUsageCardCollapsableContent.ExtendedScrollview =
			instance.programUsageCardCollapsableContent.ExtendedScrollview =
			instance.informationCardCollapsableContent.ExtendedScrollview = (ExtendedScrollview)newvalue;
		}

		public ExtendedScrollview ExtendedScrollview
		{
			get { return (ExtendedScrollview)GetValue(ExtendedScrollviewProperty); }
			set { SetValue(ExtendedScrollviewProperty, value); }
		}

		#endregion

		#region ErrorTitle

		public static readonly BindableProperty ErrorTitleProperty =
			BindableProperty.Create("ErrorTitle", typeof(string), typeof(ProcessorLoggingDataView), null, BindingMode.OneWay, propertyChanged: ErrorTitlePropertyChanged);

		private static void ErrorTitlePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			var instance = (ProcessorLoggingDataView)bindable;

			// The text goes straight onto the label. A null value is passed through as is.
			instance.errorTitle.Text = (string)newvalue;
		}

		public string ErrorTitle
		{
			get { return (string)GetValue(ErrorTitleProperty); }
			set { SetValue(ErrorTitleProperty, value); }
		}

		#endregion

		#region ErrorMessage

		public static readonly BindableProperty ErrorMessageProperty =
			BindableProperty.Create("ErrorMessage", typeof(string), typeof(ProcessorLoggingDataView), null, BindingMode.OneWay, propertyChanged: ErrorMessagePropertyChanged);

		private static void ErrorMessagePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			var instance = (ProcessorLoggingDataView)bindable;

			// This mirrors ErrorTitle but writes to the message label.
			instance.errorMessage.Text = (string)newvalue;
		}

		public string ErrorMessage
		{
			get { return (string)GetValue(ErrorMessageProperty); }
			set { SetValue(ErrorMessageProperty, value); }
		}

		#endregion

		public ProcessorLoggingDataView()
		{
			// This must run before any property is assigned. Otherwise the callbacks would
			// dereference named children that do not exist yet, and setting a property from the
			// constructor before this line would fail.
			InitializeComponent();
		}
	}
}
