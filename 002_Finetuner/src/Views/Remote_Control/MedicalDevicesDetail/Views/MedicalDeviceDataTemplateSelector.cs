/*
 * Chooses a data template for each medical device view model by its runtime type, returning a new
 * template instance on every call. Any other item type ends in an exception.
 */
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels.Button3;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels.Opus3;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels.Opus4;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels.WirelessRelay;
using Xamarin.Forms;

namespace Finetuner.Views.Remote_Control.MedicalDevicesDetail.Views
{
    public class MedicalDeviceDataTemplateSelector : DataTemplateSelector
    {
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Type patterns are checked top to bottom and the first match wins; the bound
            // variables are unused.
            switch (item)
            {
                case WirelessRelayViewModel wirelessRelay:
                    return new WirelessRelayDataTemplate();
                case Button3ViewModel buttom3:
                    return new Button3DataTemplate();
                case Opus3ViewModel opus3:
                    return new Opus3DataTemplate();
                case Opus4ViewModel opus4:
                    return new Opus4DataTemplate();
            }

            // Reached for any item outside the four view model types, so each new device view
            // model needs its own case above.
            throw new System.Exception($"Internal exception: No data template selected for item of type {item.GetType().FullName}.");
        }
    }
}
