/*
 * Code-behind for a Xamarin.Forms content view whose content comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SeparatorControl : ContentView
    {
        public SeparatorControl()
        {
            // Loads the XAML-defined content; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
