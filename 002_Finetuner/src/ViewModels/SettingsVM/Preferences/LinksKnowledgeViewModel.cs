/*
 * Drives the links page. On load it fetches link resources from the backend, or in demo mode skips
 * the fetch. It then fills a vertical list of titled links and a horizontal row of icon links.
 * Both follow fixed name tables that switch to a shorter set for the fr-FR culture. A tap command
 * opens the chosen link in the system browser after forcing an https prefix, and it is disabled
 * while a tap is handled. A failed fetch shows a troubleshooting panel instead of refreshing the
 * lists.
 */
using Finetuner.Exceptions;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.BackendResources;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Finetuner.Services.Localization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using BaseMenuItem = Finetuner.Models.BaseMenuItem;
using Device = Xamarin.Forms.Device;
using Finetuner.Helpers;

namespace Finetuner.ViewModels.SettingsVM.Preferences
{
    public class LinksKnowledgeViewModel : BaseViewModel
    {
        private readonly IBackendResourcesService backendResourcesService;
        private readonly ILocalize                localize;
        private readonly IAnalyticsService        analyticsService;

        /// <summary>
        /// Both flags stay false until a Set*Items call sets them from whether its ordered name
        /// table has any entries.
        /// </summary>
        private bool horizontalItemsVisible                                           = false;
        private bool verticalItemsVisible                                             = false;
        private bool isSystemTroubleshootVisible;

        /// <summary>
        /// Created once and never replaced by the Set*Items methods, which clear and refill these
        /// same instances.
        /// </summary>
        private ObservableCollection<BaseMenuItem> verticalItems                      = new ObservableCollection<BaseMenuItem>();
        private ObservableCollection<BaseMenuItem> horizontalItems                    = new ObservableCollection<BaseMenuItem>();

        /// <summary>
        /// Fixes the display order of vertical links. A name appears only if the backend returns a
        /// resource with exactly that Name. Each name must also be a key in
        /// linksWithTranslatedTitlesDictionary, because the title lookup uses the indexer.
        /// </summary>
        private static readonly IEnumerable<string> orderOfVerticalElements =
            new[]
            {
                StringConstants.GeneralWebsiteName,
                StringConstants.SupportWebsiteName,
                StringConstants.SupportWebsiteRehabilitationName,
                StringConstants.FaQsWebsiteName,
                StringConstants.CommunityPageWebsiteName,
                StringConstants.ClinicFinderWebsiteName
            };

        /// <summary>
        /// Pairs each horizontal link name with the icon file shown for it, and the array order is
        /// the display order.
        /// </summary>
        private static readonly IEnumerable<(string name, string iconName)> orderOfHorizontalElements =
            new[]
            {
                (StringConstants.DradedorFacebookWebsiteName, "iconFacebook.png"),
                (StringConstants.DradedorYoutubeWebsiteName, "iconYoutube.png"),
                (StringConstants.TwitterWebsiteName, "iconTwitter.png"),
                (StringConstants.BlogWebsiteName, "iconBlog.png"),

                (StringConstants.HearPeersWebsiteName, "iconHearPeers.png"),
            };


        /// <summary>
        /// Same as the default vertical order without the community page entry.
        /// </summary>
        private static readonly IEnumerable<string> orderOfVerticalElementsForFrance =
            new[]
            {
                StringConstants.GeneralWebsiteName,
                StringConstants.SupportWebsiteName,
                StringConstants.SupportWebsiteRehabilitationName,
                StringConstants.FaQsWebsiteName,
                StringConstants.ClinicFinderWebsiteName
            };

        /// <summary>
        /// Empty, so for fr-FR HorizontalItemsVisible becomes false and no icon items are added.
        /// </summary>
        private static readonly IEnumerable<(string name, string iconName)> orderOfHorizontalElementsForFrance = new(string name, string iconName)[] { };


              /// <summary>
              /// The AppResource titles are read once, when this static field is initialized, not
              /// per instance.
              /// </summary>
              private static readonly IDictionary<string, string> linksWithTranslatedTitlesDictionary = new Dictionary<string, string>
        {
            { StringConstants.GeneralWebsiteName, AppResource.General_DradedorWebsite_txt },
            { StringConstants.SupportWebsiteName, AppResource.General_Support_txt},
            { StringConstants.SupportWebsiteRehabilitationName, AppResource.General_Rehabilitation_txt},
            { StringConstants.FaQsWebsiteName, AppResource.General_FAQ_txt},
            { StringConstants.CommunityPageWebsiteName, AppResource.General_CommunityPage_txt},
            { StringConstants.ClinicFinderWebsiteName, AppResource.General_ClinicFinder_txt}
        };


        private string systemTroubleshootMessage;
        private string systemTroubleshootTitle;
        /// <summary>
        /// Gates TappedCommand. It is false while OnTapped runs, so further taps are refused.
        /// </summary>
        private bool canExecute                                                       = true;
  
        public LinksKnowledgeViewModel(IBackendResourcesService backendResourcesService, ILocalize localize, IAnalyticsService analyticsService)
        {
            this.backendResourcesService = backendResourcesService;
            this.localize = localize;
            this.analyticsService = analyticsService;
            Title = AppResource.General_Information_txt;

            // The can-execute predicate reads canExecute, which ChangeCanExecute toggles before
            // making the command re-query it.
            TappedCommand = new Command<BaseMenuItem>(async (obj) => await OnTapped(obj), _ => canExecute);
            analyticsService.TrackEvent("Links&KnowledgePageOpened");
        }

        public override async Task LoadAsync(object parameter = null)
        {
            // Links are set up before the base load runs.
            await SetupLinksAsync();

            await base.LoadAsync(parameter);
        }

        private async Task SetupLinksAsync()
        {
            // IsBusy is cleared on every exit path below, including the early return after a
            // failed fetch.
            IsBusy = true;
            IsSystemTroubleshootVisible = false;
            
            // Demo mode builds the lists from the name tables alone, with null parameters, and
            // makes no backend call.
            if (Settings.IsDemoMode)
            {
                SetVerticalItems();
                SetHorizontalItems();
            }
            else
            {
                var links = await GetData();

                // GetData returns null on any exception. The lists are then left untouched and
                // only the troubleshooting panel is shown.
                if (links == null)
                {
                    IsSystemTroubleshootVisible = true;
                    IsBusy = false;
                    return;
                }
                SetVerticalItems(links);
                SetHorizontalItems(links);
            }

            IsBusy = false;
        }
        
        public bool HorizontalItemsVisible 
        {
            get => horizontalItemsVisible;
            set => this.SetProperty(ref horizontalItemsVisible, value);

        }

        public bool VerticalItemsVisible
        {
            get => verticalItemsVisible;
            set => this.SetProperty(ref verticalItemsVisible, value);

        }

        public bool IsSystemTroubleshootVisible
        {
            get => isSystemTroubleshootVisible;
            set => this.SetObservableProperty(ref isSystemTroubleshootVisible, value);
        }

        public ObservableCollection<BaseMenuItem> VerticalItems
        {
            get => verticalItems;
            set => this.SetObservableProperty(ref verticalItems, value);
        }

        public ObservableCollection<BaseMenuItem> HorizontalItems
        {
            get => horizontalItems;
            set => this.SetObservableProperty(ref horizontalItems, value);
        }

        public string SystemTroubleshootMessage
        {
            get => systemTroubleshootMessage;
            set => this.SetObservableProperty(ref systemTroubleshootMessage, value);
        }

        public string SystemTroubleshootTitle
        {
            get => systemTroubleshootTitle;
            set => this.SetObservableProperty(ref systemTroubleshootTitle, value);
        }

        /// <summary>
        /// Stores the flag first and then makes the command re-query it, so the command evaluates
        /// the new value.
        /// </summary>
        private void ChangeCanExecute(bool enable)
        {
            canExecute = enable;
            TappedCommand.ChangeCanExecute();
        }

        public Command TappedCommand { get; }

        /// <summary>
        /// Disables the command for the duration of the tap and re-enables it on both exit paths.
        /// In demo mode it shows the unavailable-feature dialog instead of opening anything.
        /// </summary>
        private async Task OnTapped(BaseMenuItem item)
        {
            IsBusy = true;
            ChangeCanExecute(false);

            if (Settings.IsDemoMode)
            {
                await DisplayDialog("error.png", AppResource.DemoMode_Demo_txt, AppResource.DemoMode_FeatureNotAvailable_error, AppResource.General_Continue_btn, null);

                ChangeCanExecute(true);
                IsBusy = false;

                return;
            }

            // Any exception from building or opening the URI is swallowed, e.g. a null Parameters
            // makes Trim throw, and the command is still re-enabled below.
            try
            {
                var url = GenerateValidUri((string)item.Parameters);

                Device.OpenUri(new System.Uri(url));
            }
            catch (System.Exception)
            {
                // ignored
            }

            ChangeCanExecute(true);
            IsBusy = false;
        }

        /// <summary>
        /// Matches only the exact culture name fr-FR, ignoring case and surrounding spaces, so
        /// fr-CA or fr-BE count as not France.
        /// </summary>
        private bool IsFrance()
        {
            var currentCultureInfo = localize.GetCurrentCultureInfo();
            var cultureName = currentCultureInfo.Name.ToLowerInvariant().Trim();

            if (cultureName.Trim() == "fr-fr")
                return true;
            else
                return false;
        }

        private IEnumerable<(string name, string iconName)> GetOrderedHorizontalElements()
        {
            if (IsFrance())
            {
                return orderOfHorizontalElementsForFrance;
            }
            else
            {
                return orderOfHorizontalElements;
            }
        }

        private IEnumerable<string> GetOrderedVerticalElements()
        {
            if (IsFrance())
            {
                return orderOfVerticalElementsForFrance;
            }
            else
            {
                return orderOfVerticalElements;
            }
        }

        /// <summary>
        /// Walks the names in display order and takes the first backend resource whose Name matches
        /// exactly. Names with no match are skipped. The item's parameter is the Content of the
        /// first localized resource, or null when there is none. Visibility depends on the name
        /// table, not on how many items matched, so the row can be visible yet empty.
        /// </summary>
        private void SetHorizontalItems(IEnumerable<BackendResource> links)
        {
            var orderedHorizontalElements = GetOrderedHorizontalElements();

            HorizontalItemsVisible = orderedHorizontalElements.Any();

            HorizontalItems.Clear();

            foreach (var element in orderedHorizontalElements)
            {
                var link = links.FirstOrDefault(x => x.Name == element.name);
                if (link == null)
                    continue;

                var item = new BaseMenuItem
                {
                    Icon = element.iconName,
                    Parameters = link.LocalizedResources.FirstOrDefault()?.Content,
                };

                HorizontalItems.Add(item);
            }
        }

        /// <summary>
        /// Demo variant: one icon item per name, with no link target.
        /// </summary>
        private void SetHorizontalItems()
        {
            var orderedHorizontalElements = GetOrderedHorizontalElements();

            HorizontalItemsVisible = orderedHorizontalElements.Any();

            HorizontalItems.Clear();
            foreach (var element in orderedHorizontalElements)
            {
                var item = new BaseMenuItem()
                {
                    Icon = element.iconName,
                    Parameters = null
                };

                HorizontalItems.Add(item);
            }
        }

        /// <summary>
        /// Same matching as SetHorizontalItems, but each item gets its translated title from the
        /// dictionary instead of an icon.
        /// </summary>
        private void SetVerticalItems(IEnumerable<BackendResource> links)
        {
            var orderedVerticalElements = GetOrderedVerticalElements();

            VerticalItemsVisible = orderedVerticalElements.Any();

            VerticalItems.Clear();
            
            foreach (var linkName in orderedVerticalElements)
            {
                var link = links.FirstOrDefault(x => x.Name == linkName);
                if (link == null)
                    continue;

                var item = new BaseMenuItem
                {
                    Title = linksWithTranslatedTitlesDictionary[linkName],
                    Parameters = link.LocalizedResources.FirstOrDefault()?.Content,
                };

                VerticalItems.Add(item);
            }
        }

        /// <summary>
        /// Demo variant: one titled item per name, with no link target.
        /// </summary>
        private void SetVerticalItems()
        {
            var orderedVerticalElements= GetOrderedVerticalElements();

            VerticalItemsVisible = orderedVerticalElements.Any();

            VerticalItems.Clear();
            
            foreach (var element in orderedVerticalElements)
            {
                var item = new BaseMenuItem
                {
                    Title = linksWithTranslatedTitlesDictionary[element],
                    Parameters = null
                };

                VerticalItems.Add(item);
            }
        }

        /// <summary>
        /// Returns null on failure. A GeneralException also fills the troubleshooting title and
        /// message, while any other exception leaves them as they were.
        /// </summary>
        private async Task<IEnumerable<BackendResource>> GetData()
        {
            try
            {
                return await backendResourcesService.GetLinks();
            }
            catch (GeneralException exception)
            {
                SystemTroubleshootTitle = exception.ErrorTitle;
                SystemTroubleshootMessage = exception.Message;
            }
            catch (System.Exception)
            {
                // ignored
            }

            return null;
        }

        private static string GenerateValidUri(string url)
        {
            url = url.Trim();
            if (!url.StartsWith("https://"))
                url = "https://" + url;

            return url;
        }

    }
}
