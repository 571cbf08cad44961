namespace TestXamarinApp.Model
{
    /// <summary>
    /// Monthly sales KPI entry for one staff member, tied to a trainer, skill and schedule.
    /// </summary>
    public class KPIParameters
    {
        public int Id { get; set; }
        public int TrainnerId { get; set; }
        public int ScheduleId { get; set; }
        public int SkillId { get; set; }
        public int StaffId { get; set; }
        public string EmployeeCode { get; set; }
        public int NumberOfEnquiry { get; set; }
        public int NumberOfBookings { get; set; }
        public int NumberOfDelivires { get; set; }
        public string TrainingStatus { get; set; }
    }
}
