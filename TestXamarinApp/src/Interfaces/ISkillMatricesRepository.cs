/*
 * Declares asynchronous storage for SkillMatrics records: read all or by id, add a list, update
 * one, remove by id, with no query.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface ISkillMatricesRepository
    {
        Task<List<SkillMatrics>> Get();
        Task<SkillMatrics> GetById(long Id);
        Task<bool> Add(List<SkillMatrics> questions);
        Task<bool> Update(SkillMatrics questions);
        Task<bool> Remove(long Id);
    }
}
