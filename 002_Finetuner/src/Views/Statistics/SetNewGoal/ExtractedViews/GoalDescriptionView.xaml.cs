/*
 * Shows a one-line goal sentence built from localized resource formats, chosen by the logging
 * type, owner name and target value. Only a change of GoalTargetValue rebuilds the label text, and
 * it reads the other two properties as they stand at that moment. So the owner name and logging
 * type need to be set before the target value. Otherwise a later change to either of them alone
 * leaves the label showing the old sentence.
 */
using Finetuner.Models.Goal;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Statistics.SetNewGoal.ExtractedViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GoalDescriptionView : ContentView
    {
        public static readonly BindableProperty GoalOwnerNameProperty =
            BindableProperty.Create(propertyName: "GoalOwnerName",
                returnType: typeof(string),
                declaringType: typeof(GoalDescriptionView),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay);
        public string GoalOwnerName
        {
            get { return (string)GetValue(GoalOwnerNameProperty); }
            set { SetValue(GoalOwnerNameProperty, (string)value); }
        }

        /// <summary>
        /// Changing this property does not refresh the label by itself; the new type is used at the
        /// next target value change.
        /// </summary>
        public static readonly BindableProperty DataLoggingTypeProperty =
            BindableProperty.Create(propertyName: "DataLoggingType",
                returnType: typeof(DataLoggingType),
                declaringType: typeof(GoalDescriptionView),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay);
        public DataLoggingType DataLoggingType
        {
            get { return (DataLoggingType)GetValue(DataLoggingTypeProperty); }
            set { SetValue(DataLoggingTypeProperty, (DataLoggingType)value); }
        }

        public static readonly BindableProperty GoalTargetValueProperty =
            BindableProperty.Create(propertyName: "GoalTargetValue",
                returnType: typeof(double),
                declaringType: typeof(GoalDescriptionView),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnGoalTargetValuePropertyChanged);

        /// <summary>
        /// Bindable property callbacks fire only when the stored value actually changes, so setting
        /// the same target again leaves the label as it is. The label field is the named element
        /// created by InitializeComponent.
        /// </summary>
        private static void OnGoalTargetValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            GoalDescriptionView control = (GoalDescriptionView)bindable;
            double value = (double)newValue;
            control.label.Text = control.GetGoalDescription(control.DataLoggingType, control.GoalOwnerName, value);
        }
        public double GoalTargetValue
        {
            get { return (double)GetValue(GoalTargetValueProperty); }
            set { SetValue(GoalTargetValueProperty, (double)value); }
        }

        public GoalDescriptionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Picks a singular or plural resource format for each logging type. The singular format
        /// gets only the user name, while the plural format gets the name and then the target value
        /// as a second argument.
        /// </summary>
        private string GetGoalDescription(DataLoggingType dataLoggingType, string userName, double targetGoalvalue)
        {
            switch (dataLoggingType)
            {
                case DataLoggingType.AverageUsagePerDayInHours:
                    // Exact equality: 1.0 takes the singular format, while 0.5 or 1.5 take the
                    // plural one.
                    return targetGoalvalue == 1d
                        ? string.Format(Resource.AppResource.StatisticsPage_Goal_Set_ProcessorUsageDetail_Hour_txt, userName)
                        : string.Format(Resource.AppResource.StatisticsPage_Goal_Set_ProcessorUsageDetail_Hours_txt, userName, targetGoalvalue);
                case DataLoggingType.SpeechInNoiseAveragePerDayInHours:
                    return targetGoalvalue == 1d
                        ? string.Format(Resource.AppResource.StatisticsPage_Goal_Set_SpeechInNoiseDetail_Hour_txt, userName)
                        : string.Format(Resource.AppResource.StatisticsPage_Goal_Set_SpeechInNoiseDetail_Hours_txt, userName, targetGoalvalue);
                case DataLoggingType.SpeechInQuietAveragePerDayInHours:
                    return targetGoalvalue == 1d
                        ? string.Format(Resource.AppResource.StatisticsPage_Goal_Set_SpeechInQuietDetail_Hour_txt, userName)
                        : string.Format(Resource.AppResource.StatisticsPage_Goal_Set_SpeechInQuietDetail_Hours_txt, userName, targetGoalvalue);
                // Any other logging type yields an empty string, which blanks the label.
                default:
                    return string.Empty;
            }
        }
    }
}
