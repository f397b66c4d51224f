using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.Modules;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

/// <summary>
/// Representation of a DSP system.
/// </summary>
public partial class DspSystemBankParameterSet : Bank
{
	/// <summary>
	/// Creates the DSP system with signal routing and processing based on the provided metadata.
	/// </summary>
	/// <param name="metadata"><see cref="DspSystemBankMetadata"/> to build the DSP system with.</param>
	public DspSystemBankParameterSet(
		DspSystemBankMetadata metadata
		)
		: this()
	{

		#region Assembly of processing chain

		// Defaults

		DspSystemDefaultsModule.Assemble(
			metadata.Defaults,
			this);

		// Input expansion

		DspSystemInputExpanderModule.Assemble(
			metadata.InputExpander,
			this);

		// Beamforming

		DspSystemBeamFormingModule.Assemble(
			metadata.Defaults,
			this);
		
		// Data logging

		DspSystemDataLoggingModule.Assemble(
			metadata.DataLogging,
			metadata.Defaults,
			metadata.AcousticMechanicalStimulation,
			this);

		// Acoustic-mechanical stimulation

		DspSystemAcousticMechanicalStimulationModule.Assemble(
			metadata.AcousticMechanicalStimulation,
			metadata.Defaults,
			this);

		// Signal classification

		DspSystemSignalClassificationModule.Assemble(
			metadata.SignalClassification,
			this);
		#endregion
	}
}
