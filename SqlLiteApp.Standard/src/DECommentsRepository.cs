/*
 * Reads and writes DEComments rows in the SQLite file DrabetixDB.db through a DrabetixContext
 * owned by the repository instance. Add stages each comment as an insert and commits the list with
 * one save. Update replaces a row by deleting and saving it first, then inserting the new
 * instance, all in one transaction. After any failed write the change tracker is cleared so the
 * long-lived context carries no leftovers.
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
    public class DECommentsRepository : IDECommentsRepository
    {
        /// <summary>
        /// One context for the repository's lifetime; tracked entities persist across method calls.
        /// </summary>
        private readonly DrabetixContext _drabetixContext;
        /// <summary>
        /// The dbPath argument is not used; the file is always DrabetixDB.db in the MyDocuments
        /// folder.
        /// </summary>
        public DECommentsRepository(string dbPath)
        {
            var sqliteFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DrabetixDB.db");
            _drabetixContext = new DrabetixContext(sqliteFilename);
        }

        public async Task<bool> Add(List<DEComments> comments)
        {
            bool isAdded = false;
            try
            {
                foreach (var item in comments)
                {
                        var res = await _drabetixContext.AddAsync(item);
                        // Each pass overwrites the flag, so the last item decides the result. An
                        // empty list yields false.
                        isAdded = res.State == EntityState.Added;
                }
                // All staged comments are written in this one save.
                await _drabetixContext.SaveChangesAsync();

                return isAdded;
            }
            catch (Exception ex)
            {
                // Without clearing, the failed inserts would stay staged and be resent by the next
                // save on this context.
                _drabetixContext.ChangeTracker.Clear();
                var t = ex.InnerException?.ToString();
                return false;
            }
        }

        public async Task<List<DEComments>> Get()
        {
            try
            {
                return await _drabetixContext.DECommentsModel.ToListAsync();
            }
            catch (Exception ex)
            {
                ex.ToString();
                // Null marks a failed read; an empty table gives an empty list.
                return null;
            }
        }

        public async Task<DEComments> GetById(long Id)
        {
            // Returns null when no comment has this Id.
            return await _drabetixContext.DECommentsModel.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public async Task<IEnumerable<DEComments>> Query(Func<DEComments, bool> predicate)
        {
            // Loads every comment, then applies the delegate in memory, since it cannot become
            // SQL.
            return (await _drabetixContext.DECommentsModel.ToListAsync()).Where(predicate).ToList();
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                var obj = await _drabetixContext.DECommentsModel.FirstOrDefaultAsync(x => x.Id == Id);
                // No match makes obj null, Remove throws, and the catch returns false.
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
        /// Replaces rather than edits: the old row is deleted and saved first, in a transaction that
        /// an insert failure rolls back. Returns true even when no prior row existed.
        /// </summary>
        public async Task<bool> Update(DEComments comments)
        {
            try
            {
                // An uncommitted transaction rolls back when disposed, which restores the deleted
                // comment if the insert fails.
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                var already = await _drabetixContext.DECommentsModel.FirstOrDefaultAsync(x => x.Id == comments.Id);
                if (already != null)
                {
                    var res = _drabetixContext.Remove(already);
                    if (res != null)
                    {
                        // This save detaches the old instance so the incoming one, with the same
                        // key, can be tracked.
                        await _drabetixContext.SaveChangesAsync();
                    }
                }
                var updateModel = await _drabetixContext.AddAsync(comments);
                if (updateModel.State == EntityState.Added)
                {
                    await _drabetixContext.SaveChangesAsync();
                }
                await transaction.CommitAsync();
                return true;
            }
            catch (Exception ex)
            {
                // Leaves the context with nothing tracked after the failed replace.
                _drabetixContext.ChangeTracker.Clear();
                var exp = ex.ToString();
                return false;
            }
        }
    }
}
