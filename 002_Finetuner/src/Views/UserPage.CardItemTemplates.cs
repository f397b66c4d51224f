/*
 * Builds the data templates for the user page's card rows and separator rows. Each card stacks a
 * bold title and a subtitle bound to the item's Title and Subtitle, followed by three zero-size
 * markers that take further automation ids from the same item. Styles are looked up by key in the
 * page's resources first, then in the application's, and are null if neither has the key.
 */
using Finetuner.Controls.Cards;
using Finetuner.Views.Base;
using Xamarin.Forms;

namespace Finetuner.Views {
    public partial class UserPage : BaseContentPage {
        private DataTemplate CreateCardItemTemplate() {
            // The factory runs for each item the list realizes, so every row gets its own
            // controls, and its bindings resolve against that row's binding context.
            return new DataTemplate(() => {
                var layout = new StackLayout {
                    Spacing = 0d,
                    Padding = new Thickness(20d, 15d, 20d, 15d)
                };
                layout.SetBinding(Element.AutomationIdProperty, "AutomationId");

                var titleLabel = new Label {
                    Style = FindStyle("CardTitleStyle"),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontAttributes = FontAttributes.Bold
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                layout.Children.Add(titleLabel);

                var subtitleLabel = new Label {
                    Style = FindStyle("CardSubtitleTextStyle"),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                subtitleLabel.SetBinding(Label.TextProperty, "Subtitle");
                layout.Children.Add(subtitleLabel);

                // The markers have zero height and width, and the stack spacing is zero, so they
                // add no visible size or gaps while still exposing extra automation ids.
                layout.Children.Add(CreateAutomationMarker("AutomationId2"));
                layout.Children.Add(CreateAutomationMarker("AutomationId3"));
                layout.Children.Add(CreateAutomationMarker("AutomationId4"));

                return layout;
            });
        }

        private DataTemplate CreateSeparatorItemTemplate() {
            return new DataTemplate(() => new SeparatorControl());
        }

        private static BoxView CreateAutomationMarker(string automationIdPath) {
            var marker = new BoxView {
                HeightRequest = 0d,
                WidthRequest = 0d
            };
            marker.SetBinding(Element.AutomationIdProperty, automationIdPath);
            return marker;
        }

        private Style FindStyle(string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value)) {
                // A page-level entry wins over an application one, and the as cast gives null if
                // the resource under that key is not a Style.
                return value as Style;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value as Style;
            }
            return null;
        }
    }
}
