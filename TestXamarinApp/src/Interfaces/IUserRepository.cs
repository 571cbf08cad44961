/*
 * Declares asynchronous storage for UserModel records, with each member suffixed User and GetUser
 * returning an IEnumerable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface IUserRepository
    {
        Task<IEnumerable<UserModel>> GetUser();
        Task<UserModel> GetUserById(long Id);
        Task<bool> AddUser(UserModel user);
        Task<bool> UpdateUser(UserModel user);
        Task<bool> RemoveUser(long Id);
        Task<IEnumerable<UserModel>> QueryUser(System.Func<UserModel, bool> predicate);
    }
}
