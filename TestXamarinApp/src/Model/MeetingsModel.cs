namespace TestXamarinApp.Model
{
    /// <summary>
    /// A meeting shown on the calendar.
    /// </summary>
    public class MeetingsModel
    {
    }
}
