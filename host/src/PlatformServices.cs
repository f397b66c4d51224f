// Stands in for the Android head's platform services (phone devices and OS), done for this machine where they can be.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Local;
using Arendi.BleLibrary.Remote;
using Finetuner.Abstractions;
using Finetuner.Services.Localization;
using Finetuner.Services.PlatformInfo;
using SkiaSharp;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Services;
using Xamarin.Forms;

namespace Finetuner.Host
{
    /// <summary>
    /// The platform services the app asks DependencyService for, done for this machine: real work where
    /// it can be done here (culture, device id, files, fonts, images); plain stand-ins for the phone's
    /// devices (GPS, picture picker, browser, BLE radio through the Arendi stand-in).
    /// </summary>
    public static class PlatformServices
    {
        public static void Register(string dataFolder)
        {
            DependencyService.RegisterSingleton<ILocalize>(new Localize());
            DependencyService.RegisterSingleton<Abstractions.ISettings>(new DeviceSettings(dataFolder));
            DependencyService.RegisterSingleton<IFileSystem>(new FileSystem(dataFolder));
            DependencyService.RegisterSingleton<IFontLoader>(new FontLoader());
            DependencyService.RegisterSingleton<ISaveImage>(new SaveImage(dataFolder));
            DependencyService.RegisterSingleton<IPicturePicker>(new PicturePicker());
            DependencyService.RegisterSingleton<ILocationPermissions>(new LocationPermissions());
            DependencyService.RegisterSingleton<IBrowserLauncher>(new BrowserLauncher());
            DependencyService.RegisterSingleton<IPlatformInfo>(new PlatformInfo());
            DependencyService.RegisterSingleton<ILocationBroadcastsReceiverService>(new LocationBroadcastsReceiver());
            DependencyService.RegisterSingleton<IBluetoothLe>(new BluetoothLe());
            DependencyService.RegisterSingleton<IBluetooth>(new ClassicBluetooth());
            DependencyService.RegisterSingleton<ILoginUiPresenter>(new global::SignIn.LoginUiPresenter());
        }

        private class Localize : ILocalize
        {
            // A phone always reports a language; a machine set to no language (LANG=C) answers English.
            public CultureInfo GetCurrentCultureInfo() =>
                CultureInfo.CurrentUICulture.Name == "" ? CultureInfo.GetCultureInfo("en") : CultureInfo.CurrentUICulture;

            public void SetLocale(CultureInfo ci)
            {
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = ci;
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = ci;
            }
        }

        /// <summary>The device id: made once, then kept in a file.</summary>
        private class DeviceSettings : Abstractions.ISettings
        {
            private readonly string file;

            public DeviceSettings(string dataFolder) => file = Path.Combine(dataFolder, "device-id");

            public string GetGuid()
            {
                if (!File.Exists(file))
                {
                    File.WriteAllText(file, Guid.NewGuid().ToString());
                }
                return File.ReadAllText(file).Trim();
            }
        }

        private class FileSystem : IFileSystem
        {
            private readonly string root;

            public FileSystem(string root) => this.root = root;

            public string GetPathToPlatformSpecificRootDirectory() => root;

            public string ReadDataFromFileOnPath(string fileName, string pathToRootDirectoryOfFile) =>
                File.ReadAllText(Path.Combine(pathToRootDirectoryOfFile, fileName));
        }

        private class FontLoader : IFontLoader
        {
            public SKTypeface LoadAsSkiaFont(string name) => SKTypeface.FromFamilyName(name) ?? SKTypeface.Default;
        }

        /// <summary>Pictures kept in the app's folder; resizing fits them into 512 x 512 pixels.</summary>
        private class SaveImage : ISaveImage
        {
            private const int MaximumSide = 512;
            private readonly string folder;

            public SaveImage(string dataFolder) => folder = Path.Combine(dataFolder, "images");

            public string GetFilePath(string filename) => Path.Combine(folder, filename);

            public string SavePicture(string filename, byte[] img)
            {
                Directory.CreateDirectory(folder);
                var path = GetFilePath(filename);
                File.WriteAllBytes(path, img);
                return path;
            }

            public byte[] ResizeImage(byte[] img)
            {
                using (var bitmap = SKBitmap.Decode(img))
                {
                    var scale = Math.Min(1.0, (double)MaximumSide / Math.Max(bitmap.Width, bitmap.Height));
                    var info = new SKImageInfo(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)));
                    using (var resized = bitmap.Resize(info, SKFilterQuality.Medium))
                    using (var image = SKImage.FromBitmap(resized))
                    {
                        return image.Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();
                    }
                }
            }
        }

        /// <summary>The phone's picture gallery is a device: nothing is picked here.</summary>
        private class PicturePicker : IPicturePicker
        {
            public Task<byte[]> GetImageStreamAsync() => Task.FromResult<byte[]>(null);
        }

        /// <summary>This machine has no GPS.</summary>
        private class LocationPermissions : ILocationPermissions
        {
            public bool AreAllLocationAcquieringConditionsFulfiled() => false;

            public bool IsGpsEnabled() => false;

            public bool IsLocationPermissionGrantedForApp() => false;
        }

        /// <summary>No browser here: the address is written out.</summary>
        private class BrowserLauncher : IBrowserLauncher
        {
            public Task OpenWebSiteAsync(Uri uri)
            {
                Console.WriteLine($"open: {uri}");
                return Task.CompletedTask;
            }
        }

        private class PlatformInfo : IPlatformInfo
        {
            public Platform Platform => Platform.Android;

            public PlatformVersion Version => new PlatformVersion(Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor);

            // The Android head's BLE radio serves the hearing-aid profile (010's BluetoothProfile).
            public bool SupportsHearingAids => true;
        }

        /// <summary>The location switch never changes here.</summary>
        private class LocationBroadcastsReceiver : Service, ILocationBroadcastsReceiverService
        {
            public event EventHandler<LocationBroadcastReceiverEventArgs> LocationBrodcastReceived;
        }

        /// <summary>The phone's BLE radio, over the Arendi stand-in's central.</summary>
        private class BluetoothLe : Service, IBluetoothLe
        {
            public RunningPlatform RunningPlatform => RunningPlatform.Android;

            public ICentral Central => CentralFactory.GetCentral();

            public Task UpdateConnectionPriorityAsync(IPeripheral peripheral, ConnectionPriority connectionPriority, int timeout = 2000, CancellationToken cancellationToken = default) =>
                Task.CompletedTask;

            public void UpdateConnectionPriority(IPeripheral peripheral, ConnectionPriority connectionPriority, int timeout = 2000, CancellationToken cancellationToken = default)
            {
            }

            public Task<IEnumerable<Uuid>> GetConnectedDevicesAsync(BluetoothProfile bluetoothProfile) =>
                Task.FromResult<IEnumerable<Uuid>>(new Uuid[0]);
        }

        /// <summary>
        /// The phone's classic Bluetooth: the same radio as the central (on when it is on), no paired
        /// device (AudioLink) here; it can't be switched from here.
        /// </summary>
        private class ClassicBluetooth : Service, IBluetooth, IBluetoothAdapterController, IEndpointsManager
        {
            public IEnumerable<Type> SupportedEndpointTypes => new[] { typeof(IBluetoothDevice) };

            public bool AdapterEnabled => CentralFactory.GetCentral().IsEnabled();

            public event EventHandler<AdapterStateEventArgs> AdapterStateChanged;

            public Task<bool> EnableAdapter() => Task.FromResult(AdapterEnabled);

            public Task<bool> DisableAdapter() => Task.FromResult(false);

            public Task<IEnumerable<IEndpoint>> GetAvailableEndpointsAsync(CancellationToken cancellationToken = default) =>
                Task.FromResult<IEnumerable<IEndpoint>>(new IEndpoint[0]);

            public void Dispose()
            {
            }
        }
    }
}
