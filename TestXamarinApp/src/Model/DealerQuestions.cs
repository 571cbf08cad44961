namespace TestXamarinApp.Model
{
    /// <summary>
    /// A dealer checklist question with its answer.
    /// </summary>
    public class DealerQuestions
    {
        public int Id { get; set; }
        public string Question { get; set; }
        public bool Answer { get; set; }
    }
}
