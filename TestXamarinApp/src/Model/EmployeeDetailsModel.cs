namespace TestXamarinApp.Model
{
    /// <summary>
    /// Report shapes the web service answers with.
    /// </summary>
    public class EmployeeDetailsModel
    {
        /// <summary>
        /// The average score of one skill in one month.
        /// </summary>
        public class BarChartModel
        {
            public string Month { get; set; }
            public double Average { get; set; }
        }
    }
}
