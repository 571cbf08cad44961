/*
 * Holds one skill matrix entry for a schedule and a staff member; ScheduleId and staffId are long
 * but SkillMatrixId is int.
 */
namespace TestXamarinApp.Model
{
    public class SkillMatrics
    {
        public long Id { get; set; }
        public long ScheduleId { get; set; }
        public int SkillMatrixId { get; set; }
        public string Name { get; set; }
        public string StatusImg { get; set; }
        public string IsSale { get; set; }
        public long staffId { get; set; }
        public string EmployeeCode { get; set; }
        public string Category { get; set; }
    }
}
