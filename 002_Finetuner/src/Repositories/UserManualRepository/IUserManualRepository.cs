/*
 * Fetches the user manual as bytes for a language and app version; the region is optional.
 */
using System.Threading.Tasks;

namespace Finetuner.Repositories.UserManualRepository
{
    public interface IUserManualRepository
    {
        Task<byte[]> GetUserManual(string language, string appVersion, string region = "");
    }
}
