using System.Collections.Generic;
using Welsarex.Asgard.Backend.Models.Common;

namespace Welsarex.Asgard.Backend.Models.DTO
{
    public class LoginRequest
    {
        public string AccessToken { get; set; }
        public string Udid { get; set; }
        public string PushNotificationToken { get; set; }
        public string Language { get; set; }
    }

    public class LoginResult
    {
        public string AccessKey { get; set; }
        public string PublicSigningKey { get; set; }
        public AppUser AppUser { get; set; }
        /// <summary>
        /// Both lists start empty, so a result with no policies or resources still carries lists.
        /// </summary>
        public List<Policy> PolicyStates { get; set; } = new List<Policy>();
        public List<BackendResource> Resources { get; set; } = new List<BackendResource>();
    }

    public class LogoutRequest
    {
        public long UserId { get; set; }
        public string Email { get; set; }
        public string Udid { get; set; }
    }

    public class BackEndError
    {
        /// <summary>
        /// The code tells the failure kind; ErrorMessage is free text alongside it.
        /// </summary>
        public BackEndErrorCode BackEndErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
