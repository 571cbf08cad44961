/*
 * Declares asynchronous storage for DealerSkillParameters records: read all or by id, add a list,
 * update one and remove by id, with no predicate query.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IDESkillParametersRepository
    {
        Task<List<DealerSkillParameters>> Get();
        Task<DealerSkillParameters> GetById(long Id);
        Task<bool> Add(List<DealerSkillParameters> questions);
        Task<bool> Update(DealerSkillParameters questions);
        Task<bool> Remove(long Id);
    }
}
