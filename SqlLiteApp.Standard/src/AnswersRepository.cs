/*
 * Stores and reads Answers rows in the SQLite file DrabetixDB.db through one DrabetixContext that
 * the constructor creates and the repository keeps for its whole lifetime. Writes stage entities
 * on that context and commit them with SaveChangesAsync. When a write fails, the change tracker is
 * cleared so staged entities do not carry into the next call. Get returns null when its read
 * throws, while the other reads let exceptions reach the caller.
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
    public class AnswersRepository : IAnswersRepository
    {
        /// <summary>
        /// Shared by every method of this instance, so entities tracked by one call stay tracked
        /// for later calls until they are saved or cleared.
        /// </summary>
        private readonly DrabetixContext _drabetixContext;
        /// <summary>
        /// The dbPath argument is not used; the file is always DrabetixDB.db in the MyDocuments
        /// folder.
        /// </summary>
        public AnswersRepository(string dbPath)
        {
            var sqliteFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DrabetixDB.db");
            _drabetixContext = new DrabetixContext(sqliteFilename);
        }

        public async Task<bool> Add(List<Answers> answers)
        {
            // Overwritten on each pass, so the result reflects only the last item. An empty list
            // leaves it false, and SaveChangesAsync still runs with nothing to write.
            bool isAdded = false;
            try
            {
                foreach (var item in answers)
                {
                        var res = await _drabetixContext.AddAsync(item);
                        isAdded = res.State == EntityState.Added;
                }
                

                // One save for the whole list, so all staged inserts are sent together.
                await _drabetixContext.SaveChangesAsync();

                return isAdded;
            }
            catch (Exception ex)
            {
                // Detaches the staged entities. Without this, the failed inserts would stay Added
                // on this shared context and be sent again by the next save.
                _drabetixContext.ChangeTracker.Clear();
                var t = ex.InnerException?.ToString();
                return false;
            }
        }

        public async Task<List<Answers>> Get()
        {
            try
            {
                return await _drabetixContext.answersModel.ToListAsync();
            }
            catch (Exception ex)
            {
                ex.ToString();
                // A failed read yields null, while an empty table yields an empty list, so callers
                // must check for null.
                return null;
            }
        }

        public async Task<Answers> GetById(long Id)
        {
            // Null when no row has this Id.
            return await _drabetixContext.answersModel.FirstOrDefaultAsync(x => x.Id == Id);
        }

        /// <summary>
        /// Returns the answers of the staff member whose StaffId is Id.
        /// </summary>
        public async Task<List<Answers>> GetBySEId(long Id)
        {
            // The filter is translated to SQL, so only matching rows are loaded.
            return await _drabetixContext.answersModel.Where(x => x.StaffId == Id).ToListAsync();

        }

        public async Task<IEnumerable<Answers>> Query(Func<Answers, bool> predicate)
        {
            // The predicate is a compiled delegate, which EF cannot translate, so the whole table
            // is loaded and then filtered in memory.
            return (await _drabetixContext.answersModel.ToListAsync()).Where(predicate).ToList();
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                // When no row matches, obj is null and Remove throws, which the catch turns into
                // false.
                var obj = await _drabetixContext.answersModel.FirstOrDefaultAsync(x => x.Id == Id);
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
        /// Replaces the row with two saves in one transaction, delete then insert. If the insert
        /// fails the delete is rolled back. Returns true even when no row existed beforehand.
        /// </summary>
        public async Task<bool> Update(Answers answers)
        {
            try
            {
                // Disposing the transaction without CommitAsync rolls it back, which is what
                // undoes the delete when a later step throws.
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                var already = await _drabetixContext.answersModel.FirstOrDefaultAsync(x => x.Id == answers.Id);
                if (already != null)
                {
                    var res = _drabetixContext.Remove(already);
                    if (res != null)
                    {
                        // Saving the delete here detaches the old instance. Adding a second
                        // instance with the same key while the first is still tracked would make
                        // EF throw.
                        await _drabetixContext.SaveChangesAsync();
                    }
                }
                var updateModel = await _drabetixContext.AddAsync(answers);
                if (updateModel.State == EntityState.Added)
                {
                    await _drabetixContext.SaveChangesAsync(); 
                }
                await transaction.CommitAsync();
                return true;
            }
            catch (Exception ex)
            {
                // Drops whatever the failed steps left tracked, so later calls on this context
                // start empty.
                _drabetixContext.ChangeTracker.Clear();
                var exp = ex.ToString();
                return false;
            }
        }
    }
}
