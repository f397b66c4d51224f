/*
 * Carries a FinetunerMedicalDeviceManagerRequestError code along with the message, and optionally
 * an inner exception, so callers can branch on ErrorCode instead of parsing text.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager
{
	/// <summary>
	/// Exception that is raised in an Medical Device Request when errors occur.
	/// </summary>
	public class FinetunerMedicalDeviceManagerRequestException : Exception
	{

		private readonly FinetunerMedicalDeviceManagerRequestError _errorCode;
		public FinetunerMedicalDeviceManagerRequestException(FinetunerMedicalDeviceManagerRequestError errorCode, string message)
			: base(message)
		{
			_errorCode = errorCode;
		}

		public FinetunerMedicalDeviceManagerRequestException(FinetunerMedicalDeviceManagerRequestError errorCode, string message, Exception innerException)
			: base(message, innerException)
		{
			_errorCode = errorCode;
		}

		/// <summary>
		/// Set once by either constructor and fixed afterwards, since the backing field is
		/// readonly.
		/// </summary>
		public FinetunerMedicalDeviceManagerRequestError ErrorCode => _errorCode;
	}
}
