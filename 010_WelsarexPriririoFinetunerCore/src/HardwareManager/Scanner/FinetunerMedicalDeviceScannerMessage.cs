using System.Collections.Concurrent;
using System.Linq;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner
{
	/// <summary>
	/// A message that is emitted by the medical device scanner in events that describes the current state of the device manager.
	/// </summary>
	public class FinetunerMedicalDeviceScannerMessage
	{
		/// <summary>
		/// Status of message.
		/// </summary>
		public FinetunerMedicalDeviceScannerStatus Status;


		/// <summary>
		/// The property below reads and writes this field directly, with no copying or validation.
		/// </summary>
		object[] _parameters;
		/// <summary>
		/// Parameters dedicated for the status.
		/// </summary>
		public object[] Parameters { set => _parameters = value; get => _parameters; }

		public override string ToString()
		{
			// A null Parameters array prints as an empty list. Otherwise each entry's own ToString
			// is joined with commas.
			return $"{nameof(FinetunerMedicalDeviceScannerMessage)}: (Status = {Status}, Parameters = {(Parameters != null ? string.Join(", ", Parameters.Select(o => o.ToString())) : string.Empty)})";
		}
	}

}
