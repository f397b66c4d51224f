/*
 * Change-notifying set of flags stating which remote control actions a processor accepts: volume
 * and sensitivity changes, a reset of both to defaults, input selection among microphone, telecoil
 * and their mix, and switching to programs one to four, plus whether an external control module
 * handles user controls. Each flag is independent, and its setter raises OnPropertyChanged with
 * the property's name only when the value actually changes.
 */
using System.Runtime.Serialization;
using Welsarex.Core;
using Welsarex.Core.Data;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
	[DataContract]
	public class ProcessorEnabledRemoteControlCommands : BaseModel, IProcessorEnabledRemoteControlCommands
	{
		/// <summary>
		/// Whether user controls go through an external control module; the class stores it
		/// alongside the other flags without checking them against it.
		/// </summary>
		private bool _isExternalControlModuleUsedForUserControls;
		private bool _isSetVolumeEnabled;
		private bool _isSetSensitivityEnabled;
		private bool _isSetVolumeAndSensitivityToDefaultValuesEnabled;
		private bool _isActivateMicrophoneEnabled;
		private bool _isActivateTelecoilEnabled;
		private bool _isActivateMicrophoneTelecoilMixEnabled;
		private bool _isSwitchToProgramNo1Enabled;
		private bool _isSwitchToProgramNo2Enabled;
		private bool _isSwitchToProgramNo3Enabled;
		private bool _isSwitchToProgramNo4Enabled;

		/// <summary>
		/// Shallow copy; since every field is a bool, the copy shares nothing with the original,
		/// and making it raises no change events.
		/// </summary>
		public IData Clone(CloneType cloneType) => (IProcessorEnabledRemoteControlCommands) MemberwiseClone();

		public bool IsExternalControlModuleUsedForUserControls
		{
			get { return _isExternalControlModuleUsedForUserControls; }
			set
			{
				// The equality guard stops a binding that writes back the same value from raising
				// a change event.
				if (_isExternalControlModuleUsedForUserControls == value) return;
				_isExternalControlModuleUsedForUserControls = value;
				// The literal must match the property name exactly, because listeners identify the
				// changed property by this string.
				OnPropertyChanged("IsExternalControlModuleUsedForUserControls");
			}
		}

		public bool IsSetVolumeEnabled
		{
			get { return _isSetVolumeEnabled; }
			set
			{
				if (_isSetVolumeEnabled == value) return;
				_isSetVolumeEnabled = value;
				OnPropertyChanged("IsSetVolumeEnabled");
			}
		}

		public bool IsSetSensitivityEnabled
		{
			get { return _isSetSensitivityEnabled; }
			set
			{
				if (_isSetSensitivityEnabled == value) return;
				_isSetSensitivityEnabled = value;
				OnPropertyChanged("IsSetSensitivityEnabled");
			}
		}

		/// <summary>
		/// Tracks whether the combined reset of volume and sensitivity is allowed, separately from
		/// the two individual set commands above.
		/// </summary>
		public bool IsSetVolumeAndSensitivityToDefaultValuesEnabled
		{
			get { return _isSetVolumeAndSensitivityToDefaultValuesEnabled; }
			set
			{
				if (_isSetVolumeAndSensitivityToDefaultValuesEnabled == value) return;
				_isSetVolumeAndSensitivityToDefaultValuesEnabled = value;
				OnPropertyChanged("IsSetVolumeAndSensitivityToDefaultValuesEnabled");
			}
		}

		/// <summary>
		/// The microphone, telecoil and mixed-input flags are stored independently; nothing here
		/// prevents all three from being true at once.
		/// </summary>
		public bool IsActivateMicrophoneEnabled
		{
			get { return _isActivateMicrophoneEnabled; }
			set
			{
				if (_isActivateMicrophoneEnabled == value) return;
				_isActivateMicrophoneEnabled = value;
				OnPropertyChanged("IsActivateMicrophoneEnabled");
			}
		}

		public bool IsActivateTelecoilEnabled
		{
			get { return _isActivateTelecoilEnabled; }
			set
			{
				if (_isActivateTelecoilEnabled == value) return;
				_isActivateTelecoilEnabled = value;
				OnPropertyChanged("IsActivateTelecoilEnabled");
			}
		}

		public bool IsActivateMicrophoneTelecoilMixEnabled
		{
			get { return _isActivateMicrophoneTelecoilMixEnabled; }
			set
			{
				if (_isActivateMicrophoneTelecoilMixEnabled == value) return;
				_isActivateMicrophoneTelecoilMixEnabled = value;
				OnPropertyChanged("IsActivateMicrophoneTelecoilMixEnabled");
			}
		}

		/// <summary>
		/// One flag per program slot, numbered one to four; each raises its own change
		/// notification.
		/// </summary>
		public bool IsSwitchToProgramNo1Enabled
		{
			get { return _isSwitchToProgramNo1Enabled; }
			set
			{
				if (_isSwitchToProgramNo1Enabled == value) return;
				_isSwitchToProgramNo1Enabled = value;
				OnPropertyChanged("IsSwitchToProgramNo1Enabled");
			}
		}

		public bool IsSwitchToProgramNo2Enabled
		{
			get { return _isSwitchToProgramNo2Enabled; }
			set
			{
				if (_isSwitchToProgramNo2Enabled == value) return;
				_isSwitchToProgramNo2Enabled = value;
				OnPropertyChanged("IsSwitchToProgramNo2Enabled");
			}
		}

		public bool IsSwitchToProgramNo3Enabled
		{
			get { return _isSwitchToProgramNo3Enabled; }
			set
			{
				if (_isSwitchToProgramNo3Enabled == value) return;
				_isSwitchToProgramNo3Enabled = value;
				OnPropertyChanged("IsSwitchToProgramNo3Enabled");
			}
		}

		public bool IsSwitchToProgramNo4Enabled
		{
			get { return _isSwitchToProgramNo4Enabled; }
			set
			{
				if (_isSwitchToProgramNo4Enabled == value) return;
				_isSwitchToProgramNo4Enabled = value;
				OnPropertyChanged("IsSwitchToProgramNo4Enabled");
			}
		}

		/// <summary>
		/// Produces one comma-separated line listing all eleven flags in declaration order.
		/// </summary>
		public override string ToString()
		{
			return
				"" +
				$"{nameof(IsExternalControlModuleUsedForUserControls)}: {IsExternalControlModuleUsedForUserControls}, " +
				$"{nameof(IsSetVolumeEnabled)}: {IsSetVolumeEnabled}, " +
				$"{nameof(IsSetSensitivityEnabled)}: {IsSetSensitivityEnabled}, " +
				$"{nameof(IsSetVolumeAndSensitivityToDefaultValuesEnabled)}: {IsSetVolumeAndSensitivityToDefaultValuesEnabled}, " +
				$"{nameof(IsActivateMicrophoneEnabled)}: {IsActivateMicrophoneEnabled}, " +
				$"{nameof(IsActivateTelecoilEnabled)}: {IsActivateTelecoilEnabled}, " +
				$"{nameof(IsActivateMicrophoneTelecoilMixEnabled)}: {IsActivateMicrophoneTelecoilMixEnabled}, " +
				$"{nameof(IsSwitchToProgramNo1Enabled)}: {IsSwitchToProgramNo1Enabled}, " +
				$"{nameof(IsSwitchToProgramNo2Enabled)}: {IsSwitchToProgramNo2Enabled}, " +
				$"{nameof(IsSwitchToProgramNo3Enabled)}: {IsSwitchToProgramNo3Enabled}, " +
				$"{nameof(IsSwitchToProgramNo4Enabled)}: {IsSwitchToProgramNo4Enabled}"
				;
		}
	}
}
