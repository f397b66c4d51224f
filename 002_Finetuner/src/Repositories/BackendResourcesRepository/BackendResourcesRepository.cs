/*
 * Serves localized backend resources such as links and policies, reading first from the resource
 * list held in Settings and downloading a language's resources through RestService when the stored
 * list lacks them. Downloads are merged into that stored list by id and data revision, so later
 * lookups can be answered locally. Lookups are cut down to the requested language before policies
 * are filtered and ordered. GetLinks and GetPolicyResourcesForIds need a non-empty stored list,
 * which SaveBackendResources can supply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.Exceptions;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Repositories.BackendResourcesRepository;
using Finetuner.Resource;
using Finetuner.Services.DataStorage;
using Finetuner.Services.DataStorage.RestService;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Finetuner.Repositories.BackendResourcesRepository
{
    public class BackendResourcesRepository : IBackendResourcesRepository
    {
        /// <summary>
        /// Any exception from the first lookup, such as an empty stored list or a failed download,
        /// is swallowed and the default language is tried once; an exception from that second call
        /// reaches the caller.
        /// </summary>
        public async Task<IEnumerable<BackendResource>> GetLinks(string language)
        {
            try
            {
                return await GetResourcesWithLanguage(language, Welsarex.Asgard.Backend.Models.Common.ResourceType.Link);
            }
            catch (Exception)
            {
            }

            return await GetResourcesWithLanguage(StringConstants.DefaultLanguage, Welsarex.Asgard.Backend.Models.Common.ResourceType.Link);
        }

        /// <summary>
        /// Yields null when neither the stored list nor a fresh download has this policy in the
        /// given language.
        /// </summary>
        public async Task<string> GetPolicyTextByName(string name, string language)
        {
            var localizedPolicy = await GetResource(name, language, Welsarex.Asgard.Backend.Models.Common.ResourceType.Policy);
            var htmlText = localizedPolicy?.Content;

            return htmlText;
        }

        /// <summary>
        /// Only policies whose Id appears in policyIds are kept; the result is evaluated lazily
        /// when the caller enumerates it.
        /// </summary>
        public async Task<IEnumerable<string>> GetPolicyResourcesForIds(string languageCode, List<long> policyIds)
        {
            var policyResources = await GetResourcesWithLanguage(languageCode, Welsarex.Asgard.Backend.Models.Common.ResourceType.Policy);
            var resourcesWithIds = policyResources.Where(x => policyIds.Contains(x.Id));

            return FilterOutTermsAndconditionsAndSortPolicies(languageCode, resourcesWithIds);
        }

        /// <summary>
        /// Lower numbers sort first: audio processor usage (1), application usage (2), general (3).
        /// Every non-terms policy name reaching the sort must be a key here, since the indexer
        /// throws KeyNotFoundException for any other name.
        /// </summary>
        private static readonly IDictionary<string, int> policiesOrderOfSorting = new Dictionary<string, int>() {
            { StringConstants.GeneralPolicyName , 3 },
            { StringConstants.ApplicationUsageDataPolicyName, 2} ,
            {StringConstants.AudioProcessorUsageDataPolicyName, 1 }
        };

        /// <summary>
        /// Replaces the whole stored list rather than merging into it.
        /// </summary>
        public void SaveBackendResources(IEnumerable<BackendResource> backendResources)
        {
            Settings.BackendResources = backendResources.ToList();

        }

        /// <summary>
        /// TryAndHandleRemoteRequest returns a pair; a null first item means failure, and the
        /// second item supplies the title and description for the GeneralException. On success the
        /// resources are merged into storage before being returned. Both callers pass an empty
        /// region.
        /// </summary>
        private async Task<IEnumerable<BackendResource>> DownloadResourcesForLanguage(string languageCode, string region)
        {
            var result = await RestService.Instance.TryAndHandleRemoteRequest(
                    async () => await RestService.Instance.GetResources(languageCode, region, true));

            if (result.Item1 == null)
                throw new GeneralException(result.Item2.Title, result.Item2.Description);

            var resources = (IEnumerable<BackendResource>)result.Item1;

            AddResourcesToLocalStorage(resources);

            return resources;
        }

        /// <summary>
        /// Drops terms and conditions, orders by the sorting table, then takes each policy's
        /// translation for the language; policies without that translation, or with null content,
        /// are left out.
        /// </summary>
        private IEnumerable<string> FilterOutTermsAndconditionsAndSortPolicies(string language, IEnumerable<BackendResource> policyResources)
        {
            return policyResources
                       .Where(backendResource => backendResource.Name != StringConstants.TermsAndConditionsPolicyName)
                       .OrderBy(backendResource => policiesOrderOfSorting[backendResource.Name])
                       .Select(backendResource => backendResource.LocalizedResources.FirstOrDefault(localizedResource => localizedResource.LanguageCode == language))
                       .Select(localizedResource => localizedResource?.Content)
                       .Where(htmlContent => htmlContent != null);
        }

        /// <summary>
        /// Merge rules per downloaded resource: an unknown id is added; a different DataRevision
        /// replaces the stored resource whole; an equal revision merges its translations one by
        /// one.
        /// </summary>
        private void AddResourcesToLocalStorage(IEnumerable<BackendResource> resources)
        {
            // With nothing stored yet, the merge starts from an empty list, so every downloaded
            // resource is added.
            var resourcesInStorage = Settings.BackendResources ?? new List<BackendResource>();

            foreach (var remoteResource in resources)
            {
                BackendResource resourceInStorage = resourcesInStorage?.FirstOrDefault(x => x.Id == remoteResource.Id);
                if (resourceInStorage == null)
                {
                    resourcesInStorage.Add(remoteResource);
                    continue;
                }

                if (resourceInStorage.DataRevision != remoteResource.DataRevision)
                {
                    resourcesInStorage.Remove(resourceInStorage);
                    resourcesInStorage.Add(remoteResource);
                    continue;
                }

                foreach (var remoteLocalizedResource in remoteResource.LocalizedResources)
                {
                    var localLocalizedResource = resourceInStorage.LocalizedResources.FirstOrDefault(x => x.Id == remoteLocalizedResource.Id && x.LanguageCode == remoteLocalizedResource.LanguageCode);
                    // When the resource revision is unchanged, new or changed translations are
                    // appended. An older entry with the same id and language is replaced by the
                    // new one.
                    if (localLocalizedResource == null || localLocalizedResource.DataRevision != remoteLocalizedResource.DataRevision)
                    {
                        var list = new List<LocalizedResource>();
                        foreach (var localizedResource in resourceInStorage.LocalizedResources)
                        {
                            if (localizedResource != localLocalizedResource)
                                list.Add(localizedResource);
                        }
                        list.Add(remoteLocalizedResource);
                        resourceInStorage.LocalizedResources = list;
                    }
                }
            }

            // Writes the merged list back so Settings holds the result.
            Settings.BackendResources = resourcesInStorage;

        }

        /// <summary>
        /// The stored entry only counts if it already has a translation in this language; otherwise
        /// the language is downloaded and searched, which can throw GeneralException.
        /// </summary>
        private async Task<LocalizedResource> GetResource(string name, string language, Welsarex.Asgard.Backend.Models.Common.ResourceType resourceType)
        {
            var resource = Settings.BackendResources?.FirstOrDefault(x => x.Name == name && x.ResourceType == resourceType && x.LocalizedResources.FirstOrDefault(y => y.LanguageCode == language) != null);
            if (resource == null)
            {
                var newlyDownloadedResources = await DownloadResourcesForLanguage(language, string.Empty);
                resource = newlyDownloadedResources.FirstOrDefault(x => x.Name == name && x.ResourceType == resourceType);
            }

            var localizedResource = resource?.LocalizedResources.FirstOrDefault(x => x.LanguageCode == language);

            return localizedResource;
        }

        /// <summary>
        /// Throws InvalidOperationException on an empty or missing stored list. The language check
        /// looks only at the first stored resource, of any type: if it has "en" and "de", a "de"
        /// request is answered from storage while "fr" triggers a download.
        /// </summary>
        private async Task<IEnumerable<BackendResource>> GetResourcesWithLanguage(string language, Welsarex.Asgard.Backend.Models.Common.ResourceType resourceType)
        {
            var backendResources = Settings.BackendResources;

            if (backendResources == null || !backendResources.Any())
                throw new InvalidOperationException("Backend resources cannot be null.");

            var filteredBackendResourcesByType = backendResources
                                                      .Where(x => x.ResourceType == resourceType)
                                                      .ToList();

            var resourceWithTheLanguageExists = backendResources.First().LocalizedResources?.FirstOrDefault(x => x.LanguageCode == language) != null;

            if (resourceWithTheLanguageExists)
            {
                return TrimUnwantedLanguages(language, filteredBackendResourcesByType);
            }

            var newlyDownloadedResources = await DownloadResourcesForLanguage(language, string.Empty);
            var downloadedFilteredResources = newlyDownloadedResources.Where(x => x.ResourceType == resourceType);
            return TrimUnwantedLanguages(language, downloadedFilteredResources);
        }

        /// <summary>
        /// Changes the resource objects it is given, replacing each one's LocalizedResources with a
        /// one-item list for the language.
        /// </summary>
        private static IEnumerable<BackendResource> TrimUnwantedLanguages(string language, IEnumerable<BackendResource> allCashedResourcesOfSpecificType)
        {
            var trimmedList = new List<BackendResource>();

            foreach (var backendResource in allCashedResourcesOfSpecificType)
            {
                var localizedResourceForLanguage = backendResource.LocalizedResources.FirstOrDefault(x => x.LanguageCode == language);
                // The single entry is null when the resource has no translation in the language;
                // FilterOutTermsAndconditionsAndSortPolicies drops such entries through its null
                // check.
                backendResource.LocalizedResources = new List<LocalizedResource>() { localizedResourceForLanguage };
                trimmedList.Add(backendResource);
            }

            return trimmedList;
        }
    }
}
