using System;
using CredentialManagement;

namespace Cloud_Workspace_Client
{
    public static class CredMan
    {
        /// <summary>
        /// Removes the stored TERMSRV credentials of each host.
        /// </summary>
        public static void ClearWindowsCredentials(string[] hosts)
        {
            foreach (var host in hosts)
            {
                try
                {
                    new Credential { Target = "TERMSRV/" + host }.Delete();
                }
                catch (Exception ex)
                {
                    Log.Add(ex, "Cloud_Workspace_Client.CredMan.ClearWindowsCredentials() - " + host);
                }
            }
        }
    }
}
