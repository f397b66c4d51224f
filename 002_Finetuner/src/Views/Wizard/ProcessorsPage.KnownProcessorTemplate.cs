/*
 * Builds, in code, the item template for one processor row: a three-column grid with a diamond
 * icon, a stack of name, side and owner labels, and a round owner picture. Every property on the
 * row's views is bound to the list item, except the tap command, which is bound to the page's own
 * binding context. Styles, colors, converters and sizes are looked up by key through
 * FindTemplateResource, which checks the page's resources before the application's.
 */
using Finetuner.Controls;
using Finetuner.Views.Base;
using Xamarin.Forms;

namespace Finetuner.Views.Wizard
{
    public partial class ProcessorsPage : BaseContentPage
    {
        private DataTemplate CreateKnownProcessorTemplate()
        {
            // The factory delegate runs CreateKnownProcessorView once per realized item, so each
            // row gets its own views and bindings.
            return new DataTemplate(CreateKnownProcessorView);
        }

        private View CreateKnownProcessorView()
        {
            var grid = new Grid
            {
                ColumnSpacing = 0,
                Padding = new Thickness(0, 0, 20, 0)
            };
            // The commercial name becomes part of the row's automation id, so "Alpha" gives
            // "ProcessorsPageKnownProcessorAlpha".
            grid.SetBinding(AutomationBinding.AutomationIdProperty,
                new Binding("Processor.CommercialName", stringFormat: "ProcessorsPageKnownProcessor{0}"));
            // The outer columns are Auto so the icon and picture take only their own width, and
            // the Star column gives the text stack all remaining space.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var tapGesture = new TapGestureRecognizer();
            // The source is CurrentPage because the row's binding context is the list item, and
            // the command lives on the page's binding context instead.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.SendManagingRequestCommand", source: CurrentPage));
            // The path "." passes the whole row item, not just the processor, as the command
            // parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(tapGesture);

            var processorIcon = new DiamondImage
            {
                Margin = new Thickness(20, 20, 15, 20),
                WidthRequest = FindTemplateResource<double>("DeviceIconSize"),
                HeightRequest = FindTemplateResource<double>("DeviceIconSize"),
                FillColor = FindTemplateResource<Color>("MediumGrayTextColor"),
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(processorIcon, 0);
            processorIcon.SetBinding(Image.SourceProperty, new Binding("Processor.Icon"));
            grid.Children.Add(processorIcon);

            var textStack = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 15, 0, 15)
            };
            Grid.SetColumn(textStack, 1);

            var nameLabel = new Label
            {
                Style = FindTemplateResource<Style>("CardTitleStyle"),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            nameLabel.SetBinding(Label.TextProperty,
                new Binding("Processor.CommercialName", converter: FindTemplateResource<IValueConverter>("cnvText")));
            // This label's automation id comes from ProcessorDescription, not from the commercial
            // name used for the grid's id.
            nameLabel.SetBinding(AutomationBinding.AutomationIdProperty,
                new Binding("ProcessorDescription", stringFormat: "Processor{0}"));
            textStack.Children.Add(nameLabel);

            var sideLabel = new Label
            {
                Style = FindTemplateResource<Style>("CardSubtitleTextStyle"),
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            sideLabel.SetBinding(Label.TextProperty,
                new Binding("Processor.Side", converter: FindTemplateResource<IValueConverter>("sideToResource")));
            textStack.Children.Add(sideLabel);

            var ownerLabel = new Label
            {
                Style = FindTemplateResource<Style>("CardSubtitleTextStyle"),
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            ownerLabel.SetBinding(Label.TextProperty, new Binding("OwnerFirstnameAndLastname"));
            // Text and color share one source property, so a change to the owner string updates
            // both together through the converter.
            ownerLabel.SetBinding(Label.TextColorProperty,
                new Binding("OwnerFirstnameAndLastname", converter: FindTemplateResource<IValueConverter>("cnvStringToColor")));
            textStack.Children.Add(ownerLabel);

            grid.Children.Add(textStack);

            var ownerPicture = new CircularImage
            {
                WidthRequest = 35,
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };
            Grid.SetColumn(ownerPicture, 2);
            ownerPicture.SetBinding(Image.SourceProperty, new Binding("Owner.Picture"));
            grid.Children.Add(ownerPicture);

            return grid;
        }

        private T FindTemplateResource<T>(string key)
        {
            // A key in the page's resources takes precedence over the same key in the
            // application's resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            // If neither dictionary has the key, the indexer throws, and a value of another type
            // makes the cast throw.
            return (T)Application.Current.Resources[key];
        }
    }
}
