/*
 * Picks the remote-control page's views that match visible configured widgets and puts them in the
 * configured order, by turning each visible widget's type into an automation id and matching views
 * by their ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Finetuner.Configuration;
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Xamarin.Forms;

namespace Finetuner.Views.Remote_Control
{
	public class RemoteControlPageWidgetUtility
	{
		/// <summary>
		/// Every widget type handed to GetOrderedVisibleViews needs an entry here, or the indexer
		/// lookup throws KeyNotFoundException.
		/// </summary>
		private static readonly IDictionary<RemoteControlWidgetType, string> widgetTypeToAutomationId = new Dictionary<RemoteControlWidgetType, string>
		{
			{ RemoteControlWidgetType.Volume, "RemoteControlPageVolumeCard" },
			{ RemoteControlWidgetType.Sensitivity, "RemoteControlPageSensitivityCard" },
			{ RemoteControlWidgetType.SetToDefaults, "RemoteControlPageSetToDefaultsCard" },
			{ RemoteControlWidgetType.Inputs, "RemoteControlPageInputCard" },
			{ RemoteControlWidgetType.Programs, "RemoteControlPageProgramCard" },
			{ RemoteControlWidgetType.MicrophoneMonitor, "RemoteControlPageMicMonitorCard" },
			{ RemoteControlWidgetType.AudioStreaming, "RemoteControlPageStreamingCard" },
		};

		public static IEnumerable<T> GetOrderedVisibleViews<T>(
			IEnumerable<T> views,
			IEnumerable<RemoteControlWidget> orderedVisibleWidgets,
			Func<T, string> automationIdSelector)
		{
			// This query is lazy, so each Contains call and the comparer enumerate
			// orderedVisibleWidgets again.
			var orderedAutomationIds = orderedVisibleWidgets.Where(widget => widget.IsVisible).Select(widget => widgetTypeToAutomationId[widget.Type]);

			// Views whose id matches no visible widget are dropped, and ToArray fixes the sorted
			// result once.
			return views
				.Where(view => orderedAutomationIds.Contains(automationIdSelector(view)))
				.OrderBy(
					view => view,
					new WidgetViewComparer<T>(orderedAutomationIds, automationIdSelector)
				)
				.ToArray();
		}
	}
}
