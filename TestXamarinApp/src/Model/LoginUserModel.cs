/*
 * Holds the logged-in trainer's contact details under its own Id and UserId; ProfilePic stores raw
 * image bytes inline.
 */
namespace TestXamarinApp.Model
{
    /// <summary>
    /// Contact details of the logged-in trainer.
    /// </summary>
    public class LoginUserModel
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string Designation { get; set; }
        public byte[] ProfilePic { get; set; }
    }
}
