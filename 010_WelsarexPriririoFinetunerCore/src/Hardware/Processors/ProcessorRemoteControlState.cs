using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
	/// <summary>
	/// Represents the current state of a processor incl. all of its settings.
	/// </summary>
	public class ProcessorRemoteControlState : ICloneable<ProcessorRemoteControlState>
	{
		/// <summary>
		/// Upper bound of the step range shared by volume and sensitivity steps.
		/// </summary>
		public const int MaximumNumberOfVolumeAndSensitivitySteps = 63;

		/// <summary>
		/// Gets or sets the currently selected processor input.
		/// </summary>
		public ProcessorInputSelection ProcessorInputSelection { get; set; }

		/// <summary>
		/// Gets or sets the currently selected program.
		/// </summary>
		public int SelectedProgram { get; set; } = 0;

		/// <summary>
		/// Gets or sets the currently set volume in dB.
		/// </summary>
		public int Volume { get; set; } = 0;

		/// <summary>
		/// Gets or sets the currently set scaled volume as per <see cref="IProcessorConfiguration.VolumeMaximum"/> and
		/// <see cref="IProcessorConfiguration.VolumeMinimum"/>.
		/// </summary>
		public int VolumeScaled { get; set; } = 0;

		/// <summary>
		/// Gets or sets the currently set logarithmically (base = <see cref="IProcessorConfiguration.VolumeStepBase"/>)
		/// scaled volume step as per <see cref="IProcessorConfiguration.VolumeStepOffset"/> and
		/// <see cref="IProcessorConfiguration.VolumeStepsMaximum"/>.
		/// </summary>
		public int VolumeStep { get; set; } = 0;

		/// <summary>
		/// Gets or sets the currently set sensitivity in dB.
		/// </summary>
		public int Sensitivity { get; set; } = 0;

		/// <summary>
		/// Gets or sets the currently set scaled sensitivity as per <see cref="IProcessorConfiguration.SensitivityMaximum"/>
		/// and <see cref="IProcessorConfiguration.SensitivityMinimum"/>.
		/// </summary>
		public int SensitivityScaled { get; set; } = 0;

		/// <summary>
		/// Gets or sets the currently set logarithmically (base = <see cref="IProcessorConfiguration.SensitivityStepBase"/>)
		/// scaled sensitivity step as per <see cref="IProcessorConfiguration.SensitivityStepOffset"/> and
		/// <see cref="IProcessorConfiguration.SensitivityStepsMaximum"/>.
		/// </summary>
		public int SensitivityStep { get; set; } = 0;

		/// <summary>
		/// Gets or sets if the battery is empty. If the processor is not receiving power from the battery this info returns false.
		/// </summary>
		public bool BatteryEmpty { get; set; } = false;

		/// <summary>
		/// Gets or sets if the battery is low.
		/// </summary>
		public bool BatteryLow { get; set; } = false;

		/// <summary>
		/// Gets or sets if the monitor output is enabled.
		/// </summary>
		public bool MonitorOutputEnabled { get; set; } = false;

		/// <summary>
		/// Gets or sets if audio streaming over USB is enabled.
		/// </summary>
		public bool AudioStreamingEnabled { get; set; } = false;

		/// <summary>
		/// VolumeScaled and SensitivityScaled are not compared, so two states differing only in
		/// those values count as equal. A null other throws NullReferenceException.
		/// </summary>
		public bool Equals(ProcessorRemoteControlState other)
		{
			// Add any new setting here as well as to ToString and the Clone contract, otherwise
			// changes to it go unnoticed by equality checks.
			return ProcessorInputSelection == other.ProcessorInputSelection
			       && SelectedProgram == other.SelectedProgram
			       && Volume == other.Volume
			       && VolumeStep == other.VolumeStep
			       && Sensitivity == other.Sensitivity
			       && SensitivityStep == other.SensitivityStep
			       && BatteryEmpty == other.BatteryEmpty
			       && BatteryLow == other.BatteryLow
			       && MonitorOutputEnabled == other.MonitorOutputEnabled
			       && AudioStreamingEnabled == other.AudioStreamingEnabled;
		}

		/// <summary>
		/// cloneType is ignored; MemberwiseClone gives a shallow copy, which is a full copy only
		/// while all members are value types or immutable.
		/// </summary>
		public ProcessorRemoteControlState Clone(CloneType cloneType)
		{
			return (ProcessorRemoteControlState)MemberwiseClone();
		}

		/// <summary>
		/// One name = value pair per line, including the scaled values that Equals skips, so logged
		/// states that look different can still compare equal.
		/// </summary>
		public override string ToString()
		{
			return "ProcessorRemoteControlState>\n" +
			       $"{nameof(ProcessorInputSelection)} = {ProcessorInputSelection}\n" +
			       $"{nameof(SelectedProgram)} = {SelectedProgram}\n" +
			       $"{nameof(Volume)} = {Volume}\n" +
			       $"{nameof(VolumeScaled)} = {VolumeScaled}\n" +
			       $"{nameof(VolumeStep)} = {VolumeStep}\n" +
			       $"{nameof(Sensitivity)} = {Sensitivity}\n" +
			       $"{nameof(SensitivityScaled)} = {SensitivityScaled}\n" +
			       $"{nameof(SensitivityStep)} = {SensitivityStep}\n" +
			       $"{nameof(BatteryEmpty)} = {BatteryEmpty}\n" +
			       $"{nameof(BatteryLow)} = {BatteryLow}\n" +
			       $"{nameof(MonitorOutputEnabled)} = {MonitorOutputEnabled}\n" +
			       $"{nameof(AudioStreamingEnabled)} = {AudioStreamingEnabled}\n";
		}
	}
}
