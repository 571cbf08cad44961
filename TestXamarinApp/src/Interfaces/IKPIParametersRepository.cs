/*
 * Declares asynchronous storage for KPIParameters records: read all, by id or by SE id, add a
 * whole list, update one, remove by id, and predicate query.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IKPIParametersRepository
    {
        Task<List<KPIParameters>> Get();
        Task<KPIParameters> GetById(long Id);
        Task<List<KPIParameters>> GetBySEId(long Id);
        Task<bool> Add(List<KPIParameters> answers);
        Task<bool> Update(KPIParameters answers);
        Task<bool> Remove(long Id);
        Task<IEnumerable<KPIParameters>> Query(System.Func<KPIParameters, bool> predicate);
    }
}
