namespace Finetuner.Views.Statistics
{
    public partial class StatisticsPage
    {
        /// <summary>
        /// The parents the template searches for names and resources, nearest first.
        /// </summary>
        private sealed partial class cc
        {
            internal object[] parentValues;
            internal StatisticsPage root;
        }
    }
}
