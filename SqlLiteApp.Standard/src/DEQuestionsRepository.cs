/*
 * Keeps DEQuestions rows in the fixed DrabetixDB.db file under MyDocuments. Add works as an upsert
 * keyed on QuestionId: matched rows are overwritten field by field, the rest are inserted, and one
 * SaveChangesAsync call writes the batch. Update instead replaces a row by Id, deleting and
 * re-inserting it inside a transaction. Reads come straight from the DEQuestions set. Failures
 * come back as false or null rather than exceptions, except in GetById.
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
    public class DEQuestionsRepository : IDEQuestionsRepository
    {
        private readonly DrabetixContext _drabetixContext;

        public DEQuestionsRepository(string dbPath)
        {
            // The dbPath argument plays no part in the path built here.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DrabetixDB.db");
            _drabetixContext = new DrabetixContext(path);
        }

        public async Task<bool> Add(List<DEQuestions> questions)
        {
            // Each item overwrites it, so it holds the last item's outcome; an empty list returns
            // false.
            bool isAdded = false;
            try
            {
                foreach (var item in questions)
                {
                    // The match is on QuestionId, not primary key Id, and the query sees saved
                    // rows only, not items added earlier in this loop.
                    var question = await _drabetixContext.DEQuestions.FirstOrDefaultAsync(x => x.QuestionId == item.QuestionId);
                    if (question != null)
                    {
                        question.Answer = item.Answer;
                        question.DealerEvaluationId = item.DealerEvaluationId;
                        question.Parameters = item.Parameters;
                        question.Question = item.Question;
                        question.QuestionId = item.QuestionId;
                        // Marking the entry Modified makes the save write every column, not only
                        // those whose values changed.
                        _drabetixContext.Entry(question).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                        isAdded = true;
                    }
                    else
                    {
                        var data = await _drabetixContext.AddAsync(item);
                        isAdded = data.State == Microsoft.EntityFrameworkCore.EntityState.Added;
                    }
                }
                // EF Core runs this single save in a transaction, so a failure applies none of the
                // batch's updates or inserts.
                await _drabetixContext.SaveChangesAsync();
                return isAdded;
            }
            catch (Exception ex)
            {
                // Detaches the modified and added entries so a later call on this context does not
                // resubmit them.
                _drabetixContext.ChangeTracker.Clear();
                var z = ex.InnerException?.ToString();
                return false;
            }
        }

        public async Task<IEnumerable<DEQuestions>> Get()
        {
            try
            {
                // An empty table gives an empty list; null signals that the query threw.
                return await _drabetixContext.DEQuestions.ToListAsync();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<DEQuestions> GetById(long Id)
        {
            return await _drabetixContext.DEQuestions.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public Task<List<DEQuestions>> GetBySEId(long Id)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<DEQuestions>> Query(Func<DEQuestions, bool> predicate)
        {
            throw new NotImplementedException();
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                // When no row has this Id, model is null and Remove throws, which the catch turns
                // into false.
                var model = await _drabetixContext.DEQuestions.FirstOrDefaultAsync(x => x.Id == Id);
                var tracking = _drabetixContext.Remove(model);
                // State is read before the save, because a successful delete leaves the entry
                // Detached.
                bool isDeleted = tracking.State == Microsoft.EntityFrameworkCore.EntityState.Deleted;
                await _drabetixContext.SaveChangesAsync();
                return isDeleted;

            }
            catch (Exception ex)
            {
                var q = ex.ToString();
                return false;
            }

        }

        public async Task<bool> Update(DEQuestions questions)
        {
            try
            {
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                // Replacement is keyed on Id; with no existing row the passed object is just
                // inserted.
                var record = await _drabetixContext.DEQuestions.FirstOrDefaultAsync(x => x.Id == questions.Id);
                if (record != null)
                {
                    var result = _drabetixContext.Remove(record);
                    if (result != null)
                    {
                        // This save detaches the deleted row, so the incoming instance with the
                        // same key can be tracked by AddAsync without a conflict.
                        await _drabetixContext.SaveChangesAsync();
                    }
                }

                var addResult = await _drabetixContext.AddAsync(questions);
                if (addResult.State == Microsoft.EntityFrameworkCore.EntityState.Added)
                {
                    await _drabetixContext.SaveChangesAsync();
                }

                // Commits both steps together; an exception before this point disposes the
                // uncommitted transaction, rolling back the delete so the old row survives.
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
