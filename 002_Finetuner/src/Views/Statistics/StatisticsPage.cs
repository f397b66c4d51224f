/*
 * Builds the card template for data-logging messages: each item shows a padded stack with a bold
 * centered title bound to MessageTitle above a centered description bound to MessageDescription.
 * FindStyle looks up the label styles in the page's own resources first and falls back to the
 * application's resources.
 */
namespace Finetuner.Views.Statistics
{
    using Finetuner.Views.Base;
    using Xamarin.Forms;

    public partial class StatisticsPage : BaseContentPage
    {
        private DataTemplate CreateDataLoggingCardTemplate()
        {
            // The factory runs for each templated item, so every card gets its own label
            // instances.
            return new DataTemplate(() =>
            {
                var titleLabel = new Label
                {
                    Style = FindStyle("CardTitleStyle"),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                titleLabel.SetBinding(Label.TextProperty, "MessageTitle");

                var descriptionLabel = new Label
                {
                    Style = FindStyle("CardSubtitleTextStyle"),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                descriptionLabel.SetBinding(Label.TextProperty, "MessageDescription");

                return new StackLayout
                {
                    Padding = new Thickness(18),
                    Children = { titleLabel, descriptionLabel }
                };
            });
        }

        private Style FindStyle(string key)
        {
            // A page-level entry with the same key takes precedence over the application-wide one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Style)value;
            }

            // The cast throws if the stored value is not a Style.
            return (Style)Application.Current.Resources[key];
        }
    }
}
