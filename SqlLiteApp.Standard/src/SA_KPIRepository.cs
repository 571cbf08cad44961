/*
 * Stores SA_KPIModel rows for callers, with Add inserting every item as a new row instead of
 * merging it with stored ones. The repository's single DrabetixContext serves all of its calls, so
 * tracked entities carry over between them, and each write method turns any exception into a false
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;

namespace SqlLiteApp.Standard
{
    public class SA_KPIRepository : ISA_KPIRepository
    {
        readonly DrabetixContext _drabetixContext;
        public SA_KPIRepository(string dbPath)
        {
            // The dbPath argument is ignored; the path is always MyDocuments/DrabetixDB.db.
            string dbLocation = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "DrabetixDB.db");
            _drabetixContext = new DrabetixContext(dbLocation);
        }

        public async Task<bool> Add(List<SA_KPIModel> saKPIMonthly)
        {
            bool isAdded = false;
            try
            {
                foreach (var item in saKPIMonthly)
                {
                    // With no lookup before AddAsync, passing the same list twice stores each row
                    // twice; an empty list saves nothing and returns false.
                    var status = await _drabetixContext.AddAsync(item);
                    isAdded = status.State == Microsoft.EntityFrameworkCore.EntityState.Added;
                }
                await _drabetixContext.SaveChangesAsync();
                return (isAdded);
            }
            catch (Exception ex)
            {
                // Clearing stops the failed inserts, still tracked by the shared context, from
                // being retried by its next save.
                _drabetixContext.ChangeTracker.Clear();
                ex.InnerException?.ToString();
                return false;
            }
        }

        public async Task<List<SA_KPIModel>> Get()
        {
            try
            {
                return await _drabetixContext.sA_KPIModels.ToListAsync();
            }
            catch (Exception ex)
            {
                ex.ToString();
                // Callers get null on a failed query, not an empty list.
                return null;
            }
        }

        public async Task<SA_KPIModel> GetById(long Id)
        {
            // The query always runs against the database and returns null when no row has the Id.
            return await _drabetixContext.sA_KPIModels.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public Task<IEnumerable<SA_KPIModel>> Query(Func<SA_KPIModel, bool> predicate)
        {
            throw new NotImplementedException();
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                var SA_KPIMonthly = await _drabetixContext.sA_KPIModels.FirstOrDefaultAsync(x => x.Id == Id);
                // A missing row makes this Remove throw on null, which the catch turns into false.
                var wasRemoved = _drabetixContext.Remove(SA_KPIMonthly);
                bool isDeleted = wasRemoved.State == Microsoft.EntityFrameworkCore.EntityState.Deleted;
                await _drabetixContext.SaveChangesAsync();

                return isDeleted;
            }
            catch (Exception ex)
            {
                return false;
            }

        }
        /// <summary>
        /// Delete then insert in two saves of one transaction; if the insert fails, the old row is
        /// kept.
        /// </summary>
        public async Task<bool> Update(SA_KPIModel saKPIMonthly)
        {
            try
            {
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                // first delete record 
                var already = await _drabetixContext.sA_KPIModels.FirstOrDefaultAsync(x => x.Id == saKPIMonthly.Id);
                if (already != null)
                {
                    // Remove returns an entry, never null, so this first save runs whenever a
                    // matching row was found.
                    if (_drabetixContext.Remove(already) != null)
                        await _drabetixContext.SaveChangesAsync();
                }
                // add new record
                if ((await _drabetixContext.AddAsync(saKPIMonthly)).State == Microsoft.EntityFrameworkCore.EntityState.Added)
                    await _drabetixContext.SaveChangesAsync();

                // Only this commit makes the delete and insert permanent; until then, the earlier
                // saves can still be rolled back together.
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
