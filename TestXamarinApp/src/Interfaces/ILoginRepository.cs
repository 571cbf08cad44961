/*
 * Declares asynchronous storage for LoginModel records; unlike most repositories here, Add takes a
 * single record rather than a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface ILoginRepository
    {
       
        Task<List<LoginModel>> Get();
        Task<LoginModel> GetById(long Id);
        Task<bool> Add(LoginModel loginModel);
        Task<bool> Update(LoginModel loginModel);
        Task<bool> Remove(long Id);
        Task<IEnumerable<LoginModel>> Query(System.Func<LoginModel, bool> predicate);
    }
}
