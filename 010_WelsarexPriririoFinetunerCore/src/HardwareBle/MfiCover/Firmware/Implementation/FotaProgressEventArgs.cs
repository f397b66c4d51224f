/*
 * Immutable progress snapshot holding a position out of a total, the current update step, and an
 * optional throughput that defaults to 0.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
    using System;

    public class FotaProgressEventArgs : EventArgs
    {
        private readonly int _current;
        private readonly int _total;
        /// <summary>
        /// FotaUpdate fills this with its per-second rate: the change in Current over one second,
        /// divided by 1024.
        /// </summary>
        private readonly double _throughput;
        private readonly FotaUpdateStep _step;

        public int Current
        {
            get
            {
                return _current;
            }
        }

        public int Total
        {
            get
            {
                return _total;
            }
        }

        public double Throughput
        {
            get
            {
                return _throughput;
            }
        }

        public FotaUpdateStep Step
        {
            get
            {
                return _step;
            }
        }

        /// <summary>
        /// FotaUpdate raises one of these with 0 of 0 at the FirmwareInfo step, before connecting.
        /// </summary>
        public FotaProgressEventArgs(int current, int total, FotaUpdateStep step, double throughput = 0)
        {
            _current = current;
            _total = total;
            _throughput = throughput;
            _step = step;
        }
    }
}
