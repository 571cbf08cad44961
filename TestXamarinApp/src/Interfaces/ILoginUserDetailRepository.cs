/*
 * Declares asynchronous storage for LoginUserModel records; Add takes a single record, and Update
 * and Remove return a bool for success.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface ILoginUserDetailRepository
    {
        Task<List<LoginUserModel>> Get();
        Task<LoginUserModel> GetById(long Id);
        Task<bool> Add(LoginUserModel loginUser);
        Task<bool> Update(LoginUserModel loginUser);
        Task<bool> Remove(long Id);
        Task<IEnumerable<LoginUserModel>> Query(System.Func<LoginUserModel, bool> predicate);
    }
}
