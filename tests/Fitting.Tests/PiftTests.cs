using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Pift;
using Dradedor.Core.Pift.Contracts;
using Dradedor.Core.Pift.Contracts.Callbacks;
using Dradedor.Core.Pift.Contracts.Measurements;
using Dradedor.Core.Pift.Contracts.Services;
using Unity;
using Xunit;

/// <summary>
/// This class serves as every callback, so all measured voltages come from the voltage delegate.
/// </summary>
public class PiftTests : IPiftCallback, IPiftMeasurementPipeCallback, IReadImplantInfoCallback, IImplantVoltageMeasurementCallback
{
    /// <summary>
    /// Arguments are group index and reading index; null means no answer.
    /// </summary>
    private Func<int, int, double?> voltage;

    [Theory]
    [InlineData("SN1", false, PiftEventType.CouplingPoor)]
    [InlineData("SN1", true, PiftEventType.CouplingWeak)]
    [InlineData("SN2", true, PiftEventType.InvalidSerialNumber)]
    public void MeasuredValuesDecideTheCoupling(string expectedSerial, bool someAnswered, PiftEventType abort)
    {
        // Only the first reading of each group answers, or none at all.
        voltage = (group, index) => someAnswered && index == 0 ? 0.5 : (double?)null;
        var container = new UnityContainer();
        PiftInitializer.Initialize(container);
        var pift = container.Resolve<IPift>();
        // Execute must abort with an exception; the reason is derived from the readings and the
        // reported serial number.
        var e = Assert.Throws<PiftException>(() => pift.Execute(this, this, null, this, this,
            new[] { new ImplantInfo(ImplantType.CI532, expectedSerial) }, false, CancellationToken.None));
        // SN2 does not match the reported SN1, which ends the run even though some readings
        // answered.
        Assert.Equal(abort, e.AbortReason);
    }

    public Type CheckCoilType() => typeof(object);
    public void StartMeasurement() { }
    public void StopMeasurement() { }
    public PiftImplantTypeInfo GetImplantTypeInfo() => new PiftImplantTypeInfo("SN1", null);
    public PiftImplantVoltageInfo MeasureImplantVoltage() => new PiftImplantVoltageInfo(typeof(object), 1, 1, 1, 5, 0, 1, 4, 0, 1, 2.4e6);

    /// <summary>
    /// Returns one value per setup, keeping the group and index layout of the request; remeasure is
    /// ignored.
    /// </summary>
    public IList<IList<PiftValue>> MeasureVoltages(IList<IList<PiftSingleVoltageSetup>> setupGroups, bool remeasure) =>
        setupGroups.Select((g, gi) => (IList<PiftValue>)g.Select((s, si) => new PiftValue(voltage(gi, si), s, 0, false, 0, null, default)).ToList()).ToList();
}
