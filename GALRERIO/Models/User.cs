/*
 * Login input pair used to reject blank credentials before any request.
 */
namespace GALRERIO.Models
{
    public class User
    {
        public string Username { get; set; }
        public string Password { get; set; }

        public User(string username, string password)
        {
            Username = username;
            Password = password;
        }

        /// <summary>
        /// False when either value is null, empty or only whitespace.
        /// </summary>
        public bool CheckInformation()
        {
            return !string.IsNullOrWhiteSpace(Username) && !string.IsNullOrWhiteSpace(Password);
        }
    }
}
