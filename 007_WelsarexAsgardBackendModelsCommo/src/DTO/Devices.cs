using System;
using System.Collections.Generic;
using Welsarex.Asgard.Backend.Models.Common;

namespace Welsarex.Asgard.Backend.Models.DTO
{
    /// <summary>
    /// One device record owned by the user with id DeviceUserId.
    /// </summary>
    public class MedicalDevice
    {
        public long Id { get; set; }
        public long DeviceUserId { get; set; }
        public MedicalDeviceType DeviceType { get; set; }
        public string SerialNumber { get; set; }
        public string ModelNumber { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Guid ProcessorPatientId { get; set; }
        public ImplantType ProcessorImplantType { get; set; }
        public string ProcessorImplantSerial { get; set; }
        /// <summary>
        /// Configuration is kept as an opaque string; this type does not parse it.
        /// </summary>
        public string Configuration { get; set; }
    }

    public class MedicalDeviceOwnerResponse
    {
        public User Owner { get; set; }
        public MedicalDevice MedicalDevice { get; set; }
    }

    /// <summary>
    /// Position and time are nullable, so readers must handle a record without them.
    /// </summary>
    public class DeviceLocation
    {
        /// <summary>
        /// DeviceOwnerUserId repeats the owner so a location can be read without loading the
        /// device.
        /// </summary>
        public long DeviceId { get; set; }
        public long DeviceOwnerUserId { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public DateTime? Timestamp { get; set; }
    }

    /// <summary>
    /// A phone or tablet the app is installed on.
    /// </summary>
    public class Device
    {
        public long Id { get; set; }
        public string Udid { get; set; }
        public string Name { get; set; }
        public string PushNotificationToken { get; set; }
    }

    public class App
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Pairs the app and version ids with their display names.
    /// </summary>
    public class AppVersionData
    {
        public long AppId { get; set; }
        public long AppVersionId { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
    }

    /// <summary>
    /// Configuration per user and app, across all devices; Installation holds the per-device one.
    /// </summary>
    public class UserApplicationConfiguration
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long AppId { get; set; }
        public string Configuration { get; set; }
    }

    /// <summary>
    /// The app of one user on one device.
    /// </summary>
    public class Installation
    {
        public long Id { get; set; }
        public long UserAppId { get; set; }
        public long DeviceId { get; set; }
        public string Configuration { get; set; }
    }

    public class Notification
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public bool Received { get; set; }
        /// <summary>
        /// Starts as an empty dictionary, so a new notification needs no null check; a setter or
        /// deserializer can still assign null.
        /// </summary>
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }
}
