/*
 * Email and password pair; the lowercase names are the JSON keys as written.
 */
namespace GALRERIO.Models
{
    public class UserAccount
    {
        public string email { get; set; }
        public string password { get; set; }
        public string confirmPassword { get; set; }
    }
}
