/*
 * Code-behind for the template chosen for Opus3 view models; the constructor loads its compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Remote_Control.MedicalDevicesDetail.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Opus3DataTemplate : DataTemplate
    {
        public Opus3DataTemplate()
        {
            InitializeComponent();
        }
    }
}
