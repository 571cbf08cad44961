/*
 * Holds one staff member tied to a dealer and a schedule. Dates, flags such as IsSales,
 * evaluationDone and ImageUpdated, and contact details are all kept as strings, so any parsing or
 * comparison falls to the code that reads them.
 */
namespace TestXamarinApp.Model
{
    public class EmployeeModel
    {
        public long Id { get; set; }
        public long EmployeeId { get; set; }
        public long DealerId { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeCode { get; set; }
        public string GLMSId { get; set; }
        public string Email { get; set; }
        public string Photo { get; set; }
        public string Mobile { get; set; }
        public string JoiningDate { get; set; }
        public string Designation { get; set; }
        public string City { get; set; }
        public string IsSales { get; set; }
        public string Rec_State { get; set; }
        public string employeeLocal { get; set; }
        /// <summary>
        /// Raw image bytes, kept alongside the string Photo field, so a picture can be held as data
        /// as well as text.
        /// </summary>
        public byte[] uploadedPic { get; set; }
        public string evaluationDone { get; set; }
        public string ImageUpdated { get; set; }
        public long ScheduleId { get; set; }
        public string Category { get; set; }

        public string Temp1 { get; set; }
        public string EvalutionIndic { get; set; }

        /// <summary>
        /// Kept as text, like JoiningDate.
        /// </summary>
        public string Date { get; set; }
    }

}
