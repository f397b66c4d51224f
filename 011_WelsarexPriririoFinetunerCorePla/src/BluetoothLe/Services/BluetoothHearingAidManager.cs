/*
 * Lists connected hearing aids through Android's profile proxy. The constructor asks the default
 * adapter for a HearingAid profile proxy, which Android delivers later to the nested listener. The
 * listener stores the proxy on connect and clears it on disconnect. GetConnectedDevices reads
 * whichever proxy is current, so a call made before the proxy arrives, or after it is lost,
 * returns an empty list.
 */
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.BluetoothLe.Services
{
    public class BluetoothHearingAidManager
    {
        private readonly BluetoothProfileServiceListener bluetoothProfileServiceListener = new BluetoothProfileServiceListener();

        public BluetoothHearingAidManager(Context context)
        {
            try
            {
                // Any failure requesting the proxy is swallowed, leaving the listener's proxy
                // null.
                BluetoothAdapter.DefaultAdapter.GetProfileProxy(context, bluetoothProfileServiceListener, ProfileType.HearingAid);
            }
            catch (Exception)
            { }
        }

        public Task<IEnumerable<BluetoothDevice>> GetConnectedDevices()
        {
            // Below API level 29 this throws instead of returning an empty list.
            if ((int)Build.VERSION.SdkInt < 29)
                throw new InvalidOperationException("Getting connected hearing aids is not supported in this Android version.");

            // Extract hearing aid proxy.
            var hearingAidProxy = bluetoothProfileServiceListener.HearingAidProxy;
            var connectedDevices = hearingAidProxy != null ? hearingAidProxy.ConnectedDevices.AsEnumerable() : new List<BluetoothDevice>();
            return Task.FromResult(connectedDevices);
        }

        private class BluetoothProfileServiceListener : Java.Lang.Object, IBluetoothProfileServiceListener
        {
            public IBluetoothProfile HearingAidProxy { get; private set; }

            public void OnServiceConnected([GeneratedEnum] ProfileType profile, IBluetoothProfile proxy)
            {
                HearingAidProxy = proxy;
            }

            public void OnServiceDisconnected([GeneratedEnum] ProfileType profile)
            {
                HearingAidProxy = null;
            }
        }
    }
}
