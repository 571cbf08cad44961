/*
 * Declares asynchronous storage for DEQuestions records; Get returns an IEnumerable rather than a
 * List, while GetBySEId returns a List.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IDEQuestionsRepository
    {
        Task<IEnumerable<DEQuestions>> Get();
        Task<DEQuestions> GetById(long Id);
        Task<List<DEQuestions>> GetBySEId(long Id);
        Task<bool> Add(List<DEQuestions> questions);
        Task<bool> Update(DEQuestions questions);
        Task<bool> Remove(long Id);
        /// <summary>
        /// Because the predicate is a plain delegate, not an expression tree, it can only be run in
        /// process against each item.
        /// </summary>
        Task<IEnumerable<DEQuestions>> Query(System.Func<DEQuestions, bool> predicate);
    }
}
