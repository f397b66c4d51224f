/*
 * Holds per-channel processing settings for twelve channels, plus six subband splitting values,
 * and fills all of them with defaults on construction.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class ChannelProcessingMetadata
	{
		#region Constructors

		public ChannelProcessingMetadata()
		{
			DesiredEnvelopeRate = new uint[12];
			ChannelOperationMode = new CpChannelOperationMode[12];
			GatingOperationMode = new CpGatingOperationMode[12];
			// Jagged array with twelve rows of eight doubles; the loop below allocates each row,
			// so no row is left null.
			ChannelSpecificSamplingSequence = new double[12][];

			for (var i = 0; i < ChannelSpecificSamplingSequence.Length; i++)
			{
				ChannelSpecificSamplingSequence[i] = new double[8];
			}

			NrSubbandSplitting = new uint[6];
			#region Set CP to defaults

			// Every channel starts with envelope rate 20000, Env channel mode and gating Off, and
			// all eight sampling sequence values at 0.0.
			for (var i = 0; i < 12; i++)
			{
				DesiredEnvelopeRate[i] = 20000;
				ChannelOperationMode[i] = CpChannelOperationMode.Env;
				GatingOperationMode[i] = CpGatingOperationMode.Off;
				for (var j = 0; j < 8; j++)
				{
					ChannelSpecificSamplingSequence[i][j] = 0.0;
				}
			}

			// All six subband splitting values start at 0.
			for (var i = 0; i < 6; i++)
			{
				NrSubbandSplitting[i] = 0;
			}

			#endregion
		}

		#endregion Constructors

		#region Properties

		public uint[] DesiredEnvelopeRate { get; set; }

		public CpChannelOperationMode[] ChannelOperationMode { get; set; }

		public CpGatingOperationMode[] GatingOperationMode { get; set; }

		public double[][] ChannelSpecificSamplingSequence { get; set; }

		public uint[] NrSubbandSplitting { get; set; }
		
		#endregion Properties
	}
}
