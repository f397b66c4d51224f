/*
 * Wraps a root page in a navigation page, styling its bar with colors from application resources
 * and the app-wide flow direction.
 */
using Finetuner.Helpers;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Finetuner.Views.Base
{
    public partial class BaseNavigationPage : NavigationPage
    {
        public BaseNavigationPage(Page root) : base(root)
        {
            InitializeComponent();

            // Each key must map to a Color in application resources, or this throws.
            BarBackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["LightGrayColor"];
            BarTextColor = (Color)Xamarin.Forms.Application.Current.Resources["MediumGrayTextColor"];

            FlowDirection = AppFlowDirection.FlowDirection;
        }
    }
}
