/*
 * Holds the string keys that name notification categories and the fields read from a
 * notification's data.
 */
namespace Finetuner.Repositories.NotificationsRepository.Contracts
{
    /// <summary>
    /// Each getter returns its own name as the key.
    /// </summary>
    public class NotificationCategories
    {
        public static string PermissionsRequested => "PermissionsRequested";
        public static string RequestAccepted => "RequestAccepted";
        public static string RequestRejected => "RequestRejected";
        public static string PermissionsChanged => "PermissionsChanged";
        public static string MedicalDeviceRemoved => "MedicalDeviceRemoved";
    }

    public class NotificationFields
    {
        public static string ManagedUserName => "ManagedUserName";
        public static string ManagedUserId => "ManagedUserId";
        public static string RequesterName => "RequesterName";
        public static string RequesterId => "RequesterId";
        /// <summary>
        /// Here the key text differs from the property name: TimeStamp maps to
        /// NotificationTimestamp.
        /// </summary>
        public static string TimeStamp => "NotificationTimestamp";
        public static string UserId => "UserId";
    }
}
