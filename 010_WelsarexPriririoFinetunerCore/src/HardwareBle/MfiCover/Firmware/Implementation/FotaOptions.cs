/*
 * Mutable settings for a firmware update: callbacks for rebooting into the bootloader and for
 * finding the device again, a force flag, a delay after disconnect, and link-security choices.
 * FotaUpdate.Run fills in the first four and passes the object to UpdateSetup.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
    using System;
    using System.Threading;
    using Arendi.BleLibrary.Remote;

    public class FotaOptions
    {
        private Action<IPeripheral> _rebootToBootloaderFunc;
        /// <summary>
        /// Takes the previous peripheral and a cancellation token and returns the peripheral to
        /// continue with. FotaUpdate passes its own findDevice argument here, which may be null.
        /// </summary>
        private Func<IPeripheral, CancellationToken, IPeripheral> _searchDeviceFunc;
        private bool _forceUpdate;
        private int _delayAfterDisconnect;

        public Action<IPeripheral> RebootToBootloaderFunc
        {
            get
            {
                return _rebootToBootloaderFunc;
            }
            set
            {
                _rebootToBootloaderFunc = value;
            }
        }

        public Func<IPeripheral, CancellationToken, IPeripheral> SearchDeviceFunc
        {
            get
            {
                return _searchDeviceFunc;
            }
            set
            {
                _searchDeviceFunc = value;
            }
        }

        public bool ForceUpdate
        {
            get
            {
                return _forceUpdate;
            }
            set
            {
                _forceUpdate = value;
            }
        }

        /// <summary>
        /// A plain integer with no unit enforced here; FotaUpdate.Run sets it to 30.
        /// </summary>
        public int DelayAfterDisconnect
        {
            get
            {
                return _delayAfterDisconnect;
            }
            set
            {
                _delayAfterDisconnect = value;
            }
        }

        // Applied to the central's security manager before the update connects.
        public bool SecurityBondingSupported { get; set; }
        /// <summary>
        /// Defaults to no input/output capability unless it is assigned.
        /// </summary>
        public Arendi.BleLibrary.Local.IoCapabilities SecurityIoCapabilities { get; set; } = Arendi.BleLibrary.Local.IoCapabilities.None;
        public bool SecurityMitm { get; set; }

        // Whether and how long (ms) to encrypt the link before rebooting into the bootloader.
        public bool RebootEncryption { get; set; }
        /// <summary>
        /// Defaults to 10000 ms, which is ten seconds.
        /// </summary>
        public int RebootEncryptionTimeout { get; set; } = 10000;
    }
}
