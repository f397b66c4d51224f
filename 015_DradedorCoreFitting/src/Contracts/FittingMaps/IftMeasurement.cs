/*
 * Records one IFT measurement: two voltages, a result list and a timestamp. It also holds the coil
 * information, which comes in one of two forms depending on the constructor used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Fitting.Contracts.FittingMaps
{
  public class IftMeasurement
  {
    /// <summary>
    /// Hardware interface coil form; ProcessorType and ProcessorCoilType stay null.
    /// </summary>
    public IftMeasurement(
        HardwareInterfaceCoilType hardwareInterfaceCoilType,
        double highLoadVoltage,
        double zeroLoadVoltage,
        IEnumerable<IftMeasurementResult> results,
        DateTime timestamp
      )
    {
      HardwareInterfaceCoilType = hardwareInterfaceCoilType;
      HighLoadVoltage = highLoadVoltage;
      ZeroLoadVoltage = zeroLoadVoltage;
      // Enumerates the results once into an array the object owns.
      Results = results.ToArray();
      Timestamp = timestamp;
    }

    /// <summary>
    /// Processor form; HardwareInterfaceCoilType stays null, so callers can tell the forms apart by
    /// which properties have values.
    /// </summary>
    public IftMeasurement(
      ProcessorType processorType,
      ProcessorCoilType processorCoilType,
      double highLoadVoltage,
      double zeroLoadVoltage,
      IEnumerable<IftMeasurementResult> results,
      DateTime timestamp

      )
    {
      ProcessorType = processorType;
      ProcessorCoilType = processorCoilType;
      HighLoadVoltage = highLoadVoltage;
      ZeroLoadVoltage = zeroLoadVoltage;
      Results = results.ToArray();
      Timestamp = timestamp;
    }

    public HardwareInterfaceCoilType? HardwareInterfaceCoilType { get; }

    public ProcessorType? ProcessorType { get; }

    public ProcessorCoilType? ProcessorCoilType { get; }

    public double HighLoadVoltage { get; }

    public double ZeroLoadVoltage { get; }

    public IReadOnlyList<IftMeasurementResult> Results { get; }

    public DateTime Timestamp { get; }
  }
}
