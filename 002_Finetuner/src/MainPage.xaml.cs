/*
 * Code-behind for the root page that loads its XAML layout.
 */
using Xamarin.Forms;

namespace Finetuner
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
