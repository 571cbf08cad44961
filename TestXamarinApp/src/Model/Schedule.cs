/*
 * Holds one dealer schedule entry, with its date and completion flag both kept as strings.
 */
namespace TestXamarinApp.Model
{
    public class Schedule
    {
        public long Id { get; set; }
        public long DealerId { get; set; }
        public string SheduleDate { get; set; }
        public string DealerName { get; set; }
        public string IsCompleted { get; set; }

    }
}
