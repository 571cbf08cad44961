namespace TestXamarinApp.Model
{
    /// <summary>
    /// A staff member's previous evaluation scores per sales skill.
    /// </summary>
    public class EmployeeChartModel
    {
        public string EmployeeCode { get; set; }
        public float Greeting { get; set; }
        public float Consultation { get; set; }
        public float Demo { get; set; }
        public float TestDrive { get; set; }
        public float ObjectHandling { get; set; }
        public float Closing { get; set; }
    }
}
