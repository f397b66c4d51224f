using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Utility.Logging;
using Welsarex.Core;

namespace Dradedor.Core.Hardware.Ports
{
    /// <summary>
    /// I2C access to one processor over its wireless link, writing every command and its result
    /// to the log. The link itself (an <see cref="II2cSocket"/>) comes from the first factory among
    /// the services that supports this protocol as its parameters.
    /// </summary>
    public class AgcsProtocolWithEntryLog : II2cSocket, IDisposable
    {
        private static readonly ILogger log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IService services;
        private II2cSocket link;

        public AgcsProtocolWithEntryLog(IService services, TechnologyID technologyId, string serialNumber, object bluetoothUuid)
        {
            this.services = services ?? throw new ArgumentNullException(nameof(services));
            TechnologyId = technologyId ?? throw new ArgumentNullException(nameof(technologyId));
            SerialNumber = serialNumber;
            BluetoothUuid = bluetoothUuid;
        }

        public TechnologyID TechnologyId { get; }

        public string SerialNumber { get; }

        public object BluetoothUuid { get; }

        /// <summary>
        /// Opens a new link, closing any earlier one first.
        /// </summary>
        public void Open()
        {
            Close();
            var factory = services.FindServices<IFactory>().FirstOrDefault(f => f.IsSupported(this));
            link = factory?.Create(this) as II2cSocket
                ?? throw new InvalidOperationException($"No service creates a link to the {TechnologyId} processor {SerialNumber} ({BluetoothUuid}).");
            log.Debug($"Link to the {TechnologyId} processor {SerialNumber} ({BluetoothUuid}) opened.");
        }

        public void Close()
        {
            (link as IDisposable)?.Dispose();
            link = null;
        }

        public IReadOnlyList<I2cCmdResult> Execute(IReadOnlyList<I2cCmdBase> commands, CancellationToken cancellationToken)
        {
            if (link == null)
            {
                throw new InvalidOperationException("The protocol is not open.");
            }

            foreach (var command in commands)
            {
                log.Debug($"{SerialNumber} > {command}");
            }

            var results = link.Execute(commands, cancellationToken);
            foreach (var result in results)
            {
                log.Debug($"{SerialNumber} < {(result.Data.HasValue ? BitConverter.ToString(result.Data.Value) : "ok")}");
            }

            return results;
        }

        public void Dispose() => Close();
    }
}
