/*
 * Builds a master-detail page from two supplied content pages and applies the app-wide flow
 * direction.
 */
using Finetuner.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Base
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseMasterDetailPage : MasterDetailPage
    {
        public BaseMasterDetailPage(BaseContentPage masterPage, BaseContentPage detailPage)
        {
            Master = masterPage;
            Detail = detailPage;
            
            InitializeComponent();

            // Set after InitializeComponent so it overrides any flow direction the XAML assigns.
            FlowDirection = AppFlowDirection.FlowDirection;
        }
    }
}
