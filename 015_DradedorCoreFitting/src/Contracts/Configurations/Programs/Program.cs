/*
 * Describes one hearing program: the hardware it targets, its Automatic Scene Manager and
 * indicator settings, its fitting map, and processor-specific levels. Instances are built only
 * through factories. The Opus 4 factory sets telecoil gain and microphone dampening and leaves the
 * direct audio input values null, and the Button 3 factory does the reverse. CreateForFitting
 * builds a default scene manager configuration from the fitting map and picks the factory by
 * processor.
 */
using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Constraints;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Utility.Common;

// ReSharper disable UseObjectOrCollectionInitializer

namespace Dradedor.Core.Fitting.Contracts.Configurations.Programs {
  /// <summary>
  /// Defines a program.
  /// </summary>
  public class Program {
    /// <summary>
    /// Creates a new <see cref="Program"/> instance for Opus 4.
    /// </summary>
    public static Program CreateForOpus4(HardwareDescription hardwareDescription, AsmConfiguration asmConfiguration, IndicatorsConfiguration indicatorsConfiguration,
      FittingMap fittingMap, int telecoilGain, int microphoneDampening)
      => new Program(hardwareDescription, asmConfiguration, indicatorsConfiguration, fittingMap, telecoilGain, microphoneDampening, null, null, null);

    /// <summary>
    /// Creates a new <see cref="Program"/> instance for Button 3.
    /// </summary>
    public static Program CreateForButton3(HardwareDescription hardwareDescription, AsmConfiguration asmConfiguration, IndicatorsConfiguration indicatorsConfiguration,
      FittingMap fittingMap, int directAudioInputGain, double microphoneLevel, double directAudioInputLevel)
      => new Program(hardwareDescription, asmConfiguration, indicatorsConfiguration, fittingMap, null, null, directAudioInputGain, microphoneLevel, directAudioInputLevel);

    /// <summary>
    /// Creates a new <see cref="Program"/> instance for usage on the fitting software.
    /// </summary>
    public static Program CreateForFitting(FittingMap fittingMap, IndicatorsConfiguration indicatorsConfiguration) {
      // The scene manager receives the fitting map's own compression ratio, so
      // GetAgcCompressionRatioCompensationGain returns null for any program made here.
      var asmConfiguration = AsmConfiguration.CreateForFitting(fittingMap.HardwareDescription, fittingMap.CompressionRatio);

      // Opus 4 is tested first, so it wins if both flags are set. Its defaults are telecoil gain 0
      // and microphone dampening 6. The Button 3 defaults are direct audio input gain 0,
      // microphone level 100 and direct audio input level 0.
      if (fittingMap.HardwareDescription.Processor.IsOpus4)
        return CreateForOpus4(fittingMap.HardwareDescription, asmConfiguration, indicatorsConfiguration, fittingMap, 0, 6);
      if (fittingMap.HardwareDescription.Processor.IsButton3)
        return CreateForButton3(fittingMap.HardwareDescription, asmConfiguration, indicatorsConfiguration, fittingMap, 0, 100, 0);

      // A processor that is neither Opus 4 nor Button 3 ends here with an ArgumentException.
      throw new ArgumentException($"Cannot create a program for the fitting map which is prepared for the processor '{fittingMap.HardwareDescription.Processor.Type}'.");
    }

    private Program(HardwareDescription hardwareDescription, AsmConfiguration asmConfiguration, IndicatorsConfiguration indicatorsConfiguration, FittingMap fittingMap,
      int? telecoilGain, int? microphoneDampening, int? directAudioInputGain, double? microphoneLevel, double? directAudioInputLevel) {
      // All three checks run before any assignment. For Opus 4 the direct audio input check
      // receives two nulls.
      ProgramConstraints.ValidateHardwareDescriptions(hardwareDescription, asmConfiguration, indicatorsConfiguration, fittingMap);
      ProgramConstraints.ValidateForTransientReduction(asmConfiguration, fittingMap);
      ProgramConstraints.ValidateDirectAudioInputParameters(directAudioInputLevel, directAudioInputGain);

      HardwareDescription = hardwareDescription;
      AsmConfiguration = asmConfiguration;
      IndicatorsConfiguration = indicatorsConfiguration;
      FittingMap = fittingMap;

      TelecoilGain = telecoilGain;
      MicrophoneDampening = microphoneDampening;
      DirectAudioInputGain = directAudioInputGain;
      MicrophoneLevel = microphoneLevel;
      DirectAudioInputLevel = directAudioInputLevel;
    }

    public HardwareDescription HardwareDescription { get; }
    public AsmConfiguration AsmConfiguration { get; }
    public IndicatorsConfiguration IndicatorsConfiguration { get; }
    public FittingMap FittingMap { get; }

    public int? TelecoilGain { get; }
    public int? MicrophoneDampening { get; }
    public int? DirectAudioInputGain { get; }
    public double? MicrophoneLevel { get; }
    public double? DirectAudioInputLevel { get; }

    /// <summary>
    /// Calculates the gain value to compensate an influence of the compression ratio adjustment in Program Manager.
    /// </summary>
    public double? GetAgcCompressionRatioCompensationGain() {
      double fittingMapCompressionRatio = FittingMap.CompressionRatio;
      double asmCompressionRatio = AsmConfiguration.CompressionRatio;

      var comparer = new FloatComparer(1e-6);
      const double minimumInputLevel = 65;
      const double maximumInputLevel = 100;

      // Returns null when the scene manager ratio is 1 or matches the fitting map ratio, each
      // within 1e-6.
      if (comparer.NotEqual(asmCompressionRatio, 1) && comparer.NotEqual(asmCompressionRatio, fittingMapCompressionRatio)) {
        double agcInputLevel = 67 - AsmConfiguration.DefaultSensitivity * 19;
        // The gain is the span from the clamped input level up to 100, times the difference of the
        // reciprocal ratios. Example: sensitivity 0.75 gives 67 − 14.25 = 52.75. If the clamped
        // level is 65 and the ratios are 2 for the scene manager and 4 for the fitting map, the
        // result is 35 × (0.5 − 0.25) = 8.75. A scene manager ratio above the fitting map's makes
        // the result negative.
        return (maximumInputLevel - minimumInputLevel.Clamp(agcInputLevel, maximumInputLevel)) * ((1 / asmCompressionRatio) - (1 / fittingMapCompressionRatio));
      }

      return null;
    }
  }
}
