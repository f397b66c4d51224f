/*
 * Converts processor logging records into ProcessorUsageData objects for the statistics view
 * models, copying the three usage totals in minutes and the three per-day averages in hours field
 * by field, in input order.
 */
using System.Collections.Generic;
using Finetuner.Models;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;

namespace Finetuner.ViewModels.Statistics.Mappers
{
   public static class ProcessorLogginDataMapper
   {
      public static IEnumerable<ProcessorUsageData> ToProcessorUsageData(this IEnumerable<ProcessorLoggingData> processorLoggingData)
      {
         IList<ProcessorUsageData> result = new List<ProcessorUsageData>();

         foreach (ProcessorLoggingData item in processorLoggingData)
         {
            // Null entries are skipped, so the result can be shorter than the input.
            if (item == null)
               continue;

            result.Add(new ProcessorUsageData(item.UsageMinutes,
                                              item.UsageSpeechQuietMinutes,
                                              item.UsageSpeechNoiseMinutes,
                                              item.AverageUsagePerDayInHours,
                                              item.SpeechInQuietAveragePerDayInHours,
                                              item.SpeechInNoiseAveragePerDayInHours));
         }

         return result;
      }
   }
}
