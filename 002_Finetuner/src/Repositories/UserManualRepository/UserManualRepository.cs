/*
 * Downloads the user manual for a language and app version through RestService, throwing
 * GeneralException with the returned title and description when no result arrives.
 */
using System;
using System.Threading.Tasks;
using Finetuner.Exceptions;
using Finetuner.Services.DataStorage.RestService;

namespace Finetuner.Repositories.UserManualRepository
{
    public class UserManualRepository : IUserManualRepository
    {
        public async Task<byte[]> GetUserManual(string language, string appVersion, string region = "")
        {
            var result = await RestService.Instance.TryAndHandleRemoteRequest(async () =>
                await RestService.Instance.GetUserManual(language, appVersion, ""));
            if (result.Item1 == null)
            {
                throw new GeneralException(result.Item2.Title, result.Item2.Description);
            }

            // Any result that is not a byte array comes back as null.
            return result.Item1 as byte[];
        }
    }
}
