/*
 * Declares asynchronous storage for DealerModel records: read all or by id, add a whole list,
 * update one, remove by id, and predicate query.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IDealerRepository
    {
        Task<List<DealerModel>> Get();
        Task<DealerModel> GetById(long Id);
        Task<bool> Add(List<DealerModel> dealers);
        Task<bool> Update(DealerModel dealers);
        Task<bool> Remove(long Id);
        Task<IEnumerable<DealerModel>> Query(System.Func<DealerModel, bool> predicate);
    }
}
