using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserPage
    {
    }
}
