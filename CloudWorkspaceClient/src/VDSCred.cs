using System.Collections.Generic;
using System.Security;
using CredentialManagement;
using Newtonsoft.Json;
using SharedCrypt;

namespace Cloud_Workspace_Client
{
    /// <summary>
    /// The user's credentials for the workspace's RDP hosts, stored in the Windows credential
    /// store for the session. Only targets and usernames are kept here (and in the connection
    /// cache); the password stays in a SecureString that is never serialized.
    /// </summary>
    public class VDSCred
    {
        public class StoredCredential
        {
            public string Target { get; set; }
            public string Username { get; set; }
        }

        public List<StoredCredential> Credentials { get; set; }

        private readonly SecureString _Password;

        [JsonConstructor]
        private VDSCred()
        {
            Credentials = new List<StoredCredential>();
        }

        /// <summary>
        /// Credentials for the workspace's connection address and its gateway.
        /// </summary>
        public VDSCred(CWAPI.UserConnectionDetails details) : this(details, "TERMSRV/" + details.ConnectionAddress)
        {
            Credentials.Add(new StoredCredential { Target = "TERMSRV/" + details.SecureGatewayAddress, Username = details.Username });
        }

        public VDSCred(CWAPI.UserConnectionDetails details, string target)
        {
            _Password = details.Password;
            Credentials = new List<StoredCredential> { new StoredCredential { Target = target, Username = details.Username } };
        }

        public void InjectCreds()
        {
            Credentials.ForEach(c => new Credential { Target = c.Target, Username = c.Username, Password = Crypt.ToInsecureString(_Password) }.Save());
        }

        public void RemoveCreds()
        {
            Credentials.ForEach(c => new Credential { Target = c.Target }.Delete());
        }
    }
}
