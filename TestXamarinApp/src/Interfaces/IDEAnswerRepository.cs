/*
 * Declares asynchronous storage for DEAnswers records: read all, by id or by SE id, add a list,
 * update one, remove by id, and predicate query.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IDEAnswerRepository
    {
        Task<List<DEAnswers>> Get();
        Task<DEAnswers> GetById(long Id);
        Task<List<DEAnswers>> GetBySEId(long Id);
        Task<bool> Add(List<DEAnswers> deAnswers);
        Task<bool> Update(DEAnswers deAnswers);
        Task<bool> Remove(long Id);
        Task<IEnumerable<DEAnswers>> Query(System.Func<DEAnswers, bool> predicate);
    }
}
