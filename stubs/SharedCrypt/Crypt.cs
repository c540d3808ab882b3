// Stand-in for the maker's SharedCrypt.dll: only the members the client calls. It encrypts
// for the current user through the platform's data protection (DPAPI on Windows).
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace SharedCrypt
{
    public static class Crypt
    {
        static readonly byte[] Entropy = Encoding.UTF8.GetBytes("SharedCrypt");

        public static string EncryptString(SecureString input)
        {
            var clear = Encoding.UTF8.GetBytes(ToInsecureString(input));
            return Convert.ToBase64String(ProtectedData.Protect(clear, Entropy, DataProtectionScope.CurrentUser));
        }

        public static SecureString DecryptString(string encryptedData)
        {
            if (string.IsNullOrEmpty(encryptedData))
                return ToSecureString("");
            var clear = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), Entropy, DataProtectionScope.CurrentUser);
            return ToSecureString(Encoding.UTF8.GetString(clear));
        }

        public static SecureString ToSecureString(string input)
        {
            var secure = new SecureString();
            foreach (var c in input ?? "")
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }

        public static string ToInsecureString(SecureString input)
        {
            if (input == null || input.Length == 0)
                return "";
            var ptr = Marshal.SecureStringToBSTR(input);
            try { return Marshal.PtrToStringBSTR(ptr); }
            finally { Marshal.ZeroFreeBSTR(ptr); }
        }
    }
}
