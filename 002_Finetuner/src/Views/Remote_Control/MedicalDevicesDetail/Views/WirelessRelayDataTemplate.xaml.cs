/*
 * Code-behind for a Xamarin.Forms data template whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Remote_Control.MedicalDevicesDetail.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WirelessRelayDataTemplate : DataTemplate
    {
        public WirelessRelayDataTemplate()
        {
            // Builds the template from the XAML; without this call the template has no content.
            InitializeComponent();
        }
    }
}
