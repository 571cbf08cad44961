/*
 * Holds one dealer's monthly sales figures for a schedule and trainer; every figure is a string,
 * so entered text is stored as typed and no number parsing happens here.
 */
namespace TestXamarinApp.Model
{
    /// <summary>
    /// Monthly sales figures of one dealer, recorded during a schedule.
    /// </summary>
    public class DEKPIMonthly
    {
        public long Id { get; set; }
        public long DealerId { get; set; }
        public long ScheduleId { get; set; }
        public long TrainnerId { get; set; }
        public string NewEnquiries { get; set; }
        public string TestRide { get; set; }
        public string Conversion { get; set; }
        public string Retail { get; set; }
        public string FinancePenetration { get; set; }
        public string InsurancePenetration { get; set; }
        public string AverageSalesPerCar { get; set; }
        public string Lost { get; set; }
    }
}
