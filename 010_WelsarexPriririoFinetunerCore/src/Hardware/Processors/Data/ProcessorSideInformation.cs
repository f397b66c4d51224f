/*
 * Change-notifying holder of one processor's side; the setter raises OnPropertyChanged only when
 * the value differs, and Clone returns a shallow copy typed as the interface.
 */
using Welsarex.Core;
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
	public class ProcessorSideInformation : BaseModel, IProcessorSideInformation
	{
		private ProcessorSide _side;

		public IData Clone(CloneType cloneType) => (IProcessorSideInformation) MemberwiseClone();

		public ProcessorSide Side
		{
			get { return _side; }
			set
			{
				if (_side == value) return;
				_side = value;
				OnPropertyChanged("Side");
			}
		}

		public override string ToString()
		{
			return  $"{nameof(Side)}: {Side}";
		}
	}
}
