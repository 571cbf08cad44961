/*
 * Declares asynchronous storage for CRM_KPIModel records, where Add takes a whole list while
 * Update and Remove each act on one record and return a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface ICRM_KPIRepository
    {
        Task<List<CRM_KPIModel>> Get();
        Task<CRM_KPIModel> GetById(long Id);
        Task<bool> Add(List<CRM_KPIModel> crmKPIMonthly);
        Task<bool> Update(CRM_KPIModel crmKPIMonthly);
        Task<bool> Remove(long Id);
        Task<IEnumerable<CRM_KPIModel>> Query(System.Func<CRM_KPIModel, bool> predicate);
    }
}
