/*
 * Declares asynchronous storage for EmployeeModel records: read all or by id, add a whole list,
 * update one, remove by id, and predicate query.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IEmployeeRepository
    {
        Task<List<EmployeeModel>> Get();
        Task<EmployeeModel> GetById(long Id);
        Task<bool> Add(List<EmployeeModel> employeeModels);
        Task<bool> Update(EmployeeModel employeeModels);
        Task<bool> Remove(long Id);
        Task<IEnumerable<EmployeeModel>> Query(System.Func<EmployeeModel, bool> predicate);
    }
}
