namespace TestXamarinApp.Model
{
    /// <summary>
    /// The answer a trainer records for one dealer question.
    /// </summary>
    public class DEAnswers
    {
        public long Id { get; set; }
        public long QuestionId { get; set; }
        public long Parameters { get; set; }
        public long DealerId { get; set; }
        public long ScheduleId { get; set; }
        public long TrainnerId { get; set; }
        public bool Answer { get; set; }
    }
}
