/*
 * Turns a flat string dictionary back into the matching concrete notification by reading its Type
 * entry and calling that class's dictionary constructor, the reverse of GetProperties. The case
 * labels are each class's const TypeValue, so a new notification class needs its own case here.
 */
using System;
using System.Collections.Generic;

namespace Welsarex.Asgard.Backend.Models.Notifications
{
    public class NotificationFactory
    {
        public static Notification Construct(IDictionary<string, string> properties)
        {
            string typeString;
            // With no Type entry there is no way to choose a class, so the call fails with an
            // ArgumentException instead of returning null.
            if (!properties.TryGetValue(Notification.TypeKey, out typeString))
            {
                throw new System.ArgumentException("No key ["+Notification.TypeKey+"] specified in properties");
            }


            // A string switch compares ordinally and case-sensitively, so "managerremoved" falls
            // through to the default case.
            switch (typeString)
            {
                case ManagerRemovedNotification.TypeValue:
                    return new ManagerRemovedNotification(properties);

                case MedicalDeviceAddedNotification.TypeValue:
                    return new MedicalDeviceAddedNotification(properties);

                case MedicalDeviceRemovedNotification.TypeValue:
                    return new MedicalDeviceRemovedNotification(properties);

                case PermissionRequestNotification.TypeValue:
                    return new PermissionRequestNotification(properties);

                case PermissionsChangedNotification.TypeValue:
                    return new PermissionsChangedNotification(properties);

                case PermissionsRejectedNotification.TypeValue:
                    return new PermissionsRejectedNotification(properties);

                case PermissionsAcceptedNotification.TypeValue:
                    return new PermissionsAcceptedNotification(properties);

                case UserDataChangedNotification.TypeValue:
                    return new UserDataChangedNotification(properties);

                case UserPictureChangedNotification.TypeValue:
                    return new UserPictureChangedNotification(properties);

                case PolicyStateChangedNotification.TypeValue:
                    return new PolicyStateChangedNotification(properties);

                // Unknown tags also throw. An exception raised by a constructor, such as
                // PolicyStateChangedNotification's missing-state error, passes through unchanged.
                default:
                    throw new System.ArgumentException("Invalid notification type "+typeString);
            }
        }

    }

}
