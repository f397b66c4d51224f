using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Finetuner;
using Finetuner.BackendReplacement;
using Finetuner.Controls;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Welsarex.Core;
using Finetuner.Services.Geolocation;
using Finetuner.ViewModels;
using Finetuner.ViewModels.DeviceFinder;
using Finetuner.ViewModels.Wizard;
using Finetuner.Views;
using Finetuner.Views.Device_Finder;
using Finetuner.Views.Wizard;
using Microsoft.AspNetCore.Builder;
using Welsarex.Asgard.Backend.ApiClient.HttpApiClient;
using DeviceLocation = Welsarex.Asgard.Backend.Models.DTO.DeviceLocation;
using BackendDevice = Welsarex.Asgard.Backend.Models.DTO.MedicalDevice;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;
using MedicalDevice = Finetuner.Models.MedicalDevice;
using RestService = Finetuner.Services.DataStorage.RestService.RestService;

public class DeviceFinderTests
{
    static readonly Uri BackendUri = new Uri(SignedIn.Url);

    /// <summary>
    /// hoursAgo moves the timestamp back, so the smaller value is the newer place.
    /// </summary>
    static DeviceLocation At(long device, long owner, double lat, double lon, double hoursAgo) => new DeviceLocation
    { DeviceId = device, DeviceOwnerUserId = owner, Latitude = lat, Longitude = lon, Timestamp = DateTime.UtcNow.AddHours(-hoursAgo) };

    static MedicalDevice Processor(long id, long owner, Side side) => new MedicalDevice
    { Id = id, OwnerId = owner, Name = "SONNET 2 " + side, Side = side, Type = MedicalDeviceType.Processor, ProcessorType = Finetuner.Models.ProcessorType.Opus4 };

    /// <summary>
    /// Sorting the tuples, by latitude then longitude, makes the comparison independent of pin
    /// order.
    /// </summary>
    static IEnumerable<(double, double)> Places(IEnumerable<ExtendedPin> pins) => pins.Select(p => (p.Position.Latitude, p.Position.Longitude)).OrderBy(p => p);

    [Fact]
    public void Demo_DeviceFinderFromTheDrawer_ShowsEachDeviceAtItsNewestPlace()
    {
        SignedIn.StartBackend();
        var run = AppRun.Start();
        run.Run(((WelcomeViewModel)run.WaitFor<WelcomePage>().BindingContext).OpenDemoModeCommand);
        run.Confirm();
        // Pairing is another job: the wizard is left, the demo user gets two processors and the demo service stores
        // their places, as the remote control does on connecting.
        var wizard = (ProcessorsViewModel)run.WaitFor<ProcessorsPage>().BindingContext;
        // The cancel command becomes usable only once the processors page is ready.
        run.Until(() => wizard.CancelCommand.CanExecute(null), "the processors page");
        run.Run(wizard.CancelCommand);
        run.Confirm();
        run.Until(() => !(run.Top is ProcessorsPage), "the wizard to close");
        var user = Settings.MainUser;
        user.MedicalDevices.Add(Processor(11, user.Id, Side.Left));
        user.MedicalDevices.Add(Processor(12, user.Id, Side.Right));
        Settings.MainUser = user;
        // Clearing the stored places first leaves only the demo service's places for devices 11
        // and 12.
        Settings.DevicesLocation = null;
        App.DemoServices.FindService<IGeolocationService>().StoreLocation(user.Id, new List<long> { 11, 12 }).Wait();
        // An extra place for device 11, five hours old: the pins asserted below must not show it.
        Settings.DevicesLocation = Settings.DevicesLocation.Append(At(11, user.Id, 48.2082, 16.3738, 5)).ToList();

        var drawer = (DrawerViewModel)((MasterDetailPage)Application.Current.MainPage).Master.BindingContext;
        // The drawer's selection is changed on the main thread, as a tap would change it.
        Device.BeginInvokeOnMainThread(() => drawer.SelectedMenuItem = drawer.MenuItems.First(i => i.TargetPageType == typeof(DeviceFinderPage)));
        var page = run.WaitFor<DeviceFinderPage>();
        var map = page.FindByName<ExtendedMap>("CustomMap");
        var vm = (DeviceFinderViewModel)page.BindingContext;
        run.Until(() => map.CurrentlyShownPins?.Count > 0 && !vm.IsBusy, "pins");

        Assert.Equal(new[] { (47.2627200, 11.3740370), (47.2635743, 11.3968435) }, Places(map.CurrentlyShownPins));
        // The map is centred between the two pins: (47.2635743 + 47.2627200) / 2 = 47.26314715,
        // checked to 6 places.
        Assert.Equal((47.2635743 + 47.2627200) / 2, map.VisibleRegion.Center.Latitude, 6);
        Assert.True(map.IsVisible);
        // Demo mode has no position of its own: the map just shows none.
        Assert.False(map.IsShowingUser);
        // Demo mode shows no error above the map.
        Assert.False(vm.IsSubLevelErrorVisible);

        // The left pin is the one at 11.3740370; the other pin is at 11.3968435.
        var left = map.CurrentlyShownPins.Single(p => p.Position.Longitude < 11.38);
        map.SendPinClicked(left.UniqueId, left.Position);
        Assert.True(vm.IsCalloutCardVisible);
        // The callout lists the one processor of the tapped pin, named "SONNET 2 " plus its side.
        Assert.Equal("SONNET 2 Left", vm.Items.Single().Title);
    }

    [Fact]
    public void Backend_LinkedDeviceLocations_NewestPerDeviceWinsAndIsSynced_NoGpsShowsItsReason()
    {
        SignedIn.StartBackend();
        var run = AppRun.Start();
        // Awaits go on on the app's main thread, pumped here.
        var test = Linked();
        // The task is not awaited: its continuations run on the main thread, which run.Until
        // pumps. GetResult then rethrows any assertion failure from it.
        run.Until(() => test.IsCompleted, "the device finder");
        test.GetAwaiter().GetResult();
    }

    static async Task Linked()
    {
        // Sign-in is another job: the user signs in on the backend replacement directly and becomes the app's user.
        var client = new HttpClientFactory(BackendUri.GetLeftPart(UriPartial.Authority) + "/api/Finetuner/2.0.4", new HttpClientHandler(), true).GetClient();
        (client.ApiKey, client.Udid) = ("YOUR_API_KEY", "finder-phone");
        // The key and device id are only what the backend replacement accepts from this client.
        var login = await client.User.Login("finder@example.com", 3);
        // The app's RestService gets the same key, so the app acts as this user.
        client.UserKey = RestService.Instance.Client.UserKey = login.AccessKey;
        var id = login.AppUser.User.Id;
        var a = await client.User.AddMedicalDeviceToUser(id, new BackendDevice { SerialNumber = "F-A", DeviceType = Welsarex.Asgard.Backend.Models.Common.MedicalDeviceType.Sonnet });
        var b = await client.User.AddMedicalDeviceToUser(id, new BackendDevice { SerialNumber = "F-B", DeviceType = Welsarex.Asgard.Backend.Models.Common.MedicalDeviceType.Sonnet });
        // The backend holds a two-hour-old place for a. The app holds a one-hour-old place for a
        // and a three-hour-old place for b.
        await client.User.SetDeviceLocation(id, At(a.Id, id, 47.0, 11.0, 2));
        var user = new FinetunerUser { Id = id, FirstName = "Fay" };
        user.MedicalDevices.Add(Processor(a.Id, id, Side.Left));
        user.MedicalDevices.Add(Processor(b.Id, id, Side.Right));
        Settings.MainUser = user;
        Settings.DevicesLocation = new[] { At(a.Id, id, 47.1, 11.1, 1), At(b.Id, id, 47.5, 11.5, 3) };

        var vm = new DeviceFinderViewModel(App.Services);
        await vm.LoadAsync();

        Assert.Equal(new[] { (47.1, 11.1), (47.5, 11.5) }, Places(vm.ShownPins));
        // After loading, the backend holds the newest place of each device: a's one-hour-old place
        // replaced its two-hour-old one.
        Assert.Equal(new[] { (a.Id, 47.1), (b.Id, 47.5) }, (await client.User.GetDeviceLocations(id)).Select(l => (l.DeviceId, l.Latitude.Value)).OrderBy(l => l));
        // No GPS here: the locator's refusal is shown above the map, the map shows no own position.
        Assert.False(vm.IsCurrentLocationShown);
        // The locator's refusal is shown as the sub-level error with the location-service-off
        // text.
        Assert.True(vm.IsSubLevelErrorVisible);
        Assert.Equal(AppResource.General_LocationServiceOff_error, vm.SubLevelErrorTitle);
    }
}
