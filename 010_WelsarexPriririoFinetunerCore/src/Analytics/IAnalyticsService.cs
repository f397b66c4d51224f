using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Core;

namespace Welsarex.Priririo.Finetuner.Core.Analytics
{
    /// <summary>
    /// Records named usage events with their attributes.
    /// </summary>
    public interface IAnalyticsService : IService
    {
        void TrackEvent(string name, IDictionary<string, string> properties = null);

        Task SetEnabledAsync(bool isEnabled);
    }
}
