/*
 * Code-behind for a Xamarin.Forms page built on BaseContentPage, whose XAML is compiled at build
 * time.
 */
using Finetuner.DataModel;
using Finetuner.Helpers;
using Finetuner.Resource;
using Finetuner.ViewModels.User;
using Finetuner.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.User
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GuardiansPage : BaseContentPage
    {
        public GuardiansPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
