/*
 * Stores LoginUserModel records in the SQLite file at the given path through a DrabetixContext
 * that lives as long as the repository. Add inserts one record, Update swaps the row having the
 * same Id for the passed object within a transaction, and Remove deletes by Id. Failures return
 * false or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;

namespace SqlLiteApp.Standard
{
    public class LoginUserDetailRepository : ILoginUserDetailRepository
    {

        private readonly DrabetixContext _drabetixContext;

        public LoginUserDetailRepository(string dbPath)
        {
            _drabetixContext = new DrabetixContext(dbPath);
        }

        public async Task<bool> Add(LoginUserModel loginUser)
        {
            bool isAdded = false;
            try
            {
                // A null argument skips the insert, the save has nothing to write, and false is
                // returned.
                if (loginUser != null)
                {
                    var storeModel = await _drabetixContext.AddAsync(loginUser);
                    isAdded = (storeModel.State == EntityState.Added);
                }
                await _drabetixContext.SaveChangesAsync();
                return isAdded;
            }
            catch (Exception ex)
            {
                // Clearing tracked entities stops a rejected insert from being retried by the next
                // save on this shared context.
                _drabetixContext.ChangeTracker.Clear();
                return false;
            }
        }

        public async Task<List<LoginUserModel>> Get()
        {
            try
            {
                return await _drabetixContext.loginUserModels.ToListAsync();
            }
            catch (Exception ex)
            {
                // Null marks a failed read; an empty table gives an empty list.
                return null;
            }
        }

        public async Task<LoginUserModel> GetById(long Id)
        {
            return await _drabetixContext.loginUserModels.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public Task<IEnumerable<LoginUserModel>> Query(Func<LoginUserModel, bool> predicate)
        {
            throw new NotImplementedException();
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                var already = await _drabetixContext.loginUserModels.FirstOrDefaultAsync(x => x.Id == Id);
                // When no row matches, already is null and this throws, so the catch yields false.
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

        public async Task<bool> Update(LoginUserModel loginUser)
        {
            try
            {
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                var already = await _drabetixContext.loginUserModels.FirstOrDefaultAsync(x => x.Id == loginUser.Id);
                // Saving the delete first detaches the old instance, so the incoming object with
                // the same Id can be tracked; without a match the method simply inserts.
                if (already != null)
                    if (_drabetixContext.Remove(already) != null)
                        await _drabetixContext.SaveChangesAsync();

                if ((await _drabetixContext.AddAsync(loginUser)).State == EntityState.Added)
                    await _drabetixContext.SaveChangesAsync();
                // Commit makes the delete and the insert durable together; an exception earlier
                // disposes the transaction uncommitted and rolls both back.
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
