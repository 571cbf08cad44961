namespace TestXamarinApp.Model
{
    /// <summary>
    /// A notification sent to a trainer; Temp and Temp1 carry the title and date shown in the list.
    /// </summary>
    public class NotificationsModel
    {
        public long Id { get; set; }
        public long TrainnerId { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string Date { get; set; }
        public string AttachedItem { get; set; }
        public string Temp { get; set; }
        public string Temp1 { get; set; }
    }
}
