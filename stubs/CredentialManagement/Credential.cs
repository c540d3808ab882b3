// Stand-in for the CredentialManagement library and the Windows credential vault behind it:
// each credential is a file under the user's local application data, its password protected
// for the current user, so it outlives the process.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CredentialManagement
{
    public class Credential
    {
        static readonly string StorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CredentialManagement");

        public string Target { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        string FilePath => Path.Combine(StorePath, Uri.EscapeDataString(Target.ToUpperInvariant()) + ".cred");

        public bool Save()
        {
            Directory.CreateDirectory(StorePath);
            var secret = ProtectedData.Protect(Encoding.UTF8.GetBytes(Password ?? ""), null, DataProtectionScope.CurrentUser);
            File.WriteAllLines(FilePath, new[] { Username ?? "", Convert.ToBase64String(secret) });
            return true;
        }

        public bool Exists() => File.Exists(FilePath);

        public bool Delete()
        {
            if (!Exists())
                return false;
            File.Delete(FilePath);
            return true;
        }
    }
}
