/*
 * Builds, in code, the row view for one processor in the wizard list: an icon, a stack of name,
 * owner and side labels, and a selection radio button, laid out in one grid. Every binding except
 * the tap command resolves against the row's own BindingContext, which is expected to expose
 * Processor, ProcessorDescription and IsSelected. A tap anywhere on the row runs the page view
 * model's TappedCommand with the row's item as the parameter. Styles, sizes, colours and
 * converters come from GetStaticResource, which checks the page's resources before the
 * application's.
 */
using Finetuner.Controls;
using Finetuner.Controls.Checkbox;
using Finetuner.Controls.RadioButton;
using Finetuner.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Wizard
{
    public partial class ProcessorsPage : BaseContentPage
    {
        /// <summary>
        /// Returns a new grid on each call, so it can serve as a per-item template body; nothing is
        /// shared between rows.
        /// </summary>
        private Grid CreateProcessorItemView()
        {
            var grid = new Grid { ColumnSpacing = 0d };
            // With a CommercialName of "X1", the grid's automation id becomes
            // "ProcessorsPageUnknownProcessorX1".
            grid.SetBinding(AutomationBinding.AutomationIdProperty,
                new Binding("Processor.CommercialName", stringFormat: "ProcessorsPageUnknownProcessor{0}"));
            // Columns are icon (Auto), text (Star, taking all remaining width) and radio button
            // (Auto), matching the SetColumn calls 0, 1 and 2 below.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var tapGesture = new TapGestureRecognizer();
            // The source is the page, so the path reaches the page's view model rather than the
            // row item, whose context holds no such command.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.TappedCommand", source: this));
            // The path "." passes the whole row item, not just its Processor, to the command.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(tapGesture);

            var icon = new DiamondImage
            {
                Margin = new Thickness(20d, 20d, 15d, 20d),
                WidthRequest = GetStaticResource<double>("DeviceIconSize"),
                HeightRequest = GetStaticResource<double>("DeviceIconSize"),
                FillColor = GetStaticResource<Color>("MediumGrayTextColor"),
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            icon.SetBinding(Image.SourceProperty, new Binding("Processor.Icon"));
            Grid.SetColumn(icon, 0);
            grid.Children.Add(icon);

            var textStack = new StackLayout
            {
                Spacing = 0d,
                Padding = new Thickness(0d, 15d, 0d, 15d),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(textStack, 1);

            var nameLabel = new Label
            {
                Style = GetStaticResource<Style>("CardTitleStyle"),
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold
            };
            // The name text passes through the "cnvText" converter, while the automation id uses
            // ProcessorDescription instead.
            nameLabel.SetBinding(Label.TextProperty,
                new Binding("Processor.CommercialName", converter: GetStaticResource<IValueConverter>("cnvText")));
            nameLabel.SetBinding(AutomationBinding.AutomationIdProperty,
                new Binding("ProcessorDescription", stringFormat: "Processor{0}"));
            textStack.Children.Add(nameLabel);

            var ownerLabel = new Label
            {
                Style = GetStaticResource<Style>("CardSubtitleTextStyle"),
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                AutomationId = "ProcessorsPageProcessorOwner",
                LineBreakMode = LineBreakMode.TailTruncation
            };
            ownerLabel.SetBinding(Label.TextProperty, new Binding("Processor.Owner"));
            textStack.Children.Add(ownerLabel);

            var sideLabel = new Label
            {
                Style = GetStaticResource<Style>("CardSubtitleTextStyle"),
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                AutomationId = "ProcessorsPageProcessorEarSide"
            };
            sideLabel.SetBinding(Label.TextProperty,
                new Binding("Processor.Side", converter: GetStaticResource<IValueConverter>("sideToResource")));
            textStack.Children.Add(sideLabel);

            grid.Children.Add(textStack);

            var radioButton = new RadioButtonControl
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(radioButton, 2);
            radioButton.SetBinding(CheckboxControl.IsSelectedProperty, new Binding("IsSelected"));
            // The button only mirrors IsSelected and cannot be clicked, so the row's tap command
            // is the one input path for selection.
            radioButton.SetValue(CheckboxControl.IsClickableProperty, false);
            radioButton.SetBinding(AutomationProperties.NameProperty,
                new Binding("IsSelected", stringFormat: "ProcessorsPageProcessorIsSelected{0}"));
            grid.Children.Add(radioButton);

            return grid;
        }

        /// <summary>
        /// Looks in the page's own dictionary first, so a page-level key overrides an
        /// application-level key of the same name.
        /// </summary>
        private T GetStaticResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            // The application lookup has no TryGetValue guard, so a key found in neither
            // dictionary makes this call fail.
            return (T)Application.Current.Resources[key];
        }
    }
}
