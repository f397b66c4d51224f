/*
 * Tries each key generator in order and returns the first key one produces for a processor id,
 * logging and skipping generators that throw.
 */
using Welsarex.Priririo.Finetuner.Core.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    public static class ProcessorKeyGeneratorCollectionExtensions
    {
        public static async Task<byte[]> GetProcessorKey(this IEnumerable<IProcessorKeyGenerator> keyGenerators, int processorId)
        {
            foreach (var generator in keyGenerators)
            {
                try
                {
                    // A generator that returns null instead of throwing ends the search with that
                    // null.
                    return await generator.GetProcessorKey(processorId);
                }
                catch (Exception e)
                {
                    PortableLogger.Instance.Debug("JsonHelper", "GetProcessorKey exception: " + e.Message);
                }
            }

            // Reached when the sequence is empty or every generator threw; the individual failure
            // messages are only in the debug log.
            throw new InvalidOperationException("Could not generate CK for specified serial number");
        }
    }
}
