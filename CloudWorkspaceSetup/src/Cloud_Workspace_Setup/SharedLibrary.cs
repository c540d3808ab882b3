using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Net;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Web.Script.Serialization;

namespace Cloud_Workspace_Setup
{
    public class SharedLibrary
    {
        #region SharedLibrary Environment Variables

        public static string APIAddress = "api.workspace-vendor.example";
        public static string OnlineResources = "bin.workspace-vendor.example";
        public static string RoamingAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        public static string UserTaskBarPath = string.Concat(RoamingAppData, @"\Microsoft\Internet Explorer\Quick Launch\User Pinned\TaskBar");
        public static string LocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        public static string LocalRepository = string.Concat(LocalAppData, @"\Cloud Workspace");
        public static string RDPFilePath = string.Concat(LocalRepository, @"\Cloud Workspace.rdp");
        public static string UserDataFilePath = string.Concat(LocalRepository, @"\user.dat");
        public static string RemoteAppPath = string.Concat(LocalRepository, @"\Remote Applications");
        public static string UserConnectionDataPath = string.Concat(LocalRepository, @"\Connections");
        public static JavaScriptSerializer Serializer = new JavaScriptSerializer();
        public static string ProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        public static string ProgramData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        public static string PublicStartMenu = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu);
        public static string PublicDesktop = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
        public static string AssemblyBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public static string AssemblyCurrentPath = Assembly.GetExecutingAssembly().Location;

        public static RegistryKey BaseKey =
            RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(
                @"Software\TelbeDor\Cloud Workspace Client");

        public static RegistryKey BrandKey =
            RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(
                @"Software\TelbeDor\Cloud Workspace Client\Branding");

        public static RegistryKey UninstallKey =
            RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(
                @"Software\Microsoft\Windows\CurrentVersion\Uninstall\Cloud Workspace Client");

        private static KeyValuePair<string, Version> _VersionInfo = _GetOSVersion();
        public static string VersionString = _VersionInfo.Key;
        public static Version OSVersion = _VersionInfo.Value;
        public static bool IsCompatibleOS = _VersionInfo.Value.Major == 6 && _VersionInfo.Value.Minor > 0 || _VersionInfo.Value.Major == 10;
        public static bool IsWindows7 = _VersionInfo.Value.Major == 6 && _VersionInfo.Value.Minor == 1;
        public static bool IsWindows10 = _VersionInfo.Value.Major == 10;

        public static bool Is64Bit = Environment.Is64BitOperatingSystem;

        // Process Start Information
        public static ProcessStartInfo PSI_Admin = new ProcessStartInfo()
        {
            Verb = "runas",
            UseShellExecute = false,
            WindowStyle = ProcessWindowStyle.Hidden,
            CreateNoWindow = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };

        public static ProcessStartInfo PSI_User = new ProcessStartInfo()
        {
            UseShellExecute = false,
            WindowStyle = ProcessWindowStyle.Hidden,
            CreateNoWindow = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        #endregion

        #region Version/EnvironmentInfo


        private static KeyValuePair<string, Version> _GetOSVersion()
        {
            try
            {
                foreach (var os in new ManagementObjectSearcher("SELECT Caption, Version FROM Win32_OperatingSystem")
                    .Get())
                    return new KeyValuePair<string, Version>(os["Caption"].ToString(), Version.Parse(os["Version"].ToString()));
                return new KeyValuePair<string, Version>(Environment.OSVersion.VersionString, Environment.OSVersion.Version);
            }
            catch
            {
                return new KeyValuePair<string, Version>(Environment.OSVersion.VersionString, Environment.OSVersion.Version);
            }
        }

        #endregion Version/EnvironmentInfo

        #region File Hash - CalculateFileMD5

        /// <summary>
        /// Gets the file MD5 hash for a local file.
        /// </summary>
        /// <param name="Filepath"></param>
        /// <returns>A Hex string hash of the file.</returns>
        public static string CalculateFileMD5(string Filepath)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                using (var stream = File.OpenRead(Filepath))
                {
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
                }
            }
        }

        #endregion File Hash - CalculateFileMD5

        #region Registry Workers

        /// <summary>
        /// Returns the value for a given entryname in the Registry provided as an argument.
        /// </summary>
        /// <param name="Key">The subkey to query.</param>
        /// <param name="Name">The entryname to return.</param>
        /// <returns>The requested value from the provided Registy subkey ('Key'). Will return null if an exception is encountered.</returns>
        public static object GetHKLMRegistryEntry(RegistryKey Key, string Name)
        {
            try
            {
                if (Key != null && Key.GetValue(Name) != null && Key.GetValue(Name).ToString() != "")
                    return Key.GetValue(Name);
            }
            catch { } //Same. Not serious at all.
            return null; //If we made it this far, we failed.
        }
        /// <summary>
        /// Returns the value for a given entryname in the Registry provided as an argument.
        /// </summary>
        /// <param name="Key">The subkey to query.</param>
        /// <param name="Name">The entryname to return.</param>
        /// <returns>The requested value from the provided Registy subkey ('Key'). Will return null if an exception is encountered.</returns>
        public static object GetHCURegistryEntry(RegistryKey Key, string Name)
        {
            try
            {
                if (Key != null && Key.GetValue(Name) != null && Key.GetValue(Name).ToString() != "")
                    return Key.GetValue(Name);
            }
            catch { } //It wasn't defined or was null, so just gracefully gloss over here. Not serious at all.
            return null; //If we made it this far, we failed.
        }

        public static Results SetHKLMRegistryEntry(RegistryKey Key, string Name, object Value, RegistryValueKind Kind = RegistryValueKind.Unknown, bool AllowEveryoneModify = false)
        {
            try
            {
                // Unknown lets the value's own type decide, as SetValue(Name, Value) does.
                if (Kind == RegistryValueKind.Unknown) Key.SetValue(Name, Value);
                else Key.SetValue(Name, Value, Kind);
                if (AllowEveryoneModify)
                {
                    RegistrySecurity ACL = Key.GetAccessControl();
                    CanonicalizeDacl(ACL);
                    var authenticatedUsers = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
                    ACL.AddAccessRule(new RegistryAccessRule(authenticatedUsers, RegistryRights.FullControl, AccessControlType.Allow));
                    Key.SetAccessControl(ACL);
                }

                return new Results
                {
                    Successful = true
                };
            }
            catch (Exception ex) // an exception was encountered, so use our error handling
            {
                return new Results
                {
                    Successful = false,
                    Exception = ex,
                    Message = ex.Message
                };
            }
        }

        public static Results SetHCURegistryEntry(RegistryKey Key, string Name, object Value)
        {
            try
            {
                Key.SetValue(Name, Value);
                return new Results
                {
                    Successful = true
                };
            }
            catch (Exception ex) // an exception was encountered, so use our error handling
            {
                return new Results
                {
                    Successful = false,
                    Exception = ex,
                    Message = ex.Message
                };
            }
        }

        public static void CanonicalizeDacl(NativeObjectSecurity objectSecurity)
        {
            if (objectSecurity == null)
                throw new ArgumentNullException("objectSecurity");
            if (objectSecurity.AreAccessRulesCanonical)
                return;
            RawSecurityDescriptor rawSecurityDescriptor =
                new RawSecurityDescriptor(objectSecurity.GetSecurityDescriptorSddlForm(AccessControlSections.Access));
            List<CommonAce> implicitDenyDacl = new List<CommonAce>();
            List<CommonAce> implicitDenyObjectDacl = new List<CommonAce>();
            List<CommonAce> inheritedDacl = new List<CommonAce>();
            List<CommonAce> implicitAllowDacl = new List<CommonAce>();
            List<CommonAce> implicitAllowObjectDacl = new List<CommonAce>();
            foreach (CommonAce commonAce in rawSecurityDescriptor.DiscretionaryAcl)
            {
                if ((commonAce.AceFlags & AceFlags.Inherited) == AceFlags.Inherited)
                    inheritedDacl.Add(commonAce);
                else if (commonAce.AceType == AceType.AccessAllowed)
                    implicitAllowDacl.Add(commonAce);
                else if (commonAce.AceType == AceType.AccessDenied)
                    implicitDenyDacl.Add(commonAce);
                else if (commonAce.AceType == AceType.AccessAllowedObject)
                    implicitAllowObjectDacl.Add(commonAce);
                else if (commonAce.AceType == AceType.AccessDeniedObject)
                    implicitDenyObjectDacl.Add(commonAce);
            }
            int aceIndex = 0;
            RawAcl newDacl = new RawAcl(rawSecurityDescriptor.DiscretionaryAcl.Revision,
                rawSecurityDescriptor.DiscretionaryAcl.Count);
            implicitDenyDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            implicitDenyObjectDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            implicitAllowDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            implicitAllowObjectDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            inheritedDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            if (aceIndex != rawSecurityDescriptor.DiscretionaryAcl.Count)
                return;
            rawSecurityDescriptor.DiscretionaryAcl = newDacl;
            objectSecurity.SetSecurityDescriptorSddlForm(
                rawSecurityDescriptor.GetSddlForm(AccessControlSections.Access), AccessControlSections.Access);
        }

        public static Results Download(Uri URL, string Destination)
        {
            try
            {
                using (var webClient = new WebClient())
                {
                    webClient.DownloadFile(URL.ToString(), Destination);
                }
                return new Results
                {
                    Successful = true
                };
            }
            catch (Exception ex) // an exception was encountered, so use our error handling
            {
                return new Results
                {
                    Successful = false,
                    Exception = ex,
                    Message = ex.Message
                };
            }
        }

        public static Results Unzip(string File, string Destination, bool Overwrite = false)
        {
            // Normalizes the path.
            Destination = Path.GetFullPath(Destination);

            // Ensures that the last character on the Destination is the directory separator character.
            if (!Destination.EndsWith($"{Path.DirectorySeparatorChar}"))
            {
                Destination += Path.DirectorySeparatorChar;
            }

            try
            {
                using (var archive = ZipFile.OpenRead(File))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        string entryDestinationPath = Path.GetFullPath(Path.Combine(Destination, entry.FullName));

                        if (entryDestinationPath.StartsWith(Destination, StringComparison.OrdinalIgnoreCase))
                        {
                            // Folders are made as needed; a folder's own entry has no file to extract.
                            Directory.CreateDirectory(Path.GetDirectoryName(entryDestinationPath));
                            if (entry.Name != "") entry.ExtractToFile(entryDestinationPath, Overwrite);
                        }
                    }
                }

                return new Results
                {
                    Successful = true
                };
            }
            catch (Exception ex) // an exception was encountered, so use our error handling
            {
                return new Results
                {
                    Successful = false,
                    Exception = ex,
                    Message = ex.Message
                };
            }
        }

        public static Results PingUri(string Host, int Timeout)
        {
            try
            {
                using (var ping = new System.Net.NetworkInformation.Ping())
                {
                    var reply = ping.Send(Host, Timeout);
                    return new Results
                    {
                        Successful = reply.Status == System.Net.NetworkInformation.IPStatus.Success,
                        Message = reply.Status.ToString()
                    };
                }
            }
            catch (Exception ex) // an exception was encountered, so use our error handling
            {
                return new Results
                {
                    Successful = false,
                    Exception = ex,
                    Message = ex.Message
                };
            }
        }

        public static Results Install(string FileName, string Arguments, bool AsAdmin = true)
        {
            //Start a new process and capture the output
            try
            {
                using (Process Proc = new Process())
                {
                    if (AsAdmin)
                    {
                        Proc.StartInfo = PSI_Admin;
                    }
                    else
                    {
                        Proc.StartInfo = PSI_User;
                    }
                    Proc.StartInfo.FileName = FileName;
                    Proc.StartInfo.Arguments = Arguments;
                    Proc.Start();
                    // The redirected output is drained, so a full pipe can't stall the installer.
                    Proc.BeginOutputReadLine();
                    Proc.BeginErrorReadLine();
                    Proc.WaitForExit();
                    return new Results
                    {
                        Successful = Proc.ExitCode == 0
                    };
                }
            }
            catch (Exception ex) // an exception was encountered, so use our error handling
            {
                return new Results
                {
                    Successful = false,
                    Exception = ex,
                    Message = ex.Message
                };
            }
        }

        #endregion Registry Workers
    }

    /// <summary>
    /// This object encapsulates information we wish to return either with status or 
    /// as an result where we don't want the external caller having to use 
    /// out variables
    /// </summary>
    public class Results
    {
        /// <summary>
        /// A flag indicating if the process was successful.
        /// </summary>
        public bool Successful { get; set; }
        /// <summary>
        /// The exception that was thrown, if any. Generally only populated in the case of a failure, or for diagnostic reasons after one.
        /// </summary>
        public Exception Exception { get; set; }
        /// <summary>
        /// The message from an exception. 
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// An additional note.
        /// </summary>
        public string Note { get; set; }
    }


}
