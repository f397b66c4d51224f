/*
 * A label that takes the shared description header style and aligns to the top.
 */
using Xamarin.Forms;

namespace Finetuner.Controls.Texts
{
    public class InfoText : Label
    {
        public InfoText()
        {
            Style = (Style)Application.Current.Resources["DescriptionHeaderTextStyle"];
            VerticalOptions = LayoutOptions.Start;
        }
    }
}
