/*
 * Persists DEAnswers rows in the SQLite file DrabetixDB.db through one DrabetixContext per
 * repository instance. Add stages a list of inserts and commits them with one save. Update swaps a
 * row for a new instance through a delete and an insert inside a transaction. Failed writes return
 * false and clear the change tracker, so the shared context holds nothing stale for the next call.
 * Get returns null on failure, while the other reads let exceptions through.
 */
using System;
using TestXamarinApp.Interfaces;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using TestXamarinApp.Model;
using Microsoft.EntityFrameworkCore;
using System.IO;

namespace SqlLiteApp.Standard
{
    public class DEAnswerRepository : IDEAnswerRepository
    {
        /// <summary>
        /// Reused by every call on this instance, so its tracked entities persist between calls.
        /// </summary>
        private readonly DrabetixContext _drabetixContext;
        /// <summary>
        /// The dbPath argument is not used; the file is always DrabetixDB.db in the MyDocuments
        /// folder.
        /// </summary>
        public DEAnswerRepository(string dbPath)
        {
            var sqliteFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DrabetixDB.db");
            _drabetixContext = new DrabetixContext(sqliteFilename);
        }

        public async Task<bool> Add(List<DEAnswers> deAnswers)
        {
            bool isAdded = false;
            try
            {
                foreach (var item in deAnswers)
                {
                        var res = await _drabetixContext.AddAsync(item);
                        // Only the last item's state survives in isAdded. An empty list returns
                        // false after an empty save.
                        isAdded = res.State == EntityState.Added;
                }
                

                // A single save covers the whole list.
                await _drabetixContext.SaveChangesAsync();

                return isAdded;
            }
            catch (Exception ex)
            {
                // Discards the staged inserts so a later save on this context does not retry them.
                _drabetixContext.ChangeTracker.Clear();
                var t = ex.InnerException?.ToString();
                return false;
            }
        }

        public async Task<List<DEAnswers>> Get()
        {
            try
            {
                return await _drabetixContext.DEAnswers.ToListAsync();
            }
            catch (Exception ex)
            {
                ex.ToString();
                // Failure is reported as null, distinct from the empty list of an empty table.
                return null;
            }
        }

        public async Task<DEAnswers> GetById(long Id)
        {
            // Null when the Id is absent.
            return await _drabetixContext.DEAnswers.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public async Task<List<DEAnswers>> GetBySEId(long Id)
        {
            return await _drabetixContext.DEAnswers.ToListAsync();

        }

        public async Task<IEnumerable<DEAnswers>> Query(Func<DEAnswers, bool> predicate)
        {
            // The whole table is materialised because a Func predicate runs only in memory.
            return (await _drabetixContext.DEAnswers.ToListAsync()).Where(predicate).ToList();
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                var obj = await _drabetixContext.DEAnswers.FirstOrDefaultAsync(x => x.Id == Id);
                // Throws when obj is null, that is when no row has the Id, and the catch returns
                // false.
                var res = _drabetixContext.Remove(obj);
                bool isDeleted = res.State == EntityState.Deleted;
                await _drabetixContext.SaveChangesAsync();
                return isDeleted;
            }
            catch (Exception ex)
            {

                return false;
            }
        }

        /// <summary>
        /// Delete and insert happen in separate saves of one transaction; if the insert fails the
        /// old row is kept. Returns true whether or not a row existed.
        /// </summary>
        public async Task<bool> Update(DEAnswers deAnswers)
        {
            try
            {
                // If anything below throws, the undisposed-uncommitted transaction rolls back on
                // dispose, undoing the delete.
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                var already = await _drabetixContext.DEAnswers.FirstOrDefaultAsync(x => x.Id == deAnswers.Id);
                if (already != null)
                {
                    var res = _drabetixContext.Remove(already);
                    if (res != null)
                    {
                        // Saving the delete first detaches the old tracked instance, so adding one
                        // with the same key does not clash.
                        await _drabetixContext.SaveChangesAsync();
                    }
                }
                var updateModel = await _drabetixContext.AddAsync(deAnswers);
                if (updateModel.State == EntityState.Added)
                {
                    await _drabetixContext.SaveChangesAsync(); 
                }
                await transaction.CommitAsync();
                return true;
            }
            catch (Exception ex)
            {
                // Empties the tracker after a failed replace.
                _drabetixContext.ChangeTracker.Clear();
                var exp = ex.ToString();
                return false;
            }
        }
    }
}
