/*
 * Change-notifying model of a processor's type, id, serial number and revision. Each setter
 * returns early when the value is unchanged, so OnPropertyChanged fires only on a real change.
 * Clone is a shallow MemberwiseClone, which shares the serial number string with the original.
 */
using Welsarex.Core;
using Welsarex.Core.Data;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
	public class ProcessorDeviceInformation : BaseModel, IProcessorDeviceInformation
	{
		private ProcessorType _type;
		private int _id;
		private string _serialNumber;
		private int _revision;

		public IData Clone(CloneType cloneType) => (IProcessorDeviceInformation) MemberwiseClone();

		public ProcessorType Type
		{
			get { return _type; }
			set
			{
				if (_type == value) return;
				_type = value;
				OnPropertyChanged("Type");
			}
		}

		public int Id
		{
			get { return _id; }
			set
			{
				if (_id == value) return;
				_id = value;
				OnPropertyChanged("Id");
			}
		}

		public string SerialNumber
		{
			get { return _serialNumber; }
			set
			{
				// Ordinal comparison in which two nulls count as equal, so setting null over null
				// raises no event.
				if (string.Equals(_serialNumber, value)) return;
				_serialNumber = value;
				OnPropertyChanged("SerialNumber");
			}
		}

		public int Revision
		{
			get { return _revision; }
			set
			{
				if (_revision == value) return;
				_revision = value;
				OnPropertyChanged("Revision");
			}
		}

		public override string ToString()
		{
			return
				"" +
				$"{nameof(Type)}: {Type}, " +
				$"{nameof(Id)}: {Id}, " +
				$"{nameof(SerialNumber)}: {SerialNumber}, " +
				$"{nameof(Revision)}: {Revision}"
				;
		}
	}
}
