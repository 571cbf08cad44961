/*
 * Holds three schedule counts, total, completed and pending, each a long.
 */
namespace TestXamarinApp.Model
{
    public class calculatedSchedule
    {
        public long TotalSchedules { get; set; }
        public long SchedulesCompleted { get; set; }
        public long SchedulesPending { get; set; }
    }
}
