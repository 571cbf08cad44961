/*
 * Holds one trainer sign-in and sign-out, with each time and each latitude and longitude kept as a
 * string, so parsing falls to the code that reads them.
 */
namespace TestXamarinApp.Model
{
    public class TrainerAttendanceModel
    {
        public long Id { get; set; }
        public long TrainnerId { get; set; }
        public string SignInDate { get; set; }
        public string SignOutDate { get; set; }
        public string SignInLatitude { get; set; }
        public string SignInLongitude { get; set; }
        public string SignOutLatitude { get; set; }
        public string SignOutLongitude { get; set; }
        public string CreatedOn { get; set; }
        public string Temp10 { get; set; }
    }
}
