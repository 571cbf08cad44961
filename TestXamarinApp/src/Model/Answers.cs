namespace TestXamarinApp.Model
{
    /// <summary>
    /// The answer a trainer records for one skill question of one staff member.
    /// </summary>
    public class Answers
    {
        public long Id { get; set; }
        public long QuestionId { get; set; }
        public int SkillMatrixId { get; set; }
        public long StaffId { get; set; }
        public string EmployeeCode { get; set; }
        public long ScheduleId { get; set; }
        public long TrainnerId { get; set; }
        public bool Answer { get; set; }
    }
}
