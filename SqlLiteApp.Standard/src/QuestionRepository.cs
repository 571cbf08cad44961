/*
 * Keeps question rows in the SQLite database in step with lists from callers, updating a stored
 * row when SubParameterId, SKillMatrixId and QuestionId all match and inserting otherwise. One
 * DrabetixContext is built per repository and reused by every call, so entities loaded or staged
 * by one call stay tracked for the next. Write methods catch any exception and report it as false.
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
    /// <summary>
    /// Stores question rows in the SQLite database through DrabetixContext, merging on
    /// SubParameterId, SKillMatrixId and QuestionId.
    /// </summary>
    public class QuestionRepository : IQuestionRepository
    {
        readonly DrabetixContext _drabetixContext;
        public QuestionRepository(string dbPath)
        {
            // The dbPath argument is ignored; the file is always DrabetixDB.db under the
            // MyDocuments folder.
            string dbLocation = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "DrabetixDB.db");
            _drabetixContext = new DrabetixContext(dbLocation);
        }

        public async Task<bool> Add(List<Questions> user)
        {
            bool isAdded = false;
            try
            {
                foreach (var item in user)
                {
                    // This query reads the database, not the changes staged earlier in this loop,
                    // so two list entries with the same three ids are both inserted rather than
                    // merged with each other.
                    var already = await _drabetixContext.questions.FirstOrDefaultAsync(x => x.SubParameterId == item.SubParameterId && x.SKillMatrixId == item.SKillMatrixId && x.QuestionId == item.QuestionId);
                    if (already != null)
                    {
                        already.SKillMatrixId = item.SKillMatrixId;
                        already.QuestionName = item.QuestionName;
                        already.SubParameterId = item.SubParameterId;
                        already.Type = item.Type;

                        // Marking the tracked row Modified makes the save write all of its
                        // columns, not only those that changed.
                        _drabetixContext.Entry(already).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                        isAdded = true;
                    }
                    else
                    {
                        var status = await _drabetixContext.AddAsync(item);
                        // isAdded is set by any inserted or updated item; an empty list returns
                        // false.
                        isAdded = status.State == Microsoft.EntityFrameworkCore.EntityState.Added;
                    }
                }
                // The whole list is written in this one save, so if it throws, none of the staged
                // rows is stored.
                await _drabetixContext.SaveChangesAsync();
                return (isAdded);
            }
            catch (Exception ex)
            {
                // Without clearing, the failed inserts and updates would stay tracked on this
                // shared context and be sent again by its next save.
                _drabetixContext.ChangeTracker.Clear();
                ex.InnerException?.ToString();
                return false;
            }
        }

        public async Task<IEnumerable<Questions>> Get()
        {
            try
            {
                return await _drabetixContext.questions.ToListAsync();
            }
            catch (Exception ex)
            {
                // A failed query gives null, not an empty list.
                return null;
            }
        }
        public async Task<List<Questions>> GetBySEId(long Id)
        {
            return await _drabetixContext.questions.ToListAsync();
        }
        public async Task<Questions> GetById(long Id)
        {
            // FindAsync returns a row this context already tracks without a query, and null when
            // no row has that key.
            return await _drabetixContext.questions.FindAsync(Id);
        }

        public Task<IEnumerable<Questions>> Query(Func<Questions, bool> predicate)
        {
            throw new NotImplementedException();
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                var AddQuestions = await _drabetixContext.questions.FirstOrDefaultAsync(x => x.Id == Id);
                // If no row has the Id, the entity is null, Remove throws and the catch returns
                // false; a save that throws after a successful Remove also ends in false.
                var wasRemoved = _drabetixContext.Remove(AddQuestions);
                bool isDeleted = wasRemoved.State == Microsoft.EntityFrameworkCore.EntityState.Deleted;
                await _drabetixContext.SaveChangesAsync();

                return isDeleted;
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }

        }
        /// <summary>
        /// Replaces the row by deleting it and inserting the passed object, in two saves of one
        /// transaction.
        /// </summary>
        public async Task<bool> Update(Questions user)
        {
            try
            {
                // Both saves run in this transaction; if anything throws before the commit,
                // disposing it uncommitted rolls the delete back and the stored row is left as it
                // was.
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                // first delete record 
                var already = await _drabetixContext.questions.FirstOrDefaultAsync(x => x.Id == user.Id);
                // With no row for this Id, nothing is deleted and the call acts as a plain insert.
                if (already != null)
                {
                    if (_drabetixContext.Remove(already) != null)
                        await _drabetixContext.SaveChangesAsync();
                }
                // add new record
                if ((await _drabetixContext.AddAsync(user)).State == Microsoft.EntityFrameworkCore.EntityState.Added)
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
