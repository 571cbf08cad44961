/*
 * Keeps login records in the SQLite database at the path given to the constructor, using one
 * DrabetixContext for the repository's lifetime. Add acts as an upsert keyed on userName. Update
 * replaces the row with the same Id inside a transaction, and Remove deletes by Id; write failures
 * clear the change tracker and come back as false.
 */
using System;
using System.Collections.Generic;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;

namespace SqlLiteApp.Standard
{
    public class LoginRepository : ILoginRepository
    {
        private readonly DrabetixContext _drabetixContext;

        public LoginRepository(string dbPath)
        {            
            _drabetixContext = new DrabetixContext(dbPath);
        }


        public async Task<bool> Add(LoginModel loginModel)
        {
            bool isAdded = false;
            try
            {
                if (loginModel != null)
                {
                    // Matching is by userName, so adding a login for a known user updates that row
                    // instead of inserting a second one.
                    var login = await _drabetixContext.LoginModel.FirstOrDefaultAsync(x => x.userName == loginModel.userName);
                    
                    if (login != null)
                    {
                        login.FirstName = loginModel.FirstName;
                        login.LastName = loginModel.LastName;
                        login.Password = loginModel.Password;
                        // The entity came from this context and is already tracked; marking it
                        // Modified makes SaveChangesAsync write every column, not just the three
                        // copied above.
                        _drabetixContext.Entry(login).State = EntityState.Modified;
                        isAdded = true;
                    }
                    else
                    {
                        var userModel = await _drabetixContext.AddAsync(loginModel);
                        isAdded = (userModel.State == EntityState.Added);
                    }
                }

                // This runs even when loginModel is null; nothing is pending then and the method
                // returns false.
                await _drabetixContext.SaveChangesAsync();
                return isAdded;
            }
                
            catch(Exception ex)
            {
                _drabetixContext.ChangeTracker.Clear();
                ex.ToString();
                return false;
            }
        }

        public async Task<List<LoginModel>> Get()
        {
            try
            {
                return await _drabetixContext.LoginModel.ToListAsync();
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public async Task<LoginModel> GetById(long Id)
        {
            // FindAsync returns an already tracked entity with this key without querying,
            // otherwise it reads the row; it gives null if none exists.
            return await _drabetixContext.LoginModel.FindAsync(Id);
        }


        public Task<IEnumerable<LoginModel>> Query(Func<LoginModel, bool> predicate)
        {
            throw new NotImplementedException();
        }
        public async Task<bool> Remove(long Id)
        {
            try
            {
                var already = await _drabetixContext.LoginModel.FirstOrDefaultAsync(x => x.Id == Id);
                // No row with this Id means already is null, Remove throws and the result is
                // false.
                var removeUserModel = _drabetixContext.Remove(already);
                bool isDeleted = (removeUserModel.State == EntityState.Deleted);
                await _drabetixContext.SaveChangesAsync();

                return isDeleted;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public async Task<bool> Update(LoginModel loginModel)
        {
            try
            {
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                var already = await _drabetixContext.LoginModel.FirstOrDefaultAsync(x => x.Id == loginModel.Id);
                // The intermediate save detaches the deleted row so the passed object, sharing its
                // Id, can be added. The transaction keeps the delete and the insert together, and
                // an exception before commit rolls both back.
                if (already != null) 
                    if(_drabetixContext.Remove(already) != null)
                        await _drabetixContext.SaveChangesAsync();
                
                if ((await _drabetixContext.AddAsync(loginModel)).State == EntityState.Added)
                    await _drabetixContext.SaveChangesAsync();
                await transaction.CommitAsync();
                return true;

            }
            catch (Exception ex)
            {
                _drabetixContext.ChangeTracker.Clear();
                ex.ToString();
                return false;
            }
        }
    }
}
