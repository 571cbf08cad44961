namespace TestXamarinApp.Model
{
    /// <summary>
    /// A user as the web service answers a credential check; Indic "T" marks a trainer.
    /// </summary>
    public class loggedInUser
    {
        public long Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Indic { get; set; }
        public string Designation { get; set; }
    }
}
