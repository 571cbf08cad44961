/*
 * Declares asynchronous storage for Schedule records: read all or by id, add a list, update one,
 * remove by id, and predicate query.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IScheduleRepository
    {
        Task<List<Schedule>> Get();
        Task<Schedule> GetById(long Id);
        Task<bool> Add(List<Schedule> calender);
        Task<bool> Update(Schedule calender);
        Task<bool> Remove(long Id);
        Task<IEnumerable<Schedule>> Query(System.Func<Schedule, bool> predicate);
    }
}
