/*
 * Builds, in code, a card layout for a message item: a centered title label and a description
 * label bound to MessageTitle and MessageDescription, with the description hidden when empty or
 * null. Styles and the converter are found by key among the loader's parent elements, then the
 * page, then the application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;
using Finetuner.Views.Base;
using Xamarin.Forms;
namespace Finetuner.Views {
    
    
    public partial class RemoteControlPage : BaseContentPage {

        private sealed class MessageTemplateLoader {
            /// <summary>
            /// Ancestor objects for resource lookup; non-VisualElement entries are ignored and null
            /// counts as none.
            /// </summary>
            internal object[] parentValues;
            internal RemoteControlPage root;

            internal object LoadDataTemplate() {
                StackLayout layout = new StackLayout();
                // A fresh name scope per built layout keeps each template instance's names
                // separate.
                NameScope.SetNameScope(layout, new NameScope());
                layout.Padding = new Thickness(18);

                Label titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, "MessageTitle");
                titleLabel.Style = (Style)FindResource("CardTitleStyle");
                titleLabel.HorizontalTextAlignment = TextAlignment.Center;
                layout.Children.Add(titleLabel);

                Label descriptionLabel = new Label();
                descriptionLabel.SetBinding(Label.TextProperty, "MessageDescription");
                descriptionLabel.Style = (Style)FindResource("CardSubtitleTextStyle");
                descriptionLabel.HorizontalTextAlignment = TextAlignment.Center;

                // Hides the description when it is exactly the empty string; the next trigger
                // covers null, so only non-empty text shows.
                DataTrigger emptyTrigger = new DataTrigger(typeof(Label));
                emptyTrigger.Binding = new Binding("MessageDescription");
                emptyTrigger.Value = string.Empty;
                emptyTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                descriptionLabel.Triggers.Add(emptyTrigger);

                DataTrigger nullTrigger = new DataTrigger(typeof(Label));
                // The binding runs MessageDescription through the isNullConverter resource, and
                // the setter applies when that result matches the string "True".
                nullTrigger.Binding = new Binding("MessageDescription", converter: (IValueConverter)FindResource("isNullConverter"));
                nullTrigger.Value = "True";
                nullTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                descriptionLabel.Triggers.Add(nullTrigger);

                layout.Children.Add(descriptionLabel);
                return layout;
            }

            /// <summary>
            /// Searches parents in array order, then root, and returns the first match, so a nearer
            /// element's key shadows the page's.
            /// </summary>
            private object FindResource(string key) {
                IEnumerable<VisualElement> parents = (parentValues ?? new object[0]).OfType<VisualElement>();
                if (root != null) {
                    parents = parents.Concat(new VisualElement[] { root });
                }
                foreach (VisualElement parent in parents) {
                    object value;
                    // Elements without a resource dictionary are skipped rather than failing the
                    // search.
                    if (parent.Resources != null && parent.Resources.TryGetValue(key, out value)) {
                        return value;
                    }
                }
                object appValue;
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out appValue)) {
                    return appValue;
                }
                // A missing key, such as a misspelled style name, throws while the template is
                // being built.
                throw new InvalidOperationException("StaticResource not found for key " + key);
            }
        }

        private sealed partial class DataTemplateLoader {
            /// <summary>
            /// Ancestor elements and owning page, set from outside like the message loader's
            /// fields.
            /// </summary>
            internal object[] parentValues;
            internal RemoteControlPage root;
        }
    }
}
