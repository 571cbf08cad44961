using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
namespace SqlLiteApp.Standard
{
    /// <summary>
    /// Stores dealers, matched on DealerId, DealerCode and ScheduleId rather than on Id.
    /// </summary>
    public class DealerRepository : IDealerRepository
    {
        private readonly DrabetixContext _drabetixContext;
        /// <summary>
        /// Unlike the other repositories, this one opens the database at the path the caller
        /// supplies.
        /// </summary>
        public DealerRepository(string dbPath)
        {
            _drabetixContext = new DrabetixContext(dbPath);

        }
        /// <summary>
        /// Items with a null or empty DealerName are skipped. A match on the three keys updates the
        /// name, address and city in place and sets Rec_State to "I". Otherwise the item is
        /// inserted. Returns true when an item was updated or inserted and the batch saved.
        /// </summary>
        public async Task<bool> Add(List<DealerModel> dealerModels)
        {
            bool isAdded = false;

            try
            {
                foreach (var item in dealerModels)
                {
                    if(!string.IsNullOrEmpty(item.DealerName))
                    {
                        // The lookup also sees this list's unsaved additions, so a second item
                        // with the same three keys updates the first instead of being inserted.
                        var already = await _drabetixContext.dealerModels.FirstOrDefaultAsync(x => x.DealerId == item.DealerId && x.DealerCode == item.DealerCode && x.ScheduleId == item.ScheduleId)
                            ?? _drabetixContext.dealerModels.Local.FirstOrDefault(x => x.DealerId == item.DealerId && x.DealerCode == item.DealerCode && x.ScheduleId == item.ScheduleId);
                        if(already != null)
                        {
                            already.DealerAddress = item.DealerAddress;
                            already.DealerCity = item.DealerCity;
                            already.DealerName = item.DealerName;
                            already.Rec_State = "I";
                            if (_drabetixContext.Entry(already).State != EntityState.Added)
                                _drabetixContext.Entry(already).State = EntityState.Modified;
                            isAdded = true;
                        }
                        else
                        {
                            var res = await _drabetixContext.AddAsync(item);
                            isAdded = res.State == EntityState.Added;
                        }
                    }
                }
                await _drabetixContext.SaveChangesAsync();
                return isAdded;
            }
            catch (Exception ex)
            {
                _drabetixContext.ChangeTracker.Clear();
                var t = ex.InnerException?.ToString();
                return false;
            }

        }
        /// <summary>
        /// Returns null rather than an empty list when the query throws.
        /// </summary>
        public async Task<List<DealerModel>> Get()
        {
            try
            {
                return await _drabetixContext.dealerModels.ToListAsync();
            }
            catch (Exception ex)
            {
                ex.ToString();
                return null;
            }
        }
        public async Task<DealerModel> GetById(long Id)
        {
            return await _drabetixContext.dealerModels.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public async Task<IEnumerable<DealerModel>> Query(Func<DealerModel, bool> predicate)
        {
            return (await _drabetixContext.dealerModels.ToListAsync()).Where(predicate).ToList();
        }

        /// <summary>
        /// An unknown Id gives a null entity, which makes Remove throw and returns false.
        /// </summary>
        public async Task<bool> Remove(long Id)
        {
            try
            {
                var obj = await _drabetixContext.dealerModels.FirstOrDefaultAsync(x => x.Id == Id);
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
        /// Looks the row up by Id, not by the three dealer keys that Add uses. The old row is
        /// deleted and saved before the new one is added, in one transaction, so a failed add keeps
        /// the row.
        /// </summary>
        public async Task<bool> Update(DealerModel dealerModels)
        {
            try
            {
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                var already = await _drabetixContext.dealerModels.FirstOrDefaultAsync(x => x.Id == dealerModels.Id);
                if (already != null)
                {
                    var res = _drabetixContext.Remove(already);
                    if (res != null)
                    {
                        await _drabetixContext.SaveChangesAsync();
                    }
                }
                var updateModel = await _drabetixContext.AddAsync(dealerModels);
                if (updateModel.State == EntityState.Added)
                {
                    await _drabetixContext.SaveChangesAsync();
                }
                await transaction.CommitAsync();
                return true;
            }
            catch (Exception ex)
            {
                _drabetixContext.ChangeTracker.Clear();
                var exp = ex.ToString();
                return false;
            }
        }

    }
    
}
