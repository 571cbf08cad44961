namespace TestXamarinApp.Model
{
    /// <summary>
    /// The trainer's comments on one dealer, recorded during a schedule.
    /// </summary>
    public class DEComments
    {
        public long Id { get; set; }
        public long DealerId { get; set; }
        public long ScheduleId { get; set; }
        public long TrainnerId { get; set; }
        public string KeyPositive { get; set; }
        public string KeyChallenges { get; set; }
        public string EscalationChallenges { get; set; }
        public string BestPractice { get; set; }
        public string AdditionalIFT { get; set; }
    }
}
