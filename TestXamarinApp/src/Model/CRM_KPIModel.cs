namespace TestXamarinApp.Model
{
    /// <summary>
    /// Monthly CRM KPI entry for one staff member, tied to a trainer, skill and schedule.
    /// </summary>
    public class CRM_KPIModel
    {
        public long Id { get; set; }
        public int TrainnerId { get; set; }
        public int ScheduleId { get; set; }
        public int SkillId { get; set; }
        public int StaffId { get; set; }
        public string EmployeeCode { get; set; }
        public string ServiceReminderRate { get; set; }
        public string AppointmentRatio { get; set; }
        public string PSFActivityRatio { get; set; }
        public string CustomerComplaintRate { get; set; }
        public string ComplaintResolutionRate { get; set; }
        public string OpenComplaints { get; set; }
        public string CustomerSatisfactionRate { get; set; }
    }
}
