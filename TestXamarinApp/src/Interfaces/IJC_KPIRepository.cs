/*
 * Declares asynchronous storage for JC_KPIModel records, where Add takes a whole list while Update
 * and Remove each act on one record and return a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IJC_KPIRepository
    {
        Task<List<JC_KPIModel>> Get();
        Task<JC_KPIModel> GetById(long Id);
        Task<bool> Add(List<JC_KPIModel> jcKPIMonthly);
        Task<bool> Update(JC_KPIModel jcKPIMonthly);
        Task<bool> Remove(long Id);
        Task<IEnumerable<JC_KPIModel>> Query(System.Func<JC_KPIModel, bool> predicate);
    }
}
