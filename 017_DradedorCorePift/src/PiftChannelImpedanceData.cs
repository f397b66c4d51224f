/*
 * Pairs a status text with an impedance text for one channel, read with Parse and written with
 * ToString in the form status:impedance, plus status flags and a disabled marker that start as
 * None and false.
 */
using System;

namespace Dradedor.Core.Pift
{
    public struct PiftChannelImpedanceData
    {
        public string Status { get; set; }

        public ChannelImpedanceStatusFlags ChannelStatus { get; set; }

        public bool DisabledButOk { get; set; }

        public string Impedance { get; set; }

        public PiftChannelImpedanceData(string status, string impedance)
        {
            Status = status;
            Impedance = impedance;

            ChannelStatus = ChannelImpedanceStatusFlags.None;
            DisabledButOk = false;
        }

        /// <summary>
        /// Only Status and Impedance take part in equality; values that differ just in
        /// ChannelStatus or DisabledButOk compare equal.
        /// </summary>
        public static bool operator ==(PiftChannelImpedanceData a, PiftChannelImpedanceData b)
        {
            return a.Status == b.Status
                && a.Impedance == b.Impedance;
        }

        public static bool operator !=(PiftChannelImpedanceData a, PiftChannelImpedanceData b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is PiftChannelImpedanceData))
            {
                return false;
            }

            return (PiftChannelImpedanceData)obj == this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Splits on every colon and needs exactly two parts: "A:B" parses, while "A:B:C" or "AB"
        /// throw ArgumentException; ":" gives two empty strings and is accepted.
        /// </summary>
        public static PiftChannelImpedanceData Parse(string str)
        {
            string[] splittedValue = str.Split(":".ToCharArray());
            if (splittedValue.Length != 2)
            {
                throw new ArgumentException("The parsed channel impedance data has not of the correct length.");
            }

            return new PiftChannelImpedanceData(splittedValue[0], splittedValue[1]);
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", Status, Impedance);
        }
    }
}
