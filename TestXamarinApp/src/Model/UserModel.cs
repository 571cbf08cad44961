/*
 * Plain record of a user's id, login name and first and last names.
 */
namespace TestXamarinApp.Model
{
    /// <summary>
    /// An app user.
    /// </summary>
    public class UserModel
    {
        public long Id { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
