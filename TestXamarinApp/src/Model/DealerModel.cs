/*
 * Holds one dealer entry tied to a schedule, with separate Id and DealerId keys, and
 * evaluationDone and Rec_State kept as strings.
 */
namespace TestXamarinApp.Model
{
    public class DealerModel
    {
        public long Id { get; set; }
        public long DealerId { get; set; }
        public long ScheduleId { get; set; }
        public string DealerName { get; set; }
        public string DealerCode { get; set; }
        public string DealerCity { get; set; }
        public string DealerAddress { get; set; }
        public string evaluationDone { get; set; }
        public string Rec_State { get; set; }
    }
}
