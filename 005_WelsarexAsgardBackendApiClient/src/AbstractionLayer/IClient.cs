/*
 * Aggregate client that carries the API key, user key and device Udid through its base interfaces
 * and exposes one sub-client for each backend area, such as users, devices, apps, goals and data
 * decryption.
 */
namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    public interface IClient : IKeyHeaderClient, IDeviceHeaderClient
    {
        IUserClient User { get; }

        IHardwareKeyClient HardwareKey { get; }

        IDeviceEncryptionKeyClient DeviceEncryptionKeys { get; }

        IDeviceClient Device { get; }

        IAppClient App { get; }

        IUserAppClient UserApp { get; }

        IMedicalDeviceClient MedicalDevice { get; }

        INotificationsClient Notifications { get; }

        IResourcesClient Resources { get; }

        IFirmwareClient Firmware { get; }

        IGoalsClient Goals { get; }

        IDataDecryptionClient DataDecryption { get; }
    }
}
