/*
 * Holds a user name and password pair as two mutable properties that the constructor sets
 * together.
 */
namespace ERPConnectServices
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
