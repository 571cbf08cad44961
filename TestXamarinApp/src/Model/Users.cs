/*
 * Holds one staff member as linked to a dealer and a schedule, combining employee id and code with
 * display fields such as name, designation, image tag and profile picture, plus evaluation markers
 * kept as strings.
 */
namespace TestXamarinApp.Model
{
    public class Users
    {
        public long Id { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeLocal { get; set; }
        public long DealerId { get; set; }
        public long ScheduleId { get; set; }
        public string Name { get; set; }
        public string Designation { get; set; }
        public string ImageTag { get; set; }
        public string ProfilePic { get; set; }
        public string JoiningDate { get; set; }
        public string evaluationDone { get; set; }
        public string evaluationIndic { get; set; }
    }
}
