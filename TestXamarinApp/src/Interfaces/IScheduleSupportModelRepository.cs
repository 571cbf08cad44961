/*
 * Declares asynchronous storage for ScheduleSupportModel records, where lookups and removal use
 * long ids even though the model's own ids are int.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IScheduleSupportModelRepository
    {
        Task<List<ScheduleSupportModel>> Get();
        Task<ScheduleSupportModel> GetById(long Id);
        Task<bool> Add(List<ScheduleSupportModel> scheduleSupportModels);
        Task<bool> Update(ScheduleSupportModel scheduleSupportModels);
        Task<bool> Remove(long Id);
        Task<IEnumerable<ScheduleSupportModel>> Query(System.Func<ScheduleSupportModel, bool> predicate);
    }
}
