/*
 * Builds a Xamarin.Forms page bound to an AudioLinkConfigurationViewModel, which receives the
 * relay endpoint, its processor and streaming data, and the analytics service.
 */
using Finetuner.ViewModels.ConnectivityOptions.AudioLinkConfiguration;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.AudioLinkConfiguration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AudioLinkConfigurationPage : Base.BaseContentPage
    {
        public AudioLinkConfigurationPage(IEndpoint wirelessRelayDevice, WirelessRelayProcessorsInformation processorsInformation, WirelessRelayStreamingInformation streamingInformation)
            : base(false)
        {
            // Loads the compiled XAML first so its elements exist and inherit the binding context
            // set next.
            InitializeComponent();
            // The analytics service is looked up once, when the page is constructed.
            BindingContext = new AudioLinkConfigurationViewModel(wirelessRelayDevice, processorsInformation, streamingInformation, App.Services.FindService<IAnalyticsService>());
        }
    }
}
