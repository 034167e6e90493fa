/*
 * Protects a string for the current Windows user through DPAPI and restores it, passing no extra
 * entropy, with UTF-8 used both ways.
 */
using System.Security.Cryptography;
using System.Text;

namespace LicitEval
{
    public static class DpapiHelper
    {
        public static byte[] EncryptData(string data)
        {
            byte[] dataBytes = Encoding.UTF8.GetBytes(data);
            return ProtectedData.Protect(dataBytes, null, DataProtectionScope.CurrentUser);
        }

        public static string DecryptData(byte[] encryptedData)
        {
            // Unprotect throws a CryptographicException if the data is altered or was protected by
            // another user.
            byte[] decryptedBytes = ProtectedData.Unprotect(encryptedData, null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(decryptedBytes);
        }
    }
}
