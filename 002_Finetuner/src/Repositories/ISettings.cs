/*
 * Asynchronously loads and saves a settings object of type T, keyed by a long ID.
 */
using System.Threading.Tasks;

namespace Finetuner.Repositories
{
    public interface ISettings<T>
    {
        Task<T> GetAsync(long id);
        Task SaveAsync(long id, T settings);
    }
}
