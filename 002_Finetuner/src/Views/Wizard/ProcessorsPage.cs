/*
 * Builds the data templates for a wizard page: one that produces a separator control, and one that
 * produces a centered message card whose title and description labels are bound to the item. Label
 * styles come from FindStyle, which checks the page's resources before the application's.
 */
using Finetuner.Controls.Cards;
using Xamarin.Forms;

namespace Finetuner.Views.Wizard
{
    public partial class ProcessorsPage : global::Finetuner.Views.Base.BaseContentPage
    {
        private DataTemplate CreateSeparatorTemplate()
        {
            // The factory runs each time the template is applied, so every item gets its own
            // SeparatorControl.
            return new DataTemplate(() => new SeparatorControl());
        }

        private DataTemplate CreateMessageTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Padding = new Thickness(18.0)
                };

                var titleLabel = new Label();
                // The path is resolved against each item's binding context, so items must expose
                // MessageTitle and MessageDescription.
                titleLabel.SetBinding(Label.TextProperty, "MessageTitle");
                titleLabel.Style = FindStyle("CardTitleStyle");
                titleLabel.FontAttributes = FontAttributes.Bold;
                titleLabel.HorizontalTextAlignment = TextAlignment.Center;
                layout.Children.Add(titleLabel);

                var descriptionLabel = new Label();
                descriptionLabel.SetBinding(Label.TextProperty, "MessageDescription");
                descriptionLabel.Style = FindStyle("CardSubtitleTextStyle");
                descriptionLabel.HorizontalTextAlignment = TextAlignment.Center;
                layout.Children.Add(descriptionLabel);

                return layout;
            });
        }

        private Style FindStyle(string key)
        {
            // Page-level resources take precedence. TryGetValue lets a missing key fall through to
            // the application lookup.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Style)value;
            }

            // If the key is missing here too, the indexer throws. A resource that is not a Style
            // makes the cast throw.
            return (Style)Application.Current.Resources[key];
        }
    }
}
