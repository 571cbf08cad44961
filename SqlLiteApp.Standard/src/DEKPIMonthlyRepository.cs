/*
 * Stores and reads DEKPIMonthly rows in DrabetixDB.db under MyDocuments through one
 * DrabetixContext per repository. Add inserts a batch in one SaveChangesAsync call. Remove deletes
 * one row by Id. Update replaces a row by Id with a delete and an insert inside a transaction.
 * Failures return false or null rather than throwing, except from GetById.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;

namespace SqlLiteApp.Standard
{
    public class DEKPIMonthlyRepository : IDEKPIMonthlyRepository
    {
        /// <summary>
        /// Every method reads and writes through this context, so tracked entries carry over from
        /// one call to the next on the same instance.
        /// </summary>
        private readonly DrabetixContext _drabetixContext;

        public DEKPIMonthlyRepository(string dbPath)
        {
            // The dbPath argument is never used; the file is always DrabetixDB.db in the
            // MyDocuments folder.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DrabetixDB.db");
            _drabetixContext = new DrabetixContext(path);
        }
       
        public async Task<bool> Add(List<DEKPIMonthly> deKPIMonthly)
        {
            // Overwritten for each item, so it reports the last item only; an empty list saves
            // nothing and returns false.
            bool isAdded = false;
            try
            {
                foreach (var item in deKPIMonthly)
                {
                    var data = await _drabetixContext.AddAsync(item);
                    isAdded = data.State == Microsoft.EntityFrameworkCore.EntityState.Added;
                }

                // One save for the whole batch, which EF Core wraps in its own transaction, so a
                // failing insert leaves none of the batch written.
                await _drabetixContext.SaveChangesAsync();
                return isAdded;
            }
            catch (Exception ex)
            {
                // Detaches the queued entries so a later save on this shared context does not
                // submit the failed inserts again.
                _drabetixContext.ChangeTracker.Clear();
                var z = ex.InnerException?.ToString();
                return false;
            }
        }

        public async Task<List<DEKPIMonthly>> Get()
        {
            try
            {
                // An empty table gives an empty list; null means the query threw.
                return await _drabetixContext.dEKPIMonthlyModel.ToListAsync();
            }
            catch (Exception ex)
            {
                var z = ex.ToString();
                return null;
            }
        }

        public async Task<DEKPIMonthly> GetById(long Id)
        {
            // Null when no row has this Id; exceptions are not caught here.
            return await _drabetixContext.dEKPIMonthlyModel.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public Task<List<DEKPIMonthly>> GetBySEId(long Id)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<DEKPIMonthly>> Query(Func<DEKPIMonthly, bool> predicate)
        {
            throw new NotImplementedException();
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                // With no matching row, model is null and Remove throws, so the catch returns
                // false.
                var model = await _drabetixContext.dEKPIMonthlyModel.FirstOrDefaultAsync(x => x.Id == Id);
                var result = _drabetixContext.Remove(model);
                var isDeleted = result.State == Microsoft.EntityFrameworkCore.EntityState.Deleted;
                await _drabetixContext.SaveChangesAsync();
                return isDeleted;
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        public async Task<bool> Update(DEKPIMonthly dEKPIMonthly)
        {
            try
            {
                // Update is delete-then-insert, saved as two steps of one transaction, so a failed
                // insert keeps the old row.
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                // Keyed on primary key Id; when no row matches, nothing is deleted and the object
                // is simply inserted.
                var record = await _drabetixContext.dEKPIMonthlyModel.FirstOrDefaultAsync(x => x.Id == dEKPIMonthly.Id);
                if (record != null)
                {
                    var result = _drabetixContext.Remove(record);
                    if (result != null)
                    {
                        // Saving the delete first detaches the old tracked row, so AddAsync can
                        // track the new instance with the same key.
                        await _drabetixContext.SaveChangesAsync();
                    }
                }

                var addResult = await _drabetixContext.AddAsync(dEKPIMonthly);
                var isAdded = addResult.State == Microsoft.EntityFrameworkCore.EntityState.Added;
                if (isAdded)
                {
                    await _drabetixContext.SaveChangesAsync();
                }

                // If anything throws before this commit, the uncommitted transaction is disposed
                // and rolls back the delete.
                await transaction.CommitAsync();
                return true;
            }
            catch (Exception ex)
            {
                _drabetixContext.ChangeTracker.Clear();
                var z = ex.ToString();
                return false;
            }
        }
    }
}
