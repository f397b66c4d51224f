/*
 * Builds the Xamarin.Forms data templates for a managed-user list: two separator templates and a
 * row template whose grid shows a bound picture, a bound full name and a fixed arrow. Each row
 * binds to its item's Id, Picture and FullName, and a row tap runs a command read from the
 * BindingContext of the element named "CurrentPage". Sizes and styles come from GetStaticResource,
 * which checks page resources before application resources.
 */
using Finetuner.Controls;
using Finetuner.Controls.Cards;
using Finetuner.Helpers;
using Finetuner.Views.Base;
using Xamarin.Forms;

namespace Finetuner.Views
{
    public partial class UserPage : BaseContentPage
    {
        #region Data templates

        private DataTemplate CreateFirstSeparatorTemplate()
        {
            return new DataTemplate(() => new SeparatorControl());
        }

        private DataTemplate CreateManagedUserTemplate()
        {
            // The factory runs once per realized row, so each row gets its own grid, gesture
            // recognizer and child views.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(10),
                    ColumnSpacing = 5
                };
                grid.SetBinding(AutomationBinding.AutomationIdProperty, "Id");
                // The avatar and arrow columns size to their content, and the star column gives
                // the name all remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // Tapping a row runs the page's command with the tapped user
                var tapGesture = new TapGestureRecognizer();
                // A row's BindingContext is its user item, so the command is read from the named
                // element's BindingContext instead of from the row.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.ManagedUserTappedCommand",
                        source: this.FindByName<object>("CurrentPage")));
                // The "." path passes the row's whole bound item as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                grid.GestureRecognizers.Add(tapGesture);

                var userImage = new CircularImage
                {
                    Margin = new Thickness(10),
                    WidthRequest = (double)GetStaticResource("UserIconSize"),
                    HeightRequest = (double)GetStaticResource("UserIconSize"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill
                };
                Grid.SetColumn(userImage, 0);
                userImage.SetBinding(Image.SourceProperty, "Picture");
                grid.Children.Add(userImage);

                var nameLabel = new Label
                {
                    Style = (Style)GetStaticResource("CardTitleStyle"),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, "FullName");
                grid.Children.Add(nameLabel);

                // The arrow has no binding, so every row shows the same static image source.
                var arrowImage = new Image
                {
                    Source = NextArrowImageSource.ImageSource,
                    WidthRequest = 30,
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill
                };
                Grid.SetColumn(arrowImage, 2);
                grid.Children.Add(arrowImage);

                return grid;
            });
        }

        /// <summary>
        /// Builds the same SeparatorControl template as CreateFirstSeparatorTemplate.
        /// </summary>
        private DataTemplate CreateManagedUserSeparatorTemplate()
        {
            return new DataTemplate(() => new SeparatorControl());
        }

        private object GetStaticResource(string key)
        {
            // A page-level key overrides an application-level one, and a key found in neither
            // dictionary makes the application indexer throw KeyNotFoundException.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }

        #endregion
    }
}
