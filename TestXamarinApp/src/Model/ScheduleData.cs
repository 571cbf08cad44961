namespace TestXamarinApp.Model
{
    /// <summary>
    /// One scheduled dealer visit of a trainer, as the web service sends it.
    /// </summary>
    public class ScheduleData
    {
        public long Id { get; set; }
        public long DealerId { get; set; }
        public string DealerName { get; set; }
        public string SheduleDate { get; set; }
        public long UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
