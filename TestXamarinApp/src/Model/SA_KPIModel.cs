/*
 * Holds one SA_KPIModel entry: six KPI values kept as strings, four yes-or-no checks kept as
 * bools, and trainer, skill, staff and schedule ids.
 */
namespace TestXamarinApp.Model
{
    public class SA_KPIModel
    {
        public long Id { get; set; }
        public string OnTimeDelivery { get; set; }
        public string ExpressServiceOnTimeDelivery { get; set; }
        public string SameDayDelivery { get; set; }
        public string Appearance { get; set; }
        public string InstantFeedback { get; set; }
        public string RepeatRepair { get; set; }
        /// <summary>
        /// These ids are int, whereas Schedule and SkillMatrics hold theirs as long, so values
        /// above int.MaxValue do not fit.
        /// </summary>
        public int TrainnerId { get; set; }
        public int SkillId { get; set; }
        public int StaffId { get; set; }
        public string EmployeeCode { get; set; }
        public int ScheduleId { get; set; }
        public bool CombedHair { get; set; }
        public bool PolishedShoes { get; set; }
        public bool ProperUniform { get; set; }
        public bool IdentityCard { get; set; }

    }
}
