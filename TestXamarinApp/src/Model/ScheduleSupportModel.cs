/*
 * Holds a schedule paired with dealer details; unlike Schedule and DealerModel, its ids are int
 * rather than long.
 */
namespace TestXamarinApp.Model
{
    public class ScheduleSupportModel
    {
        public int Id { get; set; }
        public int ScheduleId { get; set; }
        public int DealerId { get; set; }
        public string DealerName { get; set; }
        public string DealerCity { get; set; }
        public string DealerCode { get; set; }
        public string currentSchedule { get; set; }
        public string Date { get; set; }
    }
}
