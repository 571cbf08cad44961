/*
 * Keeps CRM_KPIModel rows in the SQLite file DrabetixDB.db through a DrabetixContext that the
 * constructor creates and each method reuses. Add works as an upsert keyed on Id: it copies
 * selected fields onto existing rows and inserts the rest, then writes everything with a single
 * SaveChangesAsync. Update instead replaces a whole row by delete then insert inside a
 * transaction. Every write path clears the change tracker when it throws, so a failed batch leaves
 * nothing staged for the next call.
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
    public class CRM_KPIRepository : ICRM_KPIRepository
    {
        /// <summary>
        /// Lives as long as the repository; entities tracked in one call remain tracked in later
        /// ones.
        /// </summary>
        private readonly DrabetixContext _drabetixContext;
        /// <summary>
        /// The dbPath argument is not used; the file is always DrabetixDB.db in the MyDocuments
        /// folder.
        /// </summary>
        public CRM_KPIRepository(string dbPath)
        {
            var sqliteFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DrabetixDB.db");
            _drabetixContext = new DrabetixContext(sqliteFilename);
        }

        /// <summary>
        /// Inserts new Ids and overwrites the seven rate and count fields of existing ones. Returns
        /// true when the batch held an item and was saved, so an empty list returns false.
        /// </summary>
        public async Task<bool> Add(List<CRM_KPIModel> crmKPIMonthly)
        {
            bool isAdded = false;

            try
            {
                foreach (var item in crmKPIMonthly)
                {
                    // Queries the database only, so an item added earlier in this same list is not
                    // found. A second item with an Id that is already staged then reaches
                    // AddAsync, EF throws on the duplicate key, and the whole batch returns false.
                    var already = await _drabetixContext.cRM_KPIModels.FirstOrDefaultAsync(x => x.Id == item.Id);
                    if (already == null)
                    {
                        var res = await _drabetixContext.AddAsync(item);
                        isAdded = res.State == EntityState.Added;
                    }
                    else
                    {
                        // Only these seven fields are copied from item; its other values are
                        // dropped. For example, with Id 5 already stored and Id 9 new, row 5 gets
                        // item's rates and counts, and row 9 is staged for insert.
                        already.AppointmentRatio = item.AppointmentRatio;
                        already.ComplaintResolutionRate = item.ComplaintResolutionRate;
                        already.CustomerComplaintRate = item.CustomerComplaintRate;
                        already.CustomerSatisfactionRate = item.CustomerSatisfactionRate;
                        already.OpenComplaints = item.OpenComplaints;
                        already.PSFActivityRatio = item.PSFActivityRatio;
                        already.ServiceReminderRate = item.ServiceReminderRate;
                        // Marks every property as modified, so the UPDATE writes all columns of
                        // the row, not only the changed ones.
                        _drabetixContext.Entry(already).State = EntityState.Modified;
                        isAdded = true;
                    }
                }
                // Sends the staged inserts and updates together, so one failing row fails the
                // batch.
                await _drabetixContext.SaveChangesAsync();
                return isAdded;
            }
            catch (Exception ex)
            {
                // Detaches the partly staged batch so the next save on this shared context does
                // not resend it.
                _drabetixContext.ChangeTracker.Clear();
                return false;
            }
        }

        public async Task<List<CRM_KPIModel>> Get()
        {
            try
            {
                return await _drabetixContext.cRM_KPIModels.ToListAsync();
            }
            catch (Exception ex)
            {
                ex.ToString();
                // Null rather than an empty list signals that the read failed.
                return null;
            }
        }

        public async Task<CRM_KPIModel> GetById(long Id)
        {
            // Null when no row has this Id.
            return await _drabetixContext.cRM_KPIModels.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public async Task<IEnumerable<CRM_KPIModel>> Query(Func<CRM_KPIModel, bool> predicate)
        {
            // The delegate cannot be translated to SQL, so every row is loaded before filtering.
            return (await _drabetixContext.cRM_KPIModels.ToListAsync()).Where(predicate).ToList();
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                var obj = await _drabetixContext.cRM_KPIModels.FirstOrDefaultAsync(x => x.Id == Id);
                // A missing Id leaves obj null, so Remove throws and the method returns false.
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
        /// Delete and insert are separate saves in one transaction, so a failed insert leaves the
        /// row in place. Returns true when there was nothing to replace.
        /// </summary>
        public async Task<bool> Update(CRM_KPIModel crmKPIMonthly)
        {
            try
            {
                // Dispose without commit rolls back the transaction, restoring the deleted row if
                // a later step throws.
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                var already = await _drabetixContext.cRM_KPIModels.FirstOrDefaultAsync(x => x.Id == crmKPIMonthly.Id);
                if (already != null)
                {
                    var res = _drabetixContext.Remove(already);
                    if(res != null)
                    {
                        // This save detaches the old instance, letting an instance with the same
                        // key be added next without an identity conflict in the tracker.
                        await _drabetixContext.SaveChangesAsync();
                    }
                }
                var updateModel = await _drabetixContext.AddAsync(crmKPIMonthly);
                if (updateModel.State == EntityState.Added)
                {
                    await _drabetixContext.SaveChangesAsync();
                }
                await transaction.CommitAsync();
                return true;
            }
            catch (Exception ex)
            {
                // Clears anything the failed steps left tracked.
                _drabetixContext.ChangeTracker.Clear();
                var exp = ex.ToString();
                return false;
            }
        }
    }
}
