/*
 * Reads and writes IData models against a device. SupportedTypes lists the model types it accepts,
 * ReadData and WriteData report success as bool, and DataChanged signals updates.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    public interface IDataExchange
    {
        event EventHandler<DataChangedEventArgs> DataChanged;

        IEnumerable<Type> SupportedTypes { get; }

        Task<bool> ReadData(IData model, CancellationToken cancellationToken = default(CancellationToken));

        Task<bool> WriteData(IData model, CancellationToken cancellationToken = default(CancellationToken));
    }
}
