namespace TestXamarinApp.Model
{
    /// <summary>
    /// Monthly job controller KPI entry for one staff member, tied to a trainer, skill and schedule.
    /// </summary>
    public class JC_KPIModel
    {
        public long Id { get; set; }
        public int TrainnerId { get; set; }
        public int ScheduleId { get; set; }
        public int SkillId { get; set; }
        public int StaffId { get; set; }
        public string EmployeeCode { get; set; }
        public string RepeatRepair { get; set; }
        public string ServiceQualityComplaintRate { get; set; }
        public string CPTV { get; set; }
        public string ART { get; set; }
        public string UsageJPCB { get; set; }
    }
}
