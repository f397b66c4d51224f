using System.Collections.Generic;
using Welsarex.Asgard.Backend.Models.Common;

namespace Welsarex.Asgard.Backend.Models.DTO
{
    /// <summary>
    /// A policy and the user's acceptance state of it.
    /// </summary>
    public class Policy
    {
        public long Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// A mandatory policy is still reported with its acceptance state, accepted or not.
        /// </summary>
        public bool IsMandatory { get; set; }
        public PolicyAcceptanceState AcceptanceState { get; set; }
    }

    public class BackendResource
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public ResourceType ResourceType { get; set; }
        /// <summary>
        /// The resource's own revision, separate from the revision each localized entry carries.
        /// </summary>
        public long DataRevision { get; set; }
        /// <summary>
        /// Starts empty, so a resource with no localizations still has a list.
        /// </summary>
        public List<LocalizedResource> LocalizedResources { get; set; } = new List<LocalizedResource>();
    }

    public class LocalizedResource
    {
        public long Id { get; set; }
        /// <summary>
        /// Language code and region together tell the localizations of one resource apart.
        /// </summary>
        public string LanguageCode { get; set; }
        public string Region { get; set; }
        public long DataRevision { get; set; }
        public string Content { get; set; }
    }
}
