using Finetuner.Resource;
using Xamarin.Forms;

namespace Finetuner.Controls
{
    /// <summary>
    /// Banner shown on pages while the app runs in demo mode.
    /// </summary>
    public class DemoControl : ContentView
    {
        public DemoControl()
        {
            InputTransparent = true;
            VerticalOptions = LayoutOptions.End;
            Content = new Label
            {
                Text = AppResource.DemoMode_DemoShort_txt,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#B70025"),
                Padding = new Thickness(4)
            };
        }
    }
}
