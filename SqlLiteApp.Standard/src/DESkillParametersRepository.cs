/*
 * Persists DealerSkillParameters rows through a DrabetixContext opened on the path the caller
 * passes in. Add treats DealerParameterId, ScheduleId and DealerId together as a row's identity: a
 * match gets its Name refreshed, anything else is inserted, and one SaveChangesAsync call writes
 * the batch. Update replaces a row by Id through a delete and an insert in one transaction, and
 * Remove deletes by Id. Errors surface as false or null instead of exceptions, except from
 * GetById.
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
    public class DESkillParametersRepository : IDESkillParametersRepository
    {
        private readonly DrabetixContext _drabetixContext;

        public DESkillParametersRepository(string dbPath)
        {
            // The caller's dbPath is passed through unchanged.
            _drabetixContext = new DrabetixContext(dbPath);
        }

        public async Task<bool> Add(List<DealerSkillParameters> parameters)
        {
            try
            {
                // Set by each item in turn, so the result is that of the last item.
                bool isAdded = false;
                foreach (var item in parameters)
                {
                    // The lookup sees saved rows only, so two items with the same three keys in
                    // one list are not matched against each other.
                    var skillParameter = await _drabetixContext.DealerSkillParametersModel.FirstOrDefaultAsync(x => x.DealerParameterId == item.DealerParameterId && x.ScheduleId == item.ScheduleId && x.DealerId == item.DealerId);
                    if (skillParameter != null)
                    {
                        // DealerParameterId and ScheduleId already equal the item's values through
                        // the match, so Name is the only value that can change; DealerId is left
                        // as matched.
                        skillParameter.DealerParameterId = item.DealerParameterId;
                        skillParameter.Name = item.Name;
                        skillParameter.ScheduleId = item.ScheduleId;
                        // Forcing Modified marks every property, so the save rewrites the whole
                        // row.
                        _drabetixContext.Entry(skillParameter).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                        isAdded = true;
                    }
                    else
                    {
                        var data = await _drabetixContext.AddAsync(item);
                        isAdded = data.State == Microsoft.EntityFrameworkCore.EntityState.Added;
                    }
                }
                await _drabetixContext.SaveChangesAsync();
                // An empty batch returns false.
                return isAdded;
            }
            catch (Exception ex)
            {
                // Drops the pending updates and inserts so they are not retried by this context's
                // next save.
                _drabetixContext.ChangeTracker.Clear();
                var z = ex.ToString();
                return false;
            }
        }

        public async Task<List<DealerSkillParameters>> Get()
        {
            try
            {
                // Empty list for an empty table; null only when the query fails.
                return await _drabetixContext.DealerSkillParametersModel.ToListAsync();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<DealerSkillParameters> GetById(long Id)
        {
            return await _drabetixContext.DealerSkillParametersModel.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                // No row with this Id leaves model null; Remove then throws and the method returns
                // false.
                var model = await _drabetixContext.DealerSkillParametersModel.FirstOrDefaultAsync(x => x.Id == Id);
                var tracking = _drabetixContext.Remove(model);
                // State is read before SaveChanges, after which a removed entry is Detached.
                bool isDeleted = tracking.State == Microsoft.EntityFrameworkCore.EntityState.Deleted;
                await _drabetixContext.SaveChangesAsync();
                return isDeleted;

            }
            catch (Exception ex)
            {
                return false;
            }

        }

        public async Task<bool> Update(DealerSkillParameters parameters)
        {
            try
            {
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                var record = await _drabetixContext.DealerSkillParametersModel.FirstOrDefaultAsync(x => x.Id == parameters.Id);
                // The && skips Remove when no row exists; otherwise the delete is saved first so
                // the tracked old row is detached before the same-key instance is added.
                if (record != null && _drabetixContext.Remove(record) != null)
                {
                    await _drabetixContext.SaveChangesAsync();
                }

                var addResult = await _drabetixContext.AddAsync(parameters);
                if (addResult.State == Microsoft.EntityFrameworkCore.EntityState.Added)
                {
                    await _drabetixContext.SaveChangesAsync();
                }

                // Until this commit both saves can still be undone; a failure disposes the
                // transaction uncommitted and the original row is kept.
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
