/*
 * Stores and reads JC_KPIModel rows through a DrabetixContext that the repository creates once and
 * keeps, so entities tracked by one call stay tracked for later calls. Add inserts a batch in one
 * save, Update replaces a row by Id inside a transaction, and Remove deletes by Id; failed writes
 * clear tracking and return false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;

namespace SqlLiteApp.Standard
{

    public class JC_KPIRepository : IJC_KPIRepository
    {

        private readonly DrabetixContext _drabetixContext;

        public JC_KPIRepository(string dbPath)
        {
            // The context opens DrabetixDB.db in the user's Documents folder.
            string _dbPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            "DrabetixDB.db");

            _drabetixContext = new DrabetixContext(_dbPath);
        }

        public async Task<bool> Add(List<JC_KPIModel>  jcKPIMonthly)
        {
            bool isAdded = false;
            try
            {
                // Every item is tracked as Added and all of them go to the database in one
                // SaveChangesAsync; isAdded ends as the state of the last item, and an empty list
                // saves nothing and returns false.
                foreach(var item in jcKPIMonthly)
                {
                    var jcKPI = await _drabetixContext.AddAsync(item);
                    isAdded = (jcKPI.State == EntityState.Added);
                }
                await _drabetixContext.SaveChangesAsync();
                return isAdded;
            }
            catch (Exception ex)
            {
                // Clearing detaches the entities that failed to save, so the next call on this
                // long-lived context does not try to write them again.
                _drabetixContext.ChangeTracker.Clear();
                ex.InnerException?.ToString();
                return false;
            }
        }

        public async Task<List<JC_KPIModel>> Get()
        {
            try
            {
                return await _drabetixContext.jC_KPIModels.ToListAsync();
            }
            catch (Exception ex)
            {
                ex.ToString();
                return null;
            }
        }

        public async Task<JC_KPIModel> GetById(long Id)
        {
            return await _drabetixContext.jC_KPIModels.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public Task<IEnumerable<JC_KPIModel>> Query(Func<JC_KPIModel, bool> predicate)
        {
            throw new NotImplementedException();
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                var already = await _drabetixContext.jC_KPIModels.FirstOrDefaultAsync(x => x.Id == Id);
                // When no row has this Id, already is null and Remove throws, which the catch
                // turns into false.
                var state = _drabetixContext.Remove(already);
                bool isDeleted = (state.State == EntityState.Deleted);
                await _drabetixContext.SaveChangesAsync();

                return isDeleted;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public async Task<bool> Update(JC_KPIModel jcKPIMonthly)
        {
            try
            {
                // If anything below throws, the transaction is disposed uncommitted and the delete
                // is rolled back.
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                var already = await _drabetixContext.jC_KPIModels.FirstOrDefaultAsync(x => x.Id == jcKPIMonthly.Id);
                // Saving the delete here detaches the old instance, so AddAsync can then track the
                // incoming object with the same Id without a key clash.
                if (already != null)
                    if (_drabetixContext.Remove(already) != null)
                        await _drabetixContext.SaveChangesAsync();

                if ((await _drabetixContext.AddAsync(jcKPIMonthly)).State == EntityState.Added)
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
