/*
 * Generic store that fetches by long ID and adds synchronously, while updating is asynchronous and
 * returns success.
 */
using System.Threading.Tasks;

namespace Finetuner.Repositories
{
    public interface IRepository<T>
    {
        T Get(long id);
        Task<bool> Update(T entity);
        void Add(T entity);
    }
}
