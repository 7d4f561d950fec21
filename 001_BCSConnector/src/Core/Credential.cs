/*
 * Holds a user name and password pair as two plain, settable string properties.
 */
namespace BCSConnector.Core
{
    internal class Credential
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public Credential(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }
    }
}
