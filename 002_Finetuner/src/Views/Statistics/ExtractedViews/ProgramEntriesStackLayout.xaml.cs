/*
 * Shows up to four program usage rows by copying values from a ProgramsUsageViewModel into four
 * child entries whenever the UIModel property changes, and spreads one value-indicator flag to all
 * four when AreValueIndicatorsEnabled changes. Data flows one way, from a bindable property setter
 * through its static changed callback onto the named children, which InitializeComponent must have
 * created first.
 */
using Finetuner.ViewModels.Statistics.ExtractedViewsUIModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Statistics.ExtractedViews {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgramEntriesStackLayout : ContentView {
        #region INITIALIZERS

        /// <summary>
        /// OneWay keeps the model flowing from the binding source into this view only; the view
        /// never writes back.
        /// </summary>
        public static readonly BindableProperty UIModelProperty =
            BindableProperty.Create(nameof(UIModel), typeof(ProgramsUsageViewModel),
                typeof(ProgramEntriesStackLayout), null,
                BindingMode.OneWay, null, UIModelPropertyChanged);


        public static readonly BindableProperty AreValueIndicatorsEnabledProperty =
            BindableProperty.Create(nameof(AreValueIndicatorsEnabled), typeof(bool),
                typeof(ProgramEntriesStackLayout), false,
                BindingMode.Default, null, AreValueIndicatorsEnabledPropertyChanged);

        #endregion
        #region CLASS METHODS

        /// <summary>
        /// Runs only when a new value differs from the old, so changes made inside the same model
        /// instance are not copied again; the model must be reassigned to refresh the rows.
        /// </summary>
        private static void UIModelPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            var programEntriesStackLayout = (ProgramEntriesStackLayout)bindable;
            // The cast is unchecked; setting UIModel to null (its default) leaves the entries as
            // they are; the callback fires only when the value actually
            // changes, so the initial null never reaches it.
            var uiModel = (ProgramsUsageViewModel)newValue;
            if (uiModel == null) return;
            // Inactive rows are hidden but still receive their title and percentage, so they show
            // current data if they become visible.
            programEntriesStackLayout.ProgramEntry1.IsVisible = uiModel.IsProgram1Active;
            programEntriesStackLayout.ProgramEntry1.ProgramTitle = uiModel.Program1Name;
            programEntriesStackLayout.ProgramEntry1.UsePercentage = uiModel.Program1UsageInPercentage;
            programEntriesStackLayout.ProgramEntry2.IsVisible = uiModel.IsProgram2Active;
            programEntriesStackLayout.ProgramEntry2.ProgramTitle = uiModel.Program2Name;
            programEntriesStackLayout.ProgramEntry2.UsePercentage = uiModel.Program2UsageInPercentage;
            programEntriesStackLayout.ProgramEntry3.IsVisible = uiModel.IsProgram3Active;
            programEntriesStackLayout.ProgramEntry3.ProgramTitle = uiModel.Program3Name;
            programEntriesStackLayout.ProgramEntry3.UsePercentage = uiModel.Program3UsageInPercentage;
            programEntriesStackLayout.ProgramEntry4.IsVisible = uiModel.IsProgram4Active;
            programEntriesStackLayout.ProgramEntry4.ProgramTitle = uiModel.Program4Name;
            programEntriesStackLayout.ProgramEntry4.UsePercentage = uiModel.Program4UsageInPercentage;
        }
        #endregion
        /// <summary>
        /// Because the default is false, first setting false does not run this callback, and the
        /// entries keep their own starting indicator state.
        /// </summary>
        private static void AreValueIndicatorsEnabledPropertyChanged(BindableObject bindable, object oldvalue,
            object newvalue) {
            var programEntriesStackLayout = (ProgramEntriesStackLayout)bindable;
            programEntriesStackLayout.ProgramEntry1.IsValueIndicatorEnabled = (bool)newvalue;
            programEntriesStackLayout.ProgramEntry2.IsValueIndicatorEnabled = (bool)newvalue;
            programEntriesStackLayout.ProgramEntry3.IsValueIndicatorEnabled = (bool)newvalue;
            programEntriesStackLayout.ProgramEntry4.IsValueIndicatorEnabled = (bool)newvalue;
        }

        public bool AreValueIndicatorsEnabled {
            get { return (bool)GetValue(AreValueIndicatorsEnabledProperty); }
            set { SetValue(AreValueIndicatorsEnabledProperty, value); }
        }

        public ProgramsUsageViewModel UIModel {
            get { return (ProgramsUsageViewModel)GetValue(UIModelProperty); }
            set { SetValue(UIModelProperty, value); }
        }

        /// <summary>
        /// Creates ProgramEntry1 to ProgramEntry4, which both callbacks write to without null
        /// checks.
        /// </summary>
        public ProgramEntriesStackLayout() {
            InitializeComponent();
        }
    }
}
