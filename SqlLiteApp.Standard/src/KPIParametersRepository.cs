/*
 * Persists KPIParameters rows through one DrabetixContext held for the repository's lifetime, so
 * entities tracked by one call remain tracked in later ones. Reads return the whole set, one row
 * by Id, or every row for a staff member; writes insert a batch, replace a row by Id in a
 * transaction, or delete by Id, and report failure as false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;

namespace SqlLiteApp.Standard
{

    public class KPIParametersRepository : IKPIParametersRepository
    {

        private readonly DrabetixContext _drabetixContext;

        public KPIParametersRepository(string dbPath)
        {
            // The file used is always DrabetixDB.db under the Documents special folder.
            string _dbPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            "DrabetixDB.db");

            _drabetixContext = new DrabetixContext(_dbPath);
        }

        public async Task<bool> Add(List<KPIParameters> KPIParameters)
        {
            bool isAdded = false;
            try
            {
                foreach(var item in KPIParameters)
                {
                    var kpiModel = await _drabetixContext.AddAsync(item);
                    // Only the last item's state survives the loop, so the result reflects that
                    // item; with an empty list nothing is saved and false is returned.
                    isAdded = (kpiModel.State == EntityState.Added);
                }
                await _drabetixContext.SaveChangesAsync();
                return isAdded;
            }
            catch (Exception ex)
            {
                // Dropping tracked entities here keeps a failed batch from being resent by a later
                // SaveChangesAsync on the same context.
                _drabetixContext.ChangeTracker.Clear();
                ex.InnerException?.ToString();
                return false;
            }
        }

        public async Task<List<KPIParameters>> Get()
        {
            try
            {
                return await _drabetixContext.KPIParametersModel.ToListAsync();
            }
            catch (Exception ex)
            {
                ex.ToString();
                return null;
            }
        }

        public async Task<KPIParameters> GetById(long Id)
        {
            return await _drabetixContext.KPIParametersModel.FirstOrDefaultAsync(x => x.Id == Id);
        }

        public async Task<List<KPIParameters>> GetBySEId(long Id)
        {
            // Filters on StaffId, not Id; a staff member with no parameters gets an empty list.
            return await _drabetixContext.KPIParametersModel.Where(x => x.StaffId == Id).ToListAsync();
        }

        public Task<IEnumerable<KPIParameters>> Query(Func<KPIParameters, bool> predicate)
        {
            throw new NotImplementedException();
        }

        public async Task<bool> Remove(long Id)
        {
            try
            {
                var already = await _drabetixContext.KPIParametersModel.FirstOrDefaultAsync(x => x.Id == Id);
                // A missing Id leaves already null, so this call throws and the method returns
                // false.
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

        public async Task<bool> Update(KPIParameters parameters)
        {
            try
            {
                using var transaction = await _drabetixContext.Database.BeginTransactionAsync();
                var already = await _drabetixContext.KPIParametersModel.FirstOrDefaultAsync(x => x.Id == parameters.Id);
                // Deleting and saving first removes the old instance from tracking, so AddAsync
                // accepts the new object that carries the same key; without an existing row the
                // method only inserts.
                if (already != null)
                    if (_drabetixContext.Remove(already) != null)
                        await _drabetixContext.SaveChangesAsync();

                if ((await _drabetixContext.AddAsync(parameters)).State == EntityState.Added)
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
