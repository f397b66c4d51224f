/*
 * Change-notifying model of patient and implant details kept on a processor: id, names, ear side,
 * surgery date, implant serial and implant type. Setters skip unchanged values before raising
 * OnPropertyChanged with the property's name. Clone returns a shallow MemberwiseClone, and every
 * field is either a value type or an immutable string.
 */
using System;
using Welsarex.Core;
using Welsarex.Core.Data;
using Dradedor.Core.CommonTypes;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
	public class ProcessorPatientInformation : BaseModel, IProcessorPatientInformation
	{
		private Guid _id;
		private string _firstName;
		private string _lastName;
		private EarSide _earSide;
		private DateTime _surgeryDate;
		private string _implantSerial;
		private ImplantType _implantType;

		public IData Clone(CloneType cloneType) => (IProcessorPatientInformation) MemberwiseClone();

		public Guid Id
		{
			get { return _id; }
			set
			{
				if (_id == value) return;
				_id = value;
				OnPropertyChanged("Id");
			}
		}

		public string FirstName
		{
			get { return _firstName; }
			set
			{
				// Null and null compare equal here, so clearing a name that is already null raises
				// nothing.
				if (string.Equals(_firstName, value)) return;
				_firstName = value;
				OnPropertyChanged("FirstName");
			}
		}

		public string LastName
		{
			get { return _lastName; }
			set
			{
				if (string.Equals(_lastName, value)) return;
				_lastName = value;
				OnPropertyChanged("LastName");
			}
		}

		public EarSide EarSide
		{
			get { return _earSide; }
			set
			{
				if (_earSide == value) return;
				_earSide = value;
				OnPropertyChanged("EarSide");
			}
		}

		public DateTime SurgeryDate
		{
			get { return _surgeryDate; }
			set
			{
				// DateTime equality compares ticks only, so the same instant with a different Kind
				// counts as unchanged and raises no event.
				if (_surgeryDate == value) return;
				_surgeryDate = value;
				OnPropertyChanged("SurgeryDate");
			}
		}

		public string ImplantSerial
		{
			get { return _implantSerial; }
			set
			{
				if (string.Equals(_implantSerial, value)) return;
				_implantSerial = value;
				OnPropertyChanged("ImplantSerial");
			}
		}

		public ImplantType ImplantType
		{
			get { return _implantType; }
			set
			{
				if (_implantType == value) return;
				_implantType = value;
				OnPropertyChanged("ImplantType");
			}
		}

		public override string ToString()
		{
			// Each field goes on its own CRLF-separated line, with no break after the last, unlike
			// the single-line text of the other processor models.
			return
				"" +
				$"{nameof(Id)}: {Id}" + "\r\n" +
				$"{nameof(FirstName)}: {FirstName}" + "\r\n" +
				$"{nameof(LastName)}: {LastName}" + "\r\n" +
				$"{nameof(EarSide)}: {EarSide}" + "\r\n" +
				$"{nameof(SurgeryDate)}: {SurgeryDate}" + "\r\n" +
				$"{nameof(ImplantSerial)}: {ImplantSerial}" + "\r\n" +
				$"{nameof(ImplantType)}: {ImplantType}"
				;
		}
	}
}
