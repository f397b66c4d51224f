/*
 * Builds in code the view for one processor card on the user page. It is a three-column grid
 * holding a status icon, a stack with the name, communication-interface and side labels, and a
 * trailing arrow. Labels, icon and automation ids bind to the card's own data item, while the tap
 * command is resolved from the page's binding context. Styles, sizes, colors and converters are
 * looked up in the page's resources first, then in the application's.
 */
using Finetuner.Controls;
using Finetuner.Helpers;
using Finetuner.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views
{
    public partial class UserPage : BaseContentPage
    {
        /// <summary>
        /// Checks the page's own dictionary before the application-wide one; the null check covers
        /// a page that has no resource dictionary of its own.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }

        private object LoadDataTemplate()
        {
            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // The Side value fills the {0} placeholder, so each card gets its own automation id.
            grid.SetBinding(AutomationBinding.AutomationIdProperty,
                new Binding("Side", stringFormat: "UserPageProcessorDetailsButton{0}"));
            // The two Auto columns size to the icon and the arrow, and the star column in the
            // middle takes whatever width is left.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

            var tapGestureRecognizer = new TapGestureRecognizer();
            // The binding source is the page, not the card, so the command comes from the page's
            // view model even though the grid's binding context is the processor item.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.ProcessorSelectedCommand", source: this));
            // The "." path passes the tapped processor item itself as the command parameter.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(tapGestureRecognizer);

            var processorStatusIndicator = new DiamondImage();
            Grid.SetColumn(processorStatusIndicator, 0);
            processorStatusIndicator.SetBinding(Image.SourceProperty, "Icon");
            // These casts assume the resources hold a double and a Color; a resource of another
            // type throws, whereas the Style lookups below yield null through "as".
            processorStatusIndicator.WidthRequest = (double)GetResource("DeviceIconSize");
            processorStatusIndicator.HeightRequest = (double)GetResource("DeviceIconSize");
            processorStatusIndicator.FillColor = (Color)GetResource("MediumGrayTextColor");
            processorStatusIndicator.Aspect = Aspect.AspectFill;
            processorStatusIndicator.Margin = new Thickness(15);
            grid.Children.Add(processorStatusIndicator);

            var mainStack = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 15, 0, 15),
            };
            Grid.SetColumn(mainStack, 1);

            var processorName = new Label
            {
                Style = GetResource("CardTitleStyle") as Style,
                FontAttributes = FontAttributes.Bold
            };
            processorName.SetBinding(Label.TextProperty, "Name");
            processorName.SetBinding(AutomationBinding.AutomationIdProperty,
                new Binding("Side", stringFormat: "UserPageProcessorName{0}"));
            mainStack.Children.Add(processorName);
            var communicationInterfaces = new Label
            {
                Style = GetResource("CardSubtitleTextStyle") as Style
            };

            // The converter turns the CommunicationInterfaces value into the subtitle text.
            communicationInterfaces
                .SetBinding(Label.TextProperty,
                    new Binding("CommunicationInterfaces",
                        converter: (IValueConverter)GetResource("communicationInterfaceToString")));

            mainStack.Children.Add(communicationInterfaces);

            var sideStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            var sideTitle = new Label
            {
                Style = GetResource("CardSubtitleTextStyle") as Style
            };
            sideTitle.SetBinding(Label.TextProperty,
                new Binding("Side", converter: (IValueConverter)GetResource("sideToResource")));
            sideStack.Children.Add(sideTitle);
            mainStack.Children.Add(sideStack);
            grid.Children.Add(mainStack);

            var nextArrow = new Image
            {
                Source = NextArrowImageSource.ImageSource,
                RotationX = 180,
                HeightRequest = 30,
                WidthRequest = 30,
                Margin = new Thickness(15),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(nextArrow, 2);
            grid.Children.Add(nextArrow);

            // A new grid is built on every call, so no card shares elements with another.
            return grid;
        }
    }
}
