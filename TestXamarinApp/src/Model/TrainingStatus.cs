/*
 * Pairs an int id with a status string.
 */
namespace TestXamarinApp.Model
{
    public class TrainingStatus
    {
        public int Id { get; set; }
        public string Status { get; set; }
    }
}
