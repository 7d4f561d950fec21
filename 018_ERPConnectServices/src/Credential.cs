/*
 * Plain user name and password pair that the secure store reads return and the web part displays.
 */
namespace ERPConnectServices
{
    internal class Credential
    {
        public string UserName
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public Credential(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }
    }
}
