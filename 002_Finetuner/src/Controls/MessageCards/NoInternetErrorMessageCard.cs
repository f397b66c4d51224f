/*
 * A message card preset with a localized no-internet title and subtitle and a fixed automation id.
 */
using Finetuner.Resource;

namespace Finetuner.Controls.MessageCards
{
    public class NoInternetErrorMessageCard : MessageCard
    {
        public NoInternetErrorMessageCard()
        {
            Title = AppResource.General_NoInternet_error;
            Subtitle = AppResource.General_ConnectInternet_error;

            AutomationId = "ErrorCardNoInternet";
        }
    }
}
