/*
 * Holds users and their medical devices, mixing synchronous local reads and writes with
 * asynchronous backend fetches of pictures, devices, managed users and user records.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Finetuner.Models;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using MedicalDevice = Finetuner.Models.MedicalDevice;

namespace Finetuner.Repositories.UserRepository.Contracts
{
    public interface IUserRepository : IRepository<FinetunerUser>
    {
        Permission GetPermissionsForUser(long userId);
        void UpdateUserStatus(UserState userState);
        FinetunerUser GetLoggedInUser();
        IEnumerable<MedicalDevice> GetMedicalDevicesOfLoggedInUser();
        FinetunerUser GetUserWithId(long userId);
        Task<string> GetUserPictureFromBackend(long userId);
        Task<IEnumerable<Welsarex.Asgard.Backend.Models.DTO.MedicalDevice>> GetDtoMedicalDevicesFromBackendForUser(long userId);
        void SaveMedicalDeviceToUserLocally(MedicalDevice medicalDevice);
        void CreateLoggedInUser(FinetunerUser loggedinFinetunerUser);
        Task<string> GetMedicalDevicePictureFromBackend(long medicalDeviceId);
        Task<IEnumerable<ManagedUser>> GetManagedUsers(long userId);
        Task<User> GetUserFromBackend(long userId);
    }
}
