using System;
using System.Security.Cryptography;
using System.Text;

namespace Bradeto
{
    /// <summary>
    /// Encrypts text with the data protection API. The description is stored inside the
    /// protected data, before the plain text, and the result is Base64 so it fits an INI value.
    /// </summary>
    public static class DpApi
    {
        public enum KeyType
        {
            UserKey,
            MachineKey
        }

        public static string Encrypt(KeyType aKeyType, string aPlainText, string aEntropy, string aDescription)
        {
            byte[] data = Encoding.UTF8.GetBytes(aDescription + "\0" + aPlainText);
            DataProtectionScope scope = aKeyType == KeyType.MachineKey ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser;
            return Convert.ToBase64String(ProtectedData.Protect(data, Encoding.UTF8.GetBytes(aEntropy), scope));
        }

        /// <summary>
        /// Throws a CryptographicException when the entropy or the key differs from the one used
        /// to encrypt.
        /// </summary>
        public static string Decrypt(string aCipherText, string aEntropy, out string aDescription)
        {
            byte[] cipher = Convert.FromBase64String(aCipherText);
            string text;
            try
            {
                text = Encoding.UTF8.GetString(ProtectedData.Unprotect(cipher, Encoding.UTF8.GetBytes(aEntropy), DataProtectionScope.CurrentUser));
            }
            catch (CryptographicException)
            {
                text = Encoding.UTF8.GetString(ProtectedData.Unprotect(cipher, Encoding.UTF8.GetBytes(aEntropy), DataProtectionScope.LocalMachine));
            }
            int separator = text.IndexOf('\0');
            aDescription = text.Substring(0, separator);
            return text.Substring(separator + 1);
        }
    }
}
