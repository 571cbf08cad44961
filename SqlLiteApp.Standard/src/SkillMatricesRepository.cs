/*
 * Stores skill matrix rows in the local database through one long-lived context that the
 * repository owns. Add upserts a batch by a composite key, Update replaces a row by Id inside a
 * transaction, and Remove deletes by Id; the write paths report failure as false instead of
 * throwing, and Get turns a failure into null.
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
    public class SkillMatricesRepository : ISkillMatricesRepository
    {
        /// <summary>
        /// Created once per repository and kept for its lifetime, so every call shares one change
        /// tracker; the catch blocks clear it so the next call does not retry a failed save.
        /// </summary>
        private readonly DrabetixContext _drabetixContext;

        public SkillMatricesRepository(string dbPath)
        {
            _drabetixContext = new DrabetixContext(dbPath);
        }

        public async Task<bool> Add(List<SkillMatrics> skills)
        {
            try
            {
                // Overwritten for every item, so the result reflects only the last item in the
                // batch; an empty list saves nothing and returns false.
                bool isAdded = false;
                foreach (var item in skills)
                {
                    // A skill is identified by SkillMatrixId, EmployeeCode and ScheduleId together;
                    // StatusImg is not copied, so a stored row keeps its evaluation state.
                    var skill = await _drabetixContext.skillMatrics.FirstOrDefaultAsync(x => x.SkillMatrixId == item.SkillMatrixId && x.EmployeeCode == item.EmployeeCode && x.ScheduleId == item.ScheduleId);
                    if (skill != null)
                    {
                        skill.Name = item.Name;
                        skill.IsSale = item.IsSale;
                        skill.staffId = item.staffId;
                        skill.Category = item.Category;
                        // Marking the entry Modified makes the save write all of its columns, not
                        // only the four changed here.
                        _drabetixContext.Entry(skill).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                        isAdded = true;
                    }
                    else
                    {
                        var data = await _drabetixContext.AddAsync(item);
                        isAdded = data.State == Microsoft.EntityFrameworkCore.EntityState.Added;
                    }
                }
                // One save for the whole batch, so the inserts and updates reach the database in a
                // single call after the loop.
                await _drabetixContext.SaveChangesAsync();
                return isAdded;
            }
            catch (Exception ex)
            {
                _drabetixContext.ChangeTracker.Clear();
                var z = ex.ToString();
                return false;
            }
        }

        public async Task<List<SkillMatrics>> Get()
        {
            try
            {
                return await _drabetixContext.skillMatrics.ToListAsync();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Has no try block, so a database error reaches the caller instead of becoming null.
        /// </summary>
        public async Task<SkillMatrics> GetById(long Id)
        {
            return await _drabetixContext.skillMatrics.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                var model = await _drabetixContext.skillMatrics.FirstOrDefaultAsync(x => x.Id == Id);
                var tracking = _drabetixContext.Remove(model);
                bool isDeleted = tracking.State == Microsoft.EntityFrameworkCore.EntityState.Deleted;
                await _drabetixContext.SaveChangesAsync();
                return isDeleted;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public async Task<bool> Update(SkillMatrics skill)
        {
            try
            {
                // The delete is saved first so the old tracked instance is detached before an
                // entity with the same Id is added; if the add or its save throws, the transaction
                // is disposed uncommitted and the delete is rolled back.
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                var record = await _drabetixContext.skillMatrics.FirstOrDefaultAsync(x => x.Id == skill.Id);
                if (record != null && _drabetixContext.Remove(record) != null)
                {
                    await _drabetixContext.SaveChangesAsync();
                }

                // When no row had this Id, this simply inserts the passed entity.
                var addResult = await _drabetixContext.AddAsync(skill);
                if (addResult.State == Microsoft.EntityFrameworkCore.EntityState.Added)
                {
                    await _drabetixContext.SaveChangesAsync();
                }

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
