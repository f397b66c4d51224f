/*
 * Immutable battery snapshot: the percentage is always set, while health, remaining time and
 * charging state stay null unless the four-argument constructor supplies them.
 */
using System;
using JetBrains.Annotations;

namespace Welsarex.Priririo.Finetuner.Core.Contracts
{
    [PublicAPI]
    public class BatteryInformation
    {
        private readonly double _percentage;
        private readonly double? _health;
        private readonly bool? _isCharging;
        private readonly TimeSpan? _remainingTime;

        public double Percentage => _percentage;

        public double? Health => _health;

        public bool? IsCharging => _isCharging;

        public TimeSpan? RemainingTime => _remainingTime;

        public BatteryInformation(double percentage)
        {
            _percentage = percentage;
        }

        /// <summary>
        /// Chains to the single-argument constructor for the percentage, then fills the optional
        /// fields, so callers can tell missing data (null) from a reported value.
        /// </summary>
        public BatteryInformation(double percentage, double health, TimeSpan remainingTime, bool isCharging)
            : this(percentage)
        {
            _health = health;
            _remainingTime = remainingTime;
            _isCharging = isCharging;
        }
    }
}
