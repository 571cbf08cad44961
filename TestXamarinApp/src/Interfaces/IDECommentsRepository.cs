/*
 * Declares asynchronous storage for DEComments records with the usual read, list add, update,
 * remove and query calls, but no lookup by SE id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IDECommentsRepository
    {
        Task<List<DEComments>> Get();
        Task<DEComments> GetById(long Id);

        Task<bool> Add(List<DEComments> comments);
        Task<bool> Update(DEComments comments);
        Task<bool> Remove(long Id);
        Task<IEnumerable<DEComments>> Query(System.Func<DEComments, bool> predicate);
    }
}
