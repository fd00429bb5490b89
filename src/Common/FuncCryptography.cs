using System;
using System.Security.Cryptography;
using System.Text;


namespace PelteLin.Common
{
    public class FuncCryptography
    {
        /// <summary>
        /// Lower-case hex of the SHA-256 of the UTF-8 text (64 characters), the form the server
        /// stores for passwords. Null is hashed as an empty string.
        /// </summary>
        public static string SHA256Hash(string pText)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(pText ?? string.Empty))).ToLowerInvariant();
            }
        }
    }
}
