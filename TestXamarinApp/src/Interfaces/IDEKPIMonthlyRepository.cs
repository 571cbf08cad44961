/*
 * Declares asynchronous storage for DEKPIMonthly records: read all, by id or by SE id, add a whole
 * list, update one, remove by id, and predicate query.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IDEKPIMonthlyRepository
    {
        Task<List<DEKPIMonthly>> Get();
        Task<DEKPIMonthly> GetById(long Id);
        Task<List<DEKPIMonthly>> GetBySEId(long Id);
        Task<bool> Add(List<DEKPIMonthly> deKPIMonthly);
        Task<bool> Update(DEKPIMonthly deKPIMonthly);
        Task<bool> Remove(long Id);
        Task<IEnumerable<DEKPIMonthly>> Query(System.Func<DEKPIMonthly, bool> predicate);
    }
}
