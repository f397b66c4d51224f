/*
 * Builds the app information screen in one pass inside the constructor. It fills a three-row list
 * with product name, version and build from the assembly service. It also formats two distributor
 * address strings from resources, reads the product number and sets a flag for Japanese device
 * language. Nothing is reloaded later, so the values reflect the moment the view model was
 * created.
 */
using System.Collections.ObjectModel;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.AssemblyService;
using Finetuner.Services.Localization;

namespace Finetuner.ViewModels.SettingsVM.Preferences
{
    public class AppInformationViewModel : BaseViewModel
    {
        private readonly IAssemblyManagementService assemblyManagementService;

        private string usaDistributorAddress;
        private string ausDistributorAddress;
        private string udi;

        public AppInformationViewModel(IAssemblyManagementService assemblyManagementService, ILocalize localize)
        {
            Title = AppResource.General_AppInformation_txt;
            this.assemblyManagementService = assemblyManagementService;
            SetupMainContentSource();
            SetupCompanyData();
            // Compares only the two-letter ISO language code, so any Japanese culture, e.g. ja-JP,
            // sets the flag whatever the region.
            IsDeviceLanguageJapanese = localize.GetCurrentCultureInfo().TwoLetterISOLanguageName == "ja";
        }
        
        /// <summary>
        /// Assigned once by SetupMainContentSource, with rows App, Version and Build in that order.
        /// </summary>
        public ObservableCollection<InformationItem> AppInformation { get; set; }

        public string UsaDistributorAddress
        {
            get => usaDistributorAddress;
            set => this.SetObservableProperty(ref usaDistributorAddress, value);
        }

        public string AusDistributorAddress
        {
            get => ausDistributorAddress;
            set => this.SetObservableProperty(ref ausDistributorAddress, value);
        }

        public string Udi
        {
            get => udi;
            set => this.SetObservableProperty(ref udi, value);
        }

        public bool IsDeviceLanguageJapanese { get; }

        private void SetupCompanyData()
        {
           // Each company address resource is used as a format string, and the localized
           // distributor label is passed as its single format argument.
           UsaDistributorAddress = string.Format(CompanyResources.Company_Address_DistributorUSA, AppResource.General_DistributorUSA_txt);
           AusDistributorAddress = string.Format(CompanyResources.Company_Address_DistributorAUS, AppResource.General_DistributorAUS_txt);
		       Udi = assemblyManagementService.GetUniqueProductNumber();
        }

        private void SetupMainContentSource()
        {
            AppInformation = new ObservableCollection<InformationItem>
            {
                new InformationItem { Title = AppResource.General_App_txt, Description = this.assemblyManagementService.GetProductName() },
                new InformationItem { Title = AppResource.General_Version_txt, Description = this.assemblyManagementService.GetAppVersion() },
                new InformationItem { Title =  AppResource.General_Build_txt, Description = this.assemblyManagementService.GetBuildVersion() }
            };          
        }
    }
}
