/*
 * Keeps trainer attendance records in the local database through a context that the repository
 * owns for its lifetime. Add and Update save through that context and answer false on failure, Get
 * answers null, and Query filters every stored row in memory with the caller's predicate.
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
    public class TrainerAttendanceModelRepository : ITrainerAttendanceModelRepository
    {
        private readonly DrabetixContext _drabetixContext;

        public TrainerAttendanceModelRepository(string dbPath)
        {
            _drabetixContext = new DrabetixContext(dbPath);
        }

        public async Task<bool> Add(TrainerAttendanceModel attendance)
        {
            bool isAdded = false;
            try
            {
                // A null record skips the insert, but the save below still runs and the method
                // answers false.
                if (attendance != null)
                {
                    var storeModel = await _drabetixContext.AddAsync(attendance);
                    isAdded = (storeModel.State == EntityState.Added);
                }
                await _drabetixContext.SaveChangesAsync();
                return isAdded;
            }
            catch (Exception ex)
            {
                // Dropping the tracked entries keeps this shared context from saving a failed
                // insert again on its next call.
                _drabetixContext.ChangeTracker.Clear();
                return false;
            }
        }

        public async Task<List<TrainerAttendanceModel>> Get()
        {
            try
            {
                return await _drabetixContext.trainerAttendanceModel.ToListAsync();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<TrainerAttendanceModel> GetById(long Id)
        {
            // Not wrapped in try, so database errors propagate to the caller.
            return await _drabetixContext.trainerAttendanceModel.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public async Task<IEnumerable<TrainerAttendanceModel>> Query(Func<TrainerAttendanceModel, bool> predicate)
        {
            // The predicate is a compiled delegate rather than an expression, so it cannot be
            // translated to SQL; the whole table is loaded and filtered afterwards, so with three
            // stored rows all three are read even if only one matches.
            return (await _drabetixContext.trainerAttendanceModel.ToListAsync()).Where(predicate).ToList();
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                var already = await _drabetixContext.trainerAttendanceModel.FirstOrDefaultAsync(x => x.Id == Id);
                var state = _drabetixContext.Remove(already);
                bool isDeleted = (state.State == EntityState.Deleted);
                await _drabetixContext.SaveChangesAsync();
                return isDeleted;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public async Task<bool> Update(TrainerAttendanceModel attendance)
        {
            try
            {
                // Replaces the record by Id: the delete is saved before the add so the new
                // instance can be tracked under the same key, and leaving the using without
                // CommitAsync rolls the delete back.
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                var already = await _drabetixContext.trainerAttendanceModel.FirstOrDefaultAsync(x => x.Id == attendance.Id);
                if (already != null)
                    if (_drabetixContext.Remove(already) != null)
                        await _drabetixContext.SaveChangesAsync();

                if ((await _drabetixContext.AddAsync(attendance)).State == EntityState.Added)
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
