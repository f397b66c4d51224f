/*
 * Exposes the REST API's connectivity check as IConnectivityService for the feedback code,
 * forwarding IsConnected and returning its task unchanged.
 */
using System.Threading.Tasks;
using Finetuner.Services.DataStorage;

namespace Finetuner.Services.Feedback.Adapters
{
    public class ConnectivityAdapter : IConnectivityService
    {
        private readonly IFinetunerRestApi finetunerRestApi;

        public ConnectivityAdapter(IFinetunerRestApi finetunerRestApi)
        {
            this.finetunerRestApi = finetunerRestApi;
        }

        public Task<bool> IsConnected()
        {
            return finetunerRestApi.IsConnected();
        }
    }
}
