/*
 * Stores EmployeeModel rows through a DrabetixContext opened on the caller's path. Add upserts a
 * batch: items without an EmployeeName are skipped, and the rest are matched against saved rows
 * and this call's queued entries. Matches are overwritten and given Rec_State "I"; one
 * SaveChangesAsync call writes everything. Update replaces a row by Id through a delete and an
 * insert in one transaction, while Remove finds its row by EmployeeId. Failures return false or
 * null, except from GetById.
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
    public class EmployeeRepository : IEmployeeRepository
    {
        /// <summary>
        /// Shared by all methods of this instance, so tracked entries persist between calls.
        /// </summary>
        private readonly DrabetixContext _drabetixContext;
        public EmployeeRepository(string dbPath)
        {
            _drabetixContext = new DrabetixContext(dbPath);
        }

        public async Task<bool> Add(List<EmployeeModel> employeeModels)
        {
            // Reassigned by every item that passes the name check, so it reflects the last such
            // item; items with no name leave it unchanged.
            bool isAdded = false;
            try
            {
                foreach (var item in employeeModels)
                {
                    // Items with a null or empty EmployeeName are neither inserted nor updated and
                    // are silently dropped.
                    if (!string.IsNullOrEmpty(item.EmployeeName))
                    {

                        // Employees are matched on EmployeeCode, DealerId and ScheduleId together;
                        // the same code under another schedule becomes a separate row. The match
                        // also looks at this list's unsaved additions.
                        var employee = await _drabetixContext.employeeModels.FirstOrDefaultAsync(x => x.EmployeeCode == item.EmployeeCode && x.DealerId == item.DealerId && x.ScheduleId == item.ScheduleId)
                            ?? _drabetixContext.employeeModels.Local.FirstOrDefault(x => x.EmployeeCode == item.EmployeeCode && x.DealerId == item.DealerId && x.ScheduleId == item.ScheduleId);
                        if (employee != null)
                        {

                            // Every listed field is overwritten, including with nulls from the
                            // incoming item; EmployeeCode and DealerId stay as matched and Id is
                            // not copied.
                            employee.City = item.City;
                            employee.Designation = item.Designation;
                            employee.Email = item.Email;
                            employee.EmployeeName = item.EmployeeName;
                            employee.Photo = item.Photo;
                            employee.Mobile = item.Mobile;
                            employee.Category = item.Category;
                            employee.IsSales = item.IsSales;
                            employee.ScheduleId = item.ScheduleId;
                            // Only the update path sets Rec_State; newly inserted items keep
                            // whatever value they arrive with.
                            employee.Rec_State = "I";
                            // A match found in Local is still in the Added state; switching it to
                            // Modified would make the save issue an UPDATE for a row not yet
                            // inserted, so only saved rows are switched.
                            if (_drabetixContext.Entry(employee).State != Microsoft.EntityFrameworkCore.EntityState.Added)
                                _drabetixContext.Entry(employee).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                            isAdded = true;
                        }
                        else
                        {
                            var data = await _drabetixContext.AddAsync(item);
                            // Returns true when an item was inserted or updated; all items
                            // skipped returns false.
                            isAdded = data.State == Microsoft.EntityFrameworkCore.EntityState.Added;
                        }
                    }
                }
                // One save for all inserts and updates, run by EF Core inside its own transaction,
                // so a failure writes none of them.
                await _drabetixContext.SaveChangesAsync();
                return isAdded;
            }
            catch (Exception ex)
            {
                // Discards the queued entries so the next call on this context starts without the
                // failed batch.
                _drabetixContext.ChangeTracker.Clear();
                return false;
            }
        }

        public async Task<List<EmployeeModel>> Get()
        {
            try
            {
                // An empty table yields an empty list; null means the query threw.
                return await _drabetixContext.employeeModels.ToListAsync();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<EmployeeModel> GetById(long Id)
        {
            // Null when no row has this Id; exceptions are not caught.
            return await _drabetixContext.employeeModels.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public Task<IEnumerable<EmployeeModel>> Query(Func<EmployeeModel, bool> predicate)
        {
            throw new NotImplementedException();
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                // Unlike GetById and Update, the row is found by EmployeeId, not Id; no match
                // leaves model null, Remove throws and the method returns false.
                var model = await _drabetixContext.employeeModels.FirstOrDefaultAsync(x => x.EmployeeId == Id);
                var tracking = _drabetixContext.Remove(model);
                // Checked before the save, since a deleted entry is Detached after it.
                bool isDeleted = tracking.State == Microsoft.EntityFrameworkCore.EntityState.Deleted;
                await _drabetixContext.SaveChangesAsync();
                return isDeleted;

            }
            catch (Exception ex)
            {
                return false;
            }

        }

        public async Task<bool> Update(EmployeeModel employeeModels)
        {
            try
            {
                // Replacement deletes by Id and saves before inserting, in one transaction, so a
                // failing insert keeps the original record.
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                // Keyed on primary key Id; when nothing matches, the object is inserted as a new
                // row.
                var record = await _drabetixContext.employeeModels.FirstOrDefaultAsync(x => x.Id == employeeModels.Id);
                if (record != null)
                {
                    var result = _drabetixContext.Remove(record);
                    if (result != null)
                    {
                        // Saving here detaches the deleted row, so AddAsync can track the incoming
                        // instance with the same key.
                        await _drabetixContext.SaveChangesAsync();
                    }
                }

                var addResult = await _drabetixContext.AddAsync(employeeModels);
                if (addResult.State == Microsoft.EntityFrameworkCore.EntityState.Added)
                {
                    await _drabetixContext.SaveChangesAsync();
                }

                // Both saves become permanent only here; an exception earlier disposes the
                // uncommitted transaction and rolls back the delete.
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
