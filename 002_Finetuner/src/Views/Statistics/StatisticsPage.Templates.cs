namespace Finetuner.Views.Statistics
{
    public partial class StatisticsPage
    {
        /// <summary>
        /// Gives the troubleshoot message list and the active goals their templates built in code.
        /// </summary>
        private void SetItemTemplates()
        {
            troubleshootMessagesList.ItemTemplate = CreateDataLoggingCardTemplate();
            activeGoalsView.ItemTemplate = new Xamarin.Forms.DataTemplate(new GoalCardTemplate { parentValues = new object[] { this }, root = this }.LoadDataTemplate);
        }

        /// <summary>
        /// The parents the template searches for names and resources, nearest first.
        /// </summary>
        private sealed partial class GoalCardTemplate
        {
            internal object[] parentValues;
            internal StatisticsPage root;
        }
    }
}
