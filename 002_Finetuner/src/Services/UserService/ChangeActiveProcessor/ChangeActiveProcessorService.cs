/*
 * Makes a processor the active one for a user by moving it to the end of the user's medical device
 * list and saving that list.
 */
using System;
using System.Linq;
using Welsarex.Core;

namespace Finetuner.Services.UserService.ChangeActiveProcessor
{
    public class ChangeActiveProcessorService : Service, IChangeActiveProcessorService
    {
        private readonly IUserManagementService userManagementService;
        
        public ChangeActiveProcessorService(IUserManagementService userManagementService)
        {
            this.userManagementService = userManagementService ?? throw new ArgumentNullException(nameof(userManagementService));
        }
        
        public void SetActiveProcessor(long userId, long processorId)
        {
            var user = userManagementService.GetUserWithId(userId);
            // First throws when the user has no device with this id.
            var processor = user.MedicalDevices.First(x => x.Id == processorId);

            var medicalDevices = user.MedicalDevices;
            // Removing and then adding again puts the chosen processor last, while the other
            // devices keep their order.
            medicalDevices.Remove(processor);
            medicalDevices.Add(processor);
            
            userManagementService.UpdateUserMedicalDevices(userId, medicalDevices);
        }
    }
}
