namespace Welsarex.Core.Diagnostics.Events
{
    using System;

    /// <summary>
    /// Enumeration of the set of security flags that may be attached to a log event
    /// </summary>
    [Flags]
    public enum SecurityFlags
    {
        /// <summary>
        /// This log message and data associated is public and will not contribute to problems.
        /// </summary>
        Public = 0,

        /// <summary>
        /// This log message and data associated may contain medical information and should
        /// not be sent to test teams.
        /// </summary>
        MedicalData = 0x01,

        /// <summary>
        /// This log message and data may contain identifiable personal data that should not
        /// be sent to test teams.
        /// </summary>
        PersonalData = 0x02
    }
}
