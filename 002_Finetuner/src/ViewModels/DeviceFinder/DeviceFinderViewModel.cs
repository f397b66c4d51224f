using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Abstractions;
using Finetuner.Comparers;
using Finetuner.Controls;
using Finetuner.Exceptions;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.Analytics;
using Finetuner.Services.Geolocation;
using Finetuner.Services.Hardware.Bluetooth;
using Finetuner.Services.Hardware.NearFieldSearch;
using Finetuner.Services.UserService;
using Finetuner.ViewModels.Remote_Control;
using Finetuner.Views.Dialogs.NearFieldSearch;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using MedicalDevice = Finetuner.Models.MedicalDevice;

namespace Finetuner.ViewModels.DeviceFinder
{
    /// <summary>
    /// Shows the last known place of every device of the selected user on the map: the newest
    /// location per device, devices closer than the clustering radius under one pin, the region
    /// around all pins; a tapped pin lists its devices in the callout card.
    /// </summary>
    public class DeviceFinderViewModel : BaseViewModel
    {
        /// <summary>
        /// This floor keeps a single pin, whose radius would be 0, at a 500 m span.
        /// </summary>
        private const double MinimumRegionRadiusMeters = 500;

        private readonly IGeolocationService geolocationService;
        private readonly IUserManagementService userManagementService;
        private readonly INearFieldSearchService nearFieldSearchService;
        private readonly IBluetoothAvailabilityService bluetoothAvailabilityService;
        private readonly IAnalyticsService analyticsService;
        private readonly INearFieldSearchDialog nearFieldSearchDialog;
        private readonly ILocationBroadcastsReceiverService locationBroadcastsReceiverService;

        private readonly Dictionary<string, List<SelectablePin>> pinContents = new Dictionary<string, List<SelectablePin>>();

        private ObservableCollection<ExtendedPin> shownPins = new ObservableCollection<ExtendedPin>();
        private ObservableCollection<ExtendedPin> allPins = new ObservableCollection<ExtendedPin>();
        private ObservableCollection<SelectablePin> items = new ObservableCollection<SelectablePin>();
        private MapSpan initialRegion;
        private InformationItem currentErrorMsg;
        private bool isMapVisible;
        private bool isCurrentLocationShown;
        private bool isCalloutCardVisible;
        private bool isTopLevelErrorVisible;
        private bool isSubLevelErrorVisible;
        private string subLevelErrorTitle;
        private string subLevelErrorDescription;

        public DeviceFinderViewModel(ServiceContainer<IService> services)
        {
            geolocationService = services.FindService<IGeolocationService>();
            userManagementService = services.FindService<IUserManagementService>();
            nearFieldSearchService = services.FindService<INearFieldSearchService>();
            bluetoothAvailabilityService = services.FindService<IBluetoothAvailabilityService>();
            analyticsService = services.FindService<IAnalyticsService>();
            // The popup and the platform's location broadcasts are registered only with the live
            // services; both containers share them.
            nearFieldSearchDialog = App.Services.FindService<INearFieldSearchDialog>();
            locationBroadcastsReceiverService = App.Services.FindService<ILocationBroadcastsReceiverService>();

            Title = AppResource.General_DeviceFinder_title;
            UserSelectionViewModel = new UserSelectionViewModel(userManagementService);
            // Choosing another recipient reloads the map for that user.
            SelectedRecipientCommand = new Command(async () => await LoadAsync());
            OpenNearFieldSearchCommand = new Command<MedicalDevice>(async device => await OnOpenNearFieldSearch(device));

            // A newly stored location refreshes the map; the page unsubscribes when it disappears.
            MessagingCenter.Subscribe<BaseGeolocationService>(this, string.Empty, async _ => await LoadAsync());

            analyticsService?.TrackEvent(AnalyticsConstants.DeviceFinder.DeviceFinderPageOpened);
        }

        public event EventHandler OnInitialRegionChanged;

        public UserSelectionViewModel UserSelectionViewModel { get; }
        public ICommand SelectedRecipientCommand { get; }
        public ICommand OpenNearFieldSearchCommand { get; }

        public ObservableCollection<ExtendedPin> ShownPins { get => shownPins; set => SetProperty(ref shownPins, value); }
        public ObservableCollection<ExtendedPin> AllPins { get => allPins; set => SetProperty(ref allPins, value); }
        public ObservableCollection<SelectablePin> Items { get => items; set => SetProperty(ref items, value); }
        public InformationItem CurrentErrorMsg { get => currentErrorMsg; set => SetProperty(ref currentErrorMsg, value); }
        public bool IsMapVisible { get => isMapVisible; set => SetProperty(ref isMapVisible, value); }
        public bool IsCurrentLocationShown { get => isCurrentLocationShown; set => SetProperty(ref isCurrentLocationShown, value); }
        public bool IsCalloutCardVisible { get => isCalloutCardVisible; set => SetProperty(ref isCalloutCardVisible, value); }
        public bool IsTopLevelErrorVisible { get => isTopLevelErrorVisible; set => SetProperty(ref isTopLevelErrorVisible, value); }
        public bool IsSubLevelErrorVisible { get => isSubLevelErrorVisible; set => SetProperty(ref isSubLevelErrorVisible, value); }
        public string SubLevelErrorTitle { get => subLevelErrorTitle; set => SetProperty(ref subLevelErrorTitle, value); }
        public string SubLevelErrorDescription { get => subLevelErrorDescription; set => SetProperty(ref subLevelErrorDescription, value); }

        public MapSpan InitialRegion
        {
            get => initialRegion;
            // The view listens for this change to move the map.
            set => SetProperty(ref initialRegion, value, onChanged: () => OnInitialRegionChanged?.Invoke(this, EventArgs.Empty));
        }

        public override async Task LoadAsync(object parameter = null)
        {
            // The old callout and the top-level error are cleared before the load starts.
            IsBusy = true;
            IsCalloutCardVisible = false;
            IsTopLevelErrorVisible = false;

            // ShowCurrentLocation catches every exception, so its failure never stops the device
            // load.
            await ShowCurrentLocation();

            try
            {
                var locations = await geolocationService.GetAndSyncDevicesLocation();
                ShowDeviceLocations(locations);
            }
            catch (Exception e)
            {
                // An empty cluster list clears the pins and pinContents, so old pins never stay
                // after a failure.
                ShowPins(new List<List<SelectablePin>>());
                CurrentErrorMsg = new InformationItem
                {
                    Title = (e as GeneralException)?.ErrorTitle ?? AppResource.General_Error_error,
                    Description = e.Message
                };
                IsTopLevelErrorVisible = true;
            }

            // Only a failed device load hides the map. A current-location error leaves the map
            // shown.
            IsMapVisible = !IsTopLevelErrorVisible;
            IsBusy = false;
        }

        /// <summary>
        /// The phone's own place is shown when the locator has one. No position (null) shows
        /// nothing; a location the phone refuses shows its reason above the map; other failures
        /// (demo mode has no position) just hide it.
        /// </summary>
        private async Task ShowCurrentLocation()
        {
            IsSubLevelErrorVisible = false;
            try
            {
                // Null means the locator has no position, so nothing is shown.
                IsCurrentLocationShown = await geolocationService.GetCurrentLocation() != null;
            }
            catch (LocationNotAcquiredException e)
            {
                IsCurrentLocationShown = false;
                SubLevelErrorTitle = e.ErrorTitle;
                SubLevelErrorDescription = e.Message;
                IsSubLevelErrorVisible = true;
            }
            catch (Exception)
            {
                IsCurrentLocationShown = false;
            }
        }

        /// <summary>
        /// Keeps the newest location of each device of the selected user (all users when none is
        /// selected) whose device is known locally, then joins devices closer together than the
        /// clustering radius under one pin.
        /// </summary>
        internal void ShowDeviceLocations(IEnumerable<DeviceLocation> locations)
        {
            var selectedUser = UserSelectionViewModel.SelectedRecipient?.User;
            // The main user comes first, followed by the managed users. Null ManagedUsers counts
            // as none.
            var users = new[] { MainUser }.Concat(MainUser.ManagedUsers ?? Enumerable.Empty<FinetunerUser>()).ToList();

            // Locations lacking either coordinate are skipped. A device with fixes at 10:00 and
            // 10:05 keeps only the 10:05 one. A device whose owner or device record is not known
            // locally is dropped.
            var newestLocations = locations
                .Where(l => l.Latitude.HasValue && l.Longitude.HasValue)
                .Where(l => selectedUser == null || l.DeviceOwnerUserId == selectedUser.Id)
                .GroupBy(l => l.DeviceId)
                .Select(g => g.OrderByDescending(l => l.Timestamp).First())
                .Select(l => new { Location = l, Owner = users.FirstOrDefault(u => u.Id == l.DeviceOwnerUserId) })
                .Select(a => new { a.Location, a.Owner, Device = a.Owner?.MedicalDevices?.FirstOrDefault(d => d.Id == a.Location.DeviceId) })
                .Where(a => a.Device != null)
                .ToList();

            // Devices whose locations DevicesLocationComparer treats as equal form one cluster. A
            // pin's title falls back to CommercialName when Name is null.
            var clusters = newestLocations
                .GroupBy(a => a.Location, a => new SelectablePin
                {
                    Id = a.Device.Id.ToString(),
                    Title = a.Device.Name ?? a.Device.CommercialName,
                    Description = a.Owner.FullName,
                    Icon = a.Device.Icon,
                    LastConnected = (DateTime?)a.Location.Timestamp ?? default(DateTime),
                    Processor = a.Device
                }, new DevicesLocationComparer())
                .Select(g => g.ToList())
                .ToList();

            // Ids are unique because the locations were already grouped by DeviceId, so
            // ToDictionary cannot hit a duplicate key.
            var positions = newestLocations.ToDictionary(a => a.Device.Id.ToString(), a => new Position(a.Location.Latitude.Value, a.Location.Longitude.Value));
            ShowPins(clusters, positions);
        }

        private void ShowPins(List<List<SelectablePin>> clusters, Dictionary<string, Position> positions = null)
        {
            // pinContents is rebuilt on every call, so taps only find the pins currently shown.
            pinContents.Clear();
            var all = new ObservableCollection<ExtendedPin>();
            var shown = new ObservableCollection<ExtendedPin>();
            foreach (var cluster in clusters)
            {
                foreach (var pin in cluster)
                    all.Add(new ExtendedPin(pin.Id, PinType.Place, positions[pin.Id], pin.Title, pin.Processor, false));

                // GroupBy never yields an empty group, so cluster[0] exists. A cluster pin sits at
                // its first device's position.
                var first = cluster[0];
                // Devices "3" and "8" give "cluster3_8", while a single device keeps its own id.
                // OnPinTapped looks up this same key.
                var uniqueId = cluster.Count > 1 ? "cluster" + string.Join("_", cluster.Select(p => p.Id)) : first.Id;
                pinContents[uniqueId] = cluster;
                shown.Add(new ExtendedPin(uniqueId, PinType.Place, positions[first.Id], string.Join(", ", cluster.Select(p => p.Title)), first.Processor, cluster.Count > 1));
            }

            AllPins = all;
            ShownPins = shown;
            // With no pins, the region keeps its previous value.
            if (shown.Any())
                InitialRegion = RegionAround(shown.Select(p => p.Position).ToList());
        }

        /// <summary>
        /// The region centred on the pins that holds all of them, at least MinimumRegionRadiusMeters
        /// around the centre.
        /// </summary>
        private static MapSpan RegionAround(IList<Position> positions)
        {
            // The centre is the plain mean of the latitudes and longitudes.
            var center = new Position(positions.Average(p => p.Latitude), positions.Average(p => p.Longitude));
            // A farthest pin 2000 m from the centre gives a 3000 m radius. When every pin lies
            // within about 333 m, the 500 m floor applies.
            var radius = Math.Max(MinimumRegionRadiusMeters, positions.Max(p => ExtendedPin.Distance(center, p)) * 1.5);
            return MapSpan.FromCenterAndRadius(center, Distance.FromMeters(radius));
        }

        public void OnPinTapped(object sender, PinArgs args)
        {
            // A null or unknown pin id is ignored.
            if (args?.PinId == null || !pinContents.TryGetValue(args.PinId, out var pins))
                return;

            // A new collection is assigned, so the binding sees a replaced list.
            Items = new ObservableCollection<SelectablePin>(pins);
            IsCalloutCardVisible = true;
        }

        public void OnDismissCalloutViews(object sender, EventArgs args)
        {
            IsCalloutCardVisible = false;
        }

        private async Task OnOpenNearFieldSearch(MedicalDevice device)
        {
            // Nothing happens when the dialog is not registered with the live services.
            if (device == null || nearFieldSearchDialog == null)
                return;

            analyticsService?.TrackEvent(AnalyticsConstants.DeviceFinder.NearFieldSearchOpened);
            // An owner who is not found falls back to the main user, whose picture is then shown.
            var owner = new[] { MainUser }.Concat(MainUser.ManagedUsers ?? Enumerable.Empty<FinetunerUser>()).FirstOrDefault(u => u.Id == device.OwnerId) ?? MainUser;
            // The search and Bluetooth services come from this view model's own container, whether
            // demo or live. The broadcasts receiver always comes from the live services.
            await nearFieldSearchDialog.Show(owner.Picture, device, nearFieldSearchService, bluetoothAvailabilityService, locationBroadcastsReceiverService);
        }
    }
}
