namespace TestXamarinApp.Model
{
    /// <summary>
    /// One parameter a dealer is evaluated on within a schedule.
    /// </summary>
    public class DealerSkillParameters
    {
        public long Id { get; set; }
        public int DealerParameterId { get; set; }
        public string Name { get; set; }
        public string StatusImg { get; set; }
        public long ScheduleId { get; set; }
        public long DealerId { get; set; }
    }
}
