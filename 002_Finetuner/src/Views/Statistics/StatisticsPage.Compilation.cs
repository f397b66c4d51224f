using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Finetuner.Resource;
using Finetuner.Helpers;
using Finetuner.ViewModels.Statistics;

namespace Finetuner.Views.Statistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatisticsPage
    {
        #region backing fields/variables
        #endregion

        #region public properties
        #endregion

        #region constructor
        #endregion

        #region private methods

        #endregion

        #region public methods
        #endregion
    }
}
