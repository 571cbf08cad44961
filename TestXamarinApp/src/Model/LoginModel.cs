namespace TestXamarinApp.Model
{
    /// <summary>
    /// The trainer who logged in on this device, as stored locally.
    /// </summary>
    public class LoginModel
    {
        public long Id { get; set; }
        public long userID { get; set; }
        public string userName { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DesignationIndic { get; set; }
    }
}
