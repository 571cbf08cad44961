/*
 * Keeps schedule-support rows, one per dealer and schedule, in step with lists from callers: a
 * stored row with the same DealerId and ScheduleId is updated, otherwise the item is inserted. The
 * repository's single DrabetixContext, opened at the path it is given, serves every call, so
 * tracked entities persist between calls. Write methods report any exception as false.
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
    public class ScheduleSupportModelRepository : IScheduleSupportModelRepository
    {
        readonly DrabetixContext _drabetixContext;
        public ScheduleSupportModelRepository(string dbPath)
        {
            // Unlike the other repositories here, the path passed in is used as given, so this one
            // reaches their MyDocuments/DrabetixDB.db file only if the caller passes that same
            // location.
            _drabetixContext = new DrabetixContext(dbPath);
        }

        public async Task<bool> Add(List<ScheduleSupportModel> scheduleSupportModels)
        {
            bool isAdded = false;
            try
            {
                foreach (var item in scheduleSupportModels)
                {
                    // Entries with a null or empty DealerName are skipped and neither inserted nor
                    // updated.
                    if (!string.IsNullOrEmpty(item.DealerName))
                    {
                        // The lookup reads the database, so two entries with the same DealerId and
                        // ScheduleId in one list are both inserted.
                        ScheduleSupportModel Model = await _drabetixContext.scheduleSupport.FirstOrDefaultAsync(x => x.DealerId == item.DealerId && x.ScheduleId == item.ScheduleId);

                        if (Model != null)
                        {
                            // Only these four fields are copied onto the stored row; it is then
                            // marked Modified, so the save writes every column.
                            Model.currentSchedule = item.currentSchedule;
                            Model.DealerCity = item.DealerCity;
                            Model.DealerName = item.DealerName;
                            Model.DealerCode = item.DealerCode;
                            _drabetixContext.Entry(Model).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                            isAdded = true;
                        }
                        else
                        {
                            var status = await _drabetixContext.AddAsync(item);
                            // Inserted and updated items both set the result; an empty list
                            // returns false.
                            isAdded = status.State == Microsoft.EntityFrameworkCore.EntityState.Added;
                        }
                    }
                }
                // Every staged insert and update goes to the database in this one save.
                await _drabetixContext.SaveChangesAsync();
                return isAdded;
            }
            catch (Exception ex)
            {
                // Clearing drops the failed changes so that the next save on this shared context
                // does not resend them.
                _drabetixContext.ChangeTracker.Clear();
                ex.InnerException?.ToString();
                return false;
            }
        }

        public async Task<List<ScheduleSupportModel>> Get()
        {
            try
            {
                return await _drabetixContext.scheduleSupport.ToListAsync();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<ScheduleSupportModel> GetById(long Id)
        {
            return await _drabetixContext.scheduleSupport.FirstOrDefaultAsync(x => x.Id == Id);
        }
        public Task<IEnumerable<ScheduleSupportModel>> Query(Func<ScheduleSupportModel, bool> predicate)
        {
            throw new NotImplementedException();
        }
        public async Task<bool> Remove(long Id)
        {
            try
            {
                // The long Id is narrowed to int for FindAsync, which checks rows already tracked
                // before querying; an Id with no row gives null, Remove then throws and the catch
                // returns false.
                var survey = await _drabetixContext.scheduleSupport.FindAsync((int)Id);
                var wasRemoved = _drabetixContext.Remove(survey);
                bool isDeleted = wasRemoved.State == Microsoft.EntityFrameworkCore.EntityState.Deleted;
                await _drabetixContext.SaveChangesAsync();

                return isDeleted;
            }
            catch (Exception ex)
            {
                return false;
            }

        }
        public async Task<bool> Update(ScheduleSupportModel scheduleSupportModels)
        {
            try
            {
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                // first delete record 
                var already = await _drabetixContext.scheduleSupport.FirstOrDefaultAsync(x => x.Id == scheduleSupportModels.Id && x.ScheduleId == scheduleSupportModels.ScheduleId);
                if (already != null)
                {
                    // Saving the delete first detaches the removed instance before the passed
                    // object with the same Id is added.
                    if (_drabetixContext.Remove(already) != null)
                        await _drabetixContext.SaveChangesAsync();
                }
                // add new record
                if ((await _drabetixContext.AddAsync(scheduleSupportModels)).State == Microsoft.EntityFrameworkCore.EntityState.Added)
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
