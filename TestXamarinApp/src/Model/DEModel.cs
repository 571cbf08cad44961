namespace TestXamarinApp.Model
{
    /// <summary>
    /// A dealer as listed under a schedule for its evaluation.
    /// </summary>
    public class DEModel
    {
        public long Id { get; set; }
        public long DealerId { get; set; }
        public long ScheduleId { get; set; }
        public string DealerName { get; set; }
        public string DealerCode { get; set; }
        public string DealerCity { get; set; }
        public string ScheduleDay { get; set; }
        public string ScheduleMonth { get; set; }
        public string evaluationDone { get; set; }
    }
}
