/*
 * Keeps dealer schedule rows in step with lists from callers, updating a stored row when DealerId,
 * DealerName and SheduleDate all match and inserting otherwise. One DrabetixContext serves every
 * call on the repository, so tracked entities persist between calls. Update replaces a row by
 * delete and insert in one transaction, and write methods report any exception as false.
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
    public class ScheduleRepository : IScheduleRepository
    {
        readonly DrabetixContext _drabetixContext;
        public ScheduleRepository(string dbPath)
        {
            // The dbPath argument is ignored in favour of MyDocuments/DrabetixDB.db.
            string dbLocation = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "DrabetixDB.db");
            _drabetixContext = new DrabetixContext(dbLocation);
        }

        public async Task<bool> Add(List<Schedule> calender)
        {
            bool isAdded = false;
            try
            {
                foreach (var item in calender)
                {
                    // Null entries in the list are skipped rather than failing the whole call.
                    if (item != null)
                    {
                        // The lookup reads the database, not entries staged earlier in this loop,
                        // so matching duplicates inside one list are each inserted.
                        Schedule ScheduleModel = await _drabetixContext.schedule.FirstOrDefaultAsync(x => x.DealerId == item.DealerId && x.DealerName == item.DealerName && x.SheduleDate == item.SheduleDate);

                        if (ScheduleModel == null)
                        {
                            var status = await _drabetixContext.AddAsync(item);
                            // isAdded is set by any inserted or matched item; an empty list
                            // returns false.
                            isAdded = status.State == Microsoft.EntityFrameworkCore.EntityState.Added;
                        }
                        else
                        {
                            ScheduleModel.DealerName = item.DealerName;
                            ScheduleModel.SheduleDate = item.SheduleDate;
                            // Setting Modified makes the save write every column of the matched
                            // row, even when no value differs.
                            _drabetixContext.Entry(ScheduleModel).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                            isAdded = true;
                        }
                    }
                }
                // All staged inserts and updates are written in this single save.
                await _drabetixContext.SaveChangesAsync();
                return isAdded;
            }
            catch (Exception ex)
            {
                // Clearing keeps the failed changes from being resent by the next save on this
                // shared context.
                _drabetixContext.ChangeTracker.Clear();
                ex.ToString();
                return false;
            }
        }

        public async Task<List<Schedule>> Get()
        {
            try
            {
                return await _drabetixContext.schedule.ToListAsync();
            }
            catch (Exception ex)
            {
                // A failed query yields null instead of an empty list.
                return null;
            }
        }

        public async Task<Schedule> GetById(long Id)
        {
            // FindAsync serves a row already tracked by this context without querying, and returns
            // null for an unknown Id.
            return await _drabetixContext.schedule.FindAsync(Id);
        }
        public Task<IEnumerable<Schedule>> Query(Func<Schedule, bool> predicate)
        {
            throw new NotImplementedException();
        }
        public async Task<bool> Remove(long Id)
        {
            try
            {
                var addSchedule = await _drabetixContext.schedule.FirstOrDefaultAsync(x => x.Id == Id);
                // If no row has the Id, Remove throws on the null entity and the catch returns
                // false.
                var wasRemoved = _drabetixContext.Remove(addSchedule);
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
        /// Delete-then-insert in two saves of one transaction; a failed insert keeps the old row
        /// and returns false.
        /// </summary>
        public async Task<bool> Update(Schedule calender)
        {
            try
            {
                // Disposing this transaction without reaching the commit is what rolls back the
                // first save when the insert fails.
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                // first delete record 
                var already = await _drabetixContext.schedule.FirstOrDefaultAsync(x => x.Id == calender.Id);
                if (already != null)
                {
                    // The delete is saved first, so the removed instance is detached before the
                    // passed object with the same Id is added.
                    if (_drabetixContext.Remove(already) != null)
                        await _drabetixContext.SaveChangesAsync();
                }
                // add new record
                if ((await _drabetixContext.AddAsync(calender)).State == Microsoft.EntityFrameworkCore.EntityState.Added)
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
