namespace TestXamarinApp.Model
{
    /// <summary>
    /// A dealer evaluation question for one parameter, with the answer the trainer records for it.
    /// </summary>
    public class DEQuestions
    {
        public long Id { get; set; }
        public long QuestionId { get; set; }
        public string Question { get; set; }
        public long Parameters { get; set; }
        public long DealerEvaluationId { get; set; }
        public bool Answer { get; set; }
    }
}
