/*
 * Forwards event tracking and the enable/disable switch to the AppCenter Analytics static API, and
 * drops any exception either call raises, so a failure inside analytics never reaches the caller.
 */
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Finetuner.Services.Analytics
{
    /// <summary>
    /// An analytics wrapper around MS AppCenter's Analytics.
    /// See https://docs.microsoft.com/en-us/appcenter/sdk/api-reference/xamarin, 
    /// https://docs.microsoft.com/en-us/appcenter/sdk/analytics/xamarin#handling-unknown-type-exceptions
    /// Uses statics under the hood, be wary
    /// </summary>
    public class AnalyticsService : Welsarex.Core.Service, Welsarex.Priririo.Finetuner.Core.Analytics.IAnalyticsService
    {
        /// <inheritdoc cref="Welsarex.Priririo.Finetuner.Core.Analytics.IAnalyticsService.TrackEvent(string, IDictionary&lt;string, string&gt;)"/>
        public void TrackEvent(string name,
                               IDictionary<string, string> properties = null)
        {
            // Any exception from the SDK is caught and discarded, so callers get no signal when an
            // event was not recorded.
            try
            {
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent(name, properties);
            }
            catch (System.Exception)
            {
            }
        }

        /// <inheritdoc cref="Welsarex.Priririo.Finetuner.Core.Analytics.IAnalyticsService.SetEnabledAsync(bool)"/>
        public async Task SetEnabledAsync(bool isEnabled)
        {
            // Exceptions from the awaited SDK call are swallowed here too, so the returned task
            // completes normally even when the enabled state could not be changed.
            try
            {
                await Microsoft.AppCenter.Analytics.Analytics.SetEnabledAsync(isEnabled);
            }
            catch (System.Exception)
            {
            }
        }
    }
}
