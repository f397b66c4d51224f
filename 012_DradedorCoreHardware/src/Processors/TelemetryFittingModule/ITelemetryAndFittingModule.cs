/*
 * Declares a telemetry and fitting module that runs PIFT voltage measurements on an implant.
 * PrepareForPiftMeasurement takes the keep-alive and connection-loss timeouts, a data protocol,
 * measurement settings and the implant's fuse id and type, while the measure methods take
 * per-voltage setups and the implant device. EnterIdleMode also takes a data protocol, and
 * RebootWithStandardModule switches away from this module.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.Implants;
using Dradedor.Core.Hardware.Contracts.Measurements;
using Dradedor.Core.Hardware.Contracts.TelemetryFittingModule;
using Dradedor.Core.Pift;
using Dradedor.Core.Pift.Contracts;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule
{
    internal interface ITelemetryAndFittingModule : IDisposable
    {
        TelemetryAndFittingModuleInformation Information { get; }

        void RebootWithStandardModule();

        void PrepareForPiftMeasurement(
            short keepAliveTimeout,
            short connectionLossTimeout,
            DataProtocol dataProtocol,
            PiftMeasurementSettings settings,
            ushort implantFuseId,
            ImplantType implantType,
            CancellationToken cancellationToken);

        void EnterIdleMode(DataProtocol dataProtocol, CancellationToken cancellationToken);

        PiftValue[] MeasureLoadStimulationBurst(
            IList<PiftSingleVoltageSetup> setups,
            IImplantDevice implant,
            PiftSettings piftSettings,
            TelemetryModeSettings telemetryModeSettings,
            bool readStaticDataWord,
            CancellationToken cancellationToken);

        /// <summary>
        /// Takes setups in groups and returns nested lists of values rather than one flat array.
        /// </summary>
        IList<IList<PiftValue>> MeasureVoltages(
            IList<IList<PiftSingleVoltageSetup>> setupGroups,
            IImplantDevice implant,
            PiftSettings settings,
            CancellationToken cancellationToken);

        /// <summary>
        /// Flat counterpart to MeasureVoltages: one setup list in, a PiftValue array out, with a
        /// flag to also read the static data word.
        /// </summary>
        PiftValue[] MeasureVoltagesRaw(
            IList<PiftSingleVoltageSetup> setups,
            IImplantDevice implant,
            PiftSettings settings,
            bool readStaticDataWord,
            CancellationToken cancellationToken);
    }
}
