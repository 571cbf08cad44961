/*
 * Declares asynchronous storage for Answers records: read all, by id or by SE id, add a whole
 * list, update one, remove by id, and filter with a predicate.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IAnswersRepository
    {
        Task<List<Answers>> Get();
        Task<Answers> GetById(long Id);
        Task<List<Answers>> GetBySEId(long Id);
        Task<bool> Add(List<Answers> answers);
        Task<bool> Update(Answers answers);
        Task<bool> Remove(long Id);
        Task<IEnumerable<Answers>> Query(System.Func<Answers, bool> predicate);
    }
}
