using System;
using System.Net;
using System.IO;


namespace Bradeto
{
	public static class PasswordStore
	{
		/// <summary>
		/// This runs the first time the type is used. It creates the folder under the user's
		/// roaming application data.
		/// </summary>
		static IniFile _PasswordFile=new IniFile(PasswordFileName());
		static string PasswordFileName()
		{
			string path=Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\Bradeto";
			Directory.CreateDirectory(path);
			return path +"\\Passwords.ini";
		}
		
    // Provides access to a storage element for a credential
    private static IniSection GetStorageFor(string aService)
    {
      return _PasswordFile.Section(aService);
    }

		private static string SaltFor(string aService, string aUser)
		{
			// The salt ties each stored password to its service and user name, so a password saved
			// under one pair does not decrypt under another.
			return "{E8FECF7D-EB48-4a04-8811-DB6D34E9DDB8}"+aService+aUser;
		}

    // Returns the credential for a service, using DPAPI encryption
    public static NetworkCredential  GetFor(string aService)
    {
      IniSection section= GetStorageFor(aService);
			
      string username=section.GetValue("UserName", "");
      string domain=section.GetValue("Domain", "");
			string encPassword=section.GetValue("Password", "");

      // A missing or empty user name means no credential, so null is returned.
      if (string.IsNullOrEmpty(username))
        return null;
			else
			{
				string description;
				// The salt uses the user name read from the file, so it has to match the name that
				// was used when the password was stored.
				return new NetworkCredential(username, DpApi.Decrypt(encPassword,SaltFor(aService,username),out description ), domain);
			}
    }

    // Stores the credential for a service, using DPAPI to encrypt it using the user's principal key
    public static void SetFor(string aService, NetworkCredential aCredential)
    {
      IniSection section= GetStorageFor(aService);
      section.SetValue("UserName", aCredential.UserName);
      section.SetValue("Domain", aCredential.Domain);
      // UserKey ties the ciphertext to the current Windows user. Other accounts cannot decrypt it.
      section.SetValue("Password", DpApi.Encrypt(DpApi.KeyType.UserKey, aCredential.Password, SaltFor(aService, aCredential.UserName),aService));
    }
	}
}
