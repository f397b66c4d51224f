/*
 * Builds, in code, the visual tree for one device entry on the remote control page. It is a
 * three-row grid holding the device icon, a connection-state label and a battery indicator, with
 * each row bound to the item's properties. Sizes, colours, styles and converters are looked up by
 * key through FindResource. That lookup checks the parent elements' resources first and then the
 * application's.
 */
using Finetuner.Controls;
using Xamarin.Forms;

namespace Finetuner.Views
{
    public partial class RemoteControlPage
    {
        private sealed partial class DataTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                var grid = new Grid { RowSpacing = 0d };
                // The automation id is formatted from DeviceType, so a DeviceType of Pump yields
                // RemoteControlPageUserMedicalDevicePump.
                grid.SetBinding(AutomationBinding.AutomationIdProperty, new Binding("DeviceType", stringFormat: "RemoteControlPageUserMedicalDevice{0}"));
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Unboxing with (double) requires the key to resolve, because a null result from
                // FindResource throws here and in every similar cast below.
                grid.RowDefinitions.Add(new RowDefinition { Height = (double)FindResource("BatteryIconSize") });

                var iconLayout = new StackLayout();
                iconLayout.SetValue(Grid.RowProperty, 0);
                var deviceIcon = new DiamondImage();
                deviceIcon.SetBinding(Image.SourceProperty, new Binding("Icon"));
                deviceIcon.WidthRequest = (double)FindResource("DeviceIconSize");
                deviceIcon.HeightRequest = (double)FindResource("DeviceIconSize");
                deviceIcon.FillColor = (Color)FindResource("MediumGrayTextColor");
                // Opacity follows the connection state through a converter, so the icon's dimming
                // reflects whether the device is connected.
                deviceIcon.SetBinding(VisualElement.OpacityProperty, new Binding("State", converter: (IValueConverter)FindResource("connectionStateToDouble")));
                deviceIcon.Aspect = Aspect.AspectFill;
                iconLayout.Children.Add(deviceIcon);
                grid.Children.Add(iconLayout);

                var stateLayout = new StackLayout { Padding = new Thickness(0d) };
                stateLayout.SetValue(Grid.RowProperty, 1);
                var stateLabel = new Label
                {
                    Style = (Style)FindResource("DemoLabelTextStyle"),
                    TextColor = (Color)FindResource("LightTextColor")
                };
                stateLabel.SetBinding(Label.TextProperty, new Binding("State", converter: (IValueConverter)FindResource("connectionStateToString")));
                stateLabel.LineBreakMode = LineBreakMode.WordWrap;
                stateLabel.Margin = new Thickness(0d);
                stateLayout.Children.Add(stateLabel);
                grid.Children.Add(stateLayout);

                var batteryGrid = new Grid();
                batteryGrid.SetValue(Grid.RowProperty, 2);
                // The battery row is shown only when ShowBattery is true, and the icon inside it
                // additionally depends on State. Both must hold for the battery to appear.
                batteryGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowBattery"));
                var batteryIcon = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = (double)FindResource("BatteryIconSize"),
                    WidthRequest = (double)FindResource("BatteryIconSize")
                };
                batteryIcon.SetBinding(Image.SourceProperty, new Binding("BatteryLevel", converter: (IValueConverter)FindResource("batteryLevelToImage")));
                batteryIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("State", converter: (IValueConverter)FindResource("connectionStateToBool")));
                batteryGrid.Children.Add(batteryIcon);
                grid.Children.Add(batteryGrid);

                return grid;
            }

            private object FindResource(string key)
            {
                // A null parentValues skips straight to the application-level lookup.
                if (parentValues != null)
                {
                    // Parents are searched in enumeration order and the first one defining the key
                    // wins, so earlier entries override later ones.
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                // This is the fallback to application resources when no parent defines the key.
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                // When the key is found nowhere, null is returned and callers receive it
                // unchanged.
                return null;
            }
        }
    }
}
