/*
 * Declares asynchronous storage for TrainerAttendanceModel records; Add takes one attendance
 * record rather than a list, and every write returns a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface ITrainerAttendanceModelRepository
    {
        Task<List<TrainerAttendanceModel>> Get();
        Task<TrainerAttendanceModel> GetById(long Id);
        Task<bool> Add(TrainerAttendanceModel attendance);
        Task<bool> Update(TrainerAttendanceModel attendance);
        Task<bool> Remove(long Id);
        Task<IEnumerable<TrainerAttendanceModel>> Query(System.Func<TrainerAttendanceModel, bool> predicate);
    }
}
