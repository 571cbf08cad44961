/*
 * Declares asynchronous storage for Questions records; Get returns an IEnumerable, while GetBySEId
 * returns a List for one SE id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IQuestionRepository
    {
        Task<IEnumerable<Questions>> Get();
        Task<Questions> GetById(long Id);
        Task<List<Questions>> GetBySEId(long Id);
        Task<bool> Add(List<Questions> questions);
        Task<bool> Update(Questions questions);
        Task<bool> Remove(long Id);
        Task<IEnumerable<Questions>> Query(System.Func<Questions, bool> predicate);
    }
}
