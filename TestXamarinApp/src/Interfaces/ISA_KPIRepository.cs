/*
 * Declares asynchronous storage for SA_KPIModel records, where Add takes a whole list while Update
 * and Remove each act on one record and return a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface ISA_KPIRepository
    {
        Task<List<SA_KPIModel>> Get();
        Task<SA_KPIModel> GetById(long Id);
        Task<bool> Add(List<SA_KPIModel> saKPIMonthly);
        Task<bool> Update(SA_KPIModel saKPIMonthly);
        Task<bool> Remove(long Id);
        Task<IEnumerable<SA_KPIModel>> Query(System.Func<SA_KPIModel, bool> predicate);
    }
}
