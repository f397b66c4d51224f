/*
 * Shows a message card with the demo-mode title and a feature-not-available subtitle, identified
 * by a fixed automation id.
 */
using Finetuner.Resource;

namespace Finetuner.Controls.MessageCards
{
    public class DemoErrorMessageCard : MessageCard
    {
        public DemoErrorMessageCard()
        {
            Title = AppResource.DemoMode_Demo_txt;
            Subtitle = AppResource.DemoMode_FeatureNotAvailable_error;
            AutomationId = "ErrorCardDemo";
        }
    }
}
