/*
 * Starts the desktop client by registering embedded library assemblies with a resolver so later
 * references load from resources, then forcing TLS 1.2, running the update step, refreshing the
 * Windows icon cache when the custom icon changed, applying compliance patches and finally running
 * the Client form. The steps run in this fixed order on one STA thread, and only a TLS failure
 * stops startup.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows.Forms;

namespace Cloud_Workspace_Client
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            EmbeddedAssembly.Load("Cloud_Workspace_Client.Resources.CredentialManagement.dll", "CredentialManagement.dll");
            EmbeddedAssembly.Load("Cloud_Workspace_Client.Resources.NullOps.RdpSigner.dll", "NullOps.RdpSigner.dll");
            EmbeddedAssembly.Load("Cloud_Workspace_Client.Resources.Newtonsoft.Json.dll", "Newtonsoft.Json.dll");
            EmbeddedAssembly.Load("Cloud_Workspace_Client.Resources.Interop.IWshRuntimeLibrary.dll", "Interop.IWshRuntimeLibrary.dll");
            EmbeddedAssembly.Load("Cloud_Workspace_Client.Resources.SharedCrypt.dll", "SharedCrypt.dll");
            // The handler is attached after all five Load calls, so each request it serves can be
            // answered from the loaded set by assembly name.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Directory.CreateDirectory(SharedLibrary.LocalRepository);

            try
            {
                // If this assignment throws, the error is logged, a message is shown and the
                // process exits with code 0.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            } catch(Exception ex)
            {
                Log.Add(ex, "TLS 1.2 must be enabled for application to run!");
                MessageBox.Show("TLS 1.2 must be enabled for application to run!", "Failed to Launch", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Environment.Exit(0);
            }

            var killPid = -1;
            // Takes the first argument of the form "kill:<pid>", matching "kill"
            // case-insensitively. For example, "kill:1234" gives 1234, and "kill:12:34" gives 12.
            // "KILL:abc" gives 0 because TryParse zeroes its output on failure, and with no such
            // argument the value stays -1.
            string killPidText = args.ToList().Where(arg => arg.Contains(':') && arg.Split(':')[0].Equals("kill", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            if (killPidText != null)
                int.TryParse(killPidText.Split(':')[1], out killPid);
            try
            {
                // Update errors are only logged, so the client still launches.
                Update.Run(killPid);
            }
            catch (Exception ex)
            {
                Log.Add(ex, "An unknown update error has occurred.");
            }

            #region get icon
            try
            {
                var MD5hash = SharedLibrary.CalculateFileMD5(Library.CustomIconPath);
                // A matching hash skips the cache refresh, and nothing here stores the new hash.
                if (MD5hash != Library.RegistryData.Brand_IconCache)
                {
                    Log.Add("New icon detected, clearing Windows icon cache");
                    try
                    {
                        var iconUpdateProcessInfo = new ProcessStartInfo
                        {
                            FileName = Library.RegistryData.ie4uinitPath,
                            Arguments = "-ClearIconCache",
                            UseShellExecute = false,
                            WindowStyle = ProcessWindowStyle.Hidden,
                            CreateNoWindow = true,
                        };
                        Log.Add("    ie4uinit.exe -ClearIconCache");
                        // Both ie4uinit runs reuse one start info, and each waits for exit before
                        // the next step.
                        using (var IconUpdate = Process.Start(iconUpdateProcessInfo)) IconUpdate.WaitForExit();
                        iconUpdateProcessInfo.Arguments = "-show";
                        Log.Add("    ie4uinit.exe -show");
                        using (var IconUpdate = Process.Start(iconUpdateProcessInfo)) IconUpdate.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        Log.Add("    failed to clear Windows Icon Cache" + "\r\n    " + ex.Message + "\r\n    " + ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Outer failures, such as hashing the icon file, are logged only above log level
                // 1.
                if (Library.RegistryData.LogLevel > 1)
                {
                    Log.Add(ex, $"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}() - Icon Update");
                }
            }
            #endregion

            Patches.PatchCompliance();


            RunClient();
        }

        private static void RunClient()
        {
            Application.Run(new Client());
        }


        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Returning null leaves the load unresolved, so the runtime raises its normal load
            // failure.
            return EmbeddedAssembly.Get(args.Name);
        }
    }
}
