/*
 * Holds one question linked to a skill matrix and a sub-parameter, with its answer held as a bool.
 */
namespace TestXamarinApp.Model
{
    public class Questions
    {
        public long Id { get; set; }
        public long QuestionId { get; set; }
        public string QuestionName { get; set; }
        public long SKillMatrixId { get; set; }
        public long SubParameterId { get; set; }
        public string IsSale { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// Nullable, so it can stay unset, unlike the other ids.
        /// </summary>
        public int? AnswertbId { get; set; }
        public bool Answer { get; set; }
    }
}
