namespace TestXamarinApp.Model
{
    /// <summary>
    /// A person sent to the employees web service.
    /// </summary>
    public class Employee
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
