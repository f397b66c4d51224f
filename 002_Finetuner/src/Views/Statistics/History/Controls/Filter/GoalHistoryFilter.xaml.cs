/*
 * Shows a collapsible goal-history filter panel with two dropdowns, one for a time range and one
 * for an achievement result. On search, the selections become a Filter object. That object is
 * stored in the bindable Filter property and passed to the bound FilterChangedCommand. Collapsing
 * the card closes both dropdowns. If no search has run yet, collapsing also clears the filter and
 * both selections.
 */
using System;
using Finetuner.Views.Statistics.History;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Statistics.History.Controls.Filter
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GoalHistoryFilter : ContentView
    {
        public static readonly BindableProperty FilterChangedCommandProperty = BindableProperty.Create(
	        nameof(FilterChangedCommand),
	        typeof(System.Windows.Input.ICommand),
	        typeof(GoalHistoryFilter),
	        default(System.Windows.Input.ICommand),
	        BindingMode.OneWay);

        public static readonly BindableProperty FilterProperty = BindableProperty.Create(
	        nameof(Filter),
	        typeof(Finetuner.Views.Statistics.History.Controls.Filter.Filter),
	        typeof(GoalHistoryFilter),
	        default(Finetuner.Views.Statistics.History.Controls.Filter.Filter),
	        BindingMode.OneWay);

        /// <summary>
        /// Static, so every instance of the control shares these option objects, with When.None
        /// listed first.
        /// </summary>
        private static readonly System.Collections.Generic.IList<WhenModel> whenModels = new System.Collections.Generic.List<WhenModel>()
	    {
		    new WhenModel(When.None),
			new WhenModel(When.LastYear),
			new WhenModel(When.LastThreeYears),
			new WhenModel(When.LastFiveYears),
			new WhenModel(When.LastSevenYears)
		};
	    
		private static readonly System.Collections.Generic.IList<ResultModel> resultModels = new System.Collections.Generic.List<ResultModel>()
	    {
			new ResultModel(Result.None),
			new ResultModel(Result.Achieved),
			new ResultModel(Result.NotAchieved)
		};

		public System.Windows.Input.ICommand FilterChangedCommand
	    {
		    get => (System.Windows.Input.ICommand)GetValue(FilterChangedCommandProperty);
		    set => SetValue(FilterChangedCommandProperty, value);
	    }

	    public Finetuner.Views.Statistics.History.Controls.Filter.Filter Filter
	    {
		    get => (Finetuner.Views.Statistics.History.Controls.Filter.Filter)GetValue(FilterProperty);
		    private set => SetValue(FilterProperty, value);
	    }

        private bool searchPerformed = false;

        public GoalHistoryFilter()
        {
	        this.InitializeComponent();

	        whenSelectionDropdown.Items = whenModels;
	        // Expanding either dropdown closes the other, so only one list is open at a time.
	        whenSelectionDropdown.Expanded += (s, o) => resultSelectionDropdown.IsExpanded = false;
	        resultSelectionDropdown.Items = resultModels;
	        resultSelectionDropdown.Expanded += (s, o) => whenSelectionDropdown.IsExpanded = false;
	        searchButton.Clicked += this.OnSearchButtonClicked;
		    collapsableCard.Collapsed += this.OnCollapse;
	    }

	    private void OnSearchButtonClicked(object sender, EventArgs e)
	    {
		    var selectedWhen = (WhenModel)whenSelectionDropdown.SelectedItem;
		    var selectedResult = (ResultModel)resultSelectionDropdown.SelectedItem;

		    // An empty dropdown makes the null-conditional chain pass null for its arguments, so
		    // the Filter may hold null start, end or achieved values.
		    this.Filter = new Finetuner.Views.Statistics.History.Controls.Filter.Filter(selectedWhen?.When.ToStartDate(), selectedWhen?.When.ToEndDate(), selectedResult?.Result.ToIsAchieved());
		    
			this.ExecuteCommand(this.FilterChangedCommand, this.Filter);
		    
		    // Set before Collapse so that OnCollapse, if this collapse raises it, does not clear
		    // the filter just built.
		    searchPerformed = true;
		    collapsableCard.Collapse();
	    }
        /// <summary>
        /// Does nothing when no command is bound or CanExecute rejects the parameter.
        /// </summary>
        private void ExecuteCommand(System.Windows.Input.ICommand command, object parameter)
        {
	        if (command == null) return;
	        if (!command.CanExecute(parameter)) return;

	        command.Execute(parameter);
        }
        private void OnCollapse(object sender, EventArgs e)
        {
	        whenSelectionDropdown.IsExpanded = false;
	        resultSelectionDropdown.IsExpanded = false;
	        
	        // Nothing here resets the flag, so once a search has run, later collapses only close
	        // the dropdowns.
	        if (searchPerformed)
		        return;

	        // Filter has a private setter, so only this control writes it, and binding targets
	        // receive the null.
	        this.Filter = null;

	        whenSelectionDropdown.SelectedItem = null;
	        resultSelectionDropdown.SelectedItem = null;
        }
    }
}
