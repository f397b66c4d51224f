using System;

namespace Finetuner.Services.Hardware.NearFieldSearch
{
	/// <summary>
	/// Progress of a near-field search: the signal strength so far and its normalized value.
	/// </summary>
	public class NearFieldSearchEventArgs : EventArgs
	{
		public NearFieldSearchEventArgs(double normalizedValue, int rssi, int rssiSamples)
		{
			NormalizedValue = normalizedValue;
			Rssi = rssi;
			RssiSamples = rssiSamples;
		}

		public double NormalizedValue { get; }

		public int Rssi { get; }

		public int RssiSamples { get; }
	}
}
