/*
 * Holds a complete, unchangeable hearing-system setup: the hardware, the patient, programs keyed
 * by integer, optional D-Coil-T settings, remote control and data logging settings, and
 * modification metadata. The shorter constructor gives the setup a fresh random identity and
 * forwards to the full one. The full constructor runs the configuration and processor constraint
 * checks before it stores anything. Two computed flags scan the fitting maps of the stored
 * programs.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.Constraints;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Utility.Common;

// ReSharper disable UseObjectOrCollectionInitializer

namespace Dradedor.Core.Fitting.Contracts.Configurations {
  /// <summary>
  /// Represents an entire setup of the hearing system.
  /// </summary>
  public class Configuration {
    /// <summary>
    /// Creates a new <see cref="Configuration"/> instance.
    /// </summary>
    public Configuration(HardwareDescription hardwareDescription, Guid patientIdentity, string name, IReadOnlyDictionary<int, Program> programs,
      Optional<DCoilTConfiguration> dCoilT, RemoteControlConfiguration remoteControl, DataLoggingConfiguration dataLogging, ProductInformation lastModifiedBy,
      DateTime creationTime, DateTime lastModificationTime)
      : this(Guid.NewGuid(), hardwareDescription, patientIdentity, name, programs, dCoilT, remoteControl, dataLogging, lastModifiedBy, creationTime, lastModificationTime) {}

    /// <summary>
    /// Takes an explicit identity. The three checks run before any property is assigned, so a check
    /// that throws leaves no instance behind.
    /// </summary>
    public Configuration(Guid identity, HardwareDescription hardwareDescription, Guid patientIdentity, string name,
      IReadOnlyDictionary<int, Program> programs, Optional<DCoilTConfiguration> dCoilT, RemoteControlConfiguration remoteControl, DataLoggingConfiguration dataLogging,
      ProductInformation lastModifiedBy, DateTime creationTime, DateTime lastModificationTime) {
      ConfigurationConstraints.ValidateHardwareDescriptions(hardwareDescription, programs, remoteControl, dataLogging);
      ConfigurationConstraints.ValidateDCoilTConfiguration(hardwareDescription, dCoilT);
      ProcessorConstraints.ValidatePrograms(hardwareDescription.Processor, programs);

      Identity = identity;
      HardwareDescription = hardwareDescription;
      PatientIdentity = patientIdentity;
      Name = name;
      // ToDictionary builds a new dictionary, so adding or removing entries in the caller's
      // dictionary later does not change Programs. The Program objects themselves are shared, not
      // copied.
      Programs = programs.ToDictionary(p => p.Key, p => p.Value);
      DCoilT = dCoilT;
      RemoteControl = remoteControl;
      DataLogging = dataLogging;
      LastModifiedBy = lastModifiedBy;
      CreationTime = creationTime;
      LastModificationTime = lastModificationTime;
    }

    public Guid Identity { get; }
    public HardwareDescription HardwareDescription { get; }
    public Guid PatientIdentity { get; }
    public string Name { get; }
    public IReadOnlyDictionary<int, Program> Programs { get; }
    public Optional<DCoilTConfiguration> DCoilT { get; }
    public RemoteControlConfiguration RemoteControl { get; }
    public DataLoggingConfiguration DataLogging { get; }
    public ProductInformation LastModifiedBy { get; }
    public DateTime CreationTime { get; }
    public DateTime LastModificationTime { get; }
    /// <summary>
    /// True when at least one program's fitting map is an EasFittingMap, and false when Programs is
    /// empty.
    /// </summary>
    public bool IsUsingEas => Programs.Values.Any(p => p.FittingMap is EasFittingMap);
    /// <summary>
    /// Reads FittingMap.Audiogram of each program in turn and stops at the first one that has a
    /// value. An empty Programs gives false.
    /// </summary>
    public bool IsUsingAudiogram => Programs.Values.Any(p => p.FittingMap.Audiogram.HasValue);
  }
}
