/*
 * Picks the download locations for the client package, the updater package and the installer
 * according to the release channel flagged in the registry, and hashes local files. The nested
 * RegistryData class reads its settings from the registry once, when the class is first used, into
 * static fields. Those fields are initialised in declaration order, and the derived paths build on
 * the ones above them, so registry changes made later are not seen. SetHKLMRegistryEntry writes a
 * value and can also grant authenticated users write access, first putting the key's access list
 * into canonical order.
 */
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Web.Script.Serialization;

namespace Updater
{
    class Library
    {
        /// <summary>
        /// Flags are tested in a fixed order: Test, then Dev, then Beta. With both Test and Beta
        /// set, the test channel wins; with none set, the release channel is used.
        /// </summary>
        public static string OnlineClientZip()
        {
            if (RegistryData.Test) {
                return "https://telbedor.com/cloudworkspaceclient/test/updates/client.zip";
            } else if (RegistryData.Dev) {
                return "https://telbedor.com/cloudworkspaceclient/dev/updates/client.zip";
            } else if (RegistryData.Beta) {
                return "https://telbedor.com/cloudworkspaceclient/beta/updates/client.zip";
            } else {
                return "https://telbedor.com/cloudworkspaceclient/release/updates/client.zip";
            }
        }
        /// <summary>
        /// Uses the same channel order as OnlineClientZip, so the updater and client packages come
        /// from the same channel.
        /// </summary>
        public static string OnlineUpdaterZip()
        {
            if (RegistryData.Test) {
                return "https://telbedor.com/cloudworkspaceclient/test/updates/updater.zip";
            } else if (RegistryData.Dev) {
                return "https://telbedor.com/cloudworkspaceclient/dev/updates/updater.zip";
            } else if (RegistryData.Beta) {
                return "https://telbedor.com/cloudworkspaceclient/beta/updates/updater.zip";
            } else {
                return "https://telbedor.com/cloudworkspaceclient/release/updates/updater.zip";
            }
        }
        /// <summary>
        /// The space in the setup file name is percent-encoded as %20 so the URL can be requested
        /// as is.
        /// </summary>
        public static string OnlineInstaller()
        {
            if (RegistryData.Test) {
                return "https://telbedor.com/cloudworkspaceclient/test/Cloud%20Workspace%20Setup.exe";
            } else if (RegistryData.Dev) {
                return "https://telbedor.com/cloudworkspaceclient/dev/Cloud%20Workspace%20Setup.exe";
            } else if (RegistryData.Beta) {
                return "https://telbedor.com/cloudworkspaceclient/beta/Cloud%20Workspace%20Setup.exe";
            } else {
                return "https://telbedor.com/cloudworkspaceclient/release/Cloud%20Workspace%20Setup.exe";
            }
        }
        /// <summary>
        /// File.OpenRead throws if the file is missing or locked. The hash bytes are formatted as
        /// dash-separated upper-case pairs, then the dashes are stripped and the text is lowered,
        /// e.g. "AB-0F" becomes "ab0f", giving 32 hex characters.
        /// </summary>
        public static string CalculateFileMD5(string Filepath)
        {
            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(Filepath))
                {
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
                }
            }
        }

        /// <summary>
        /// This is the current user's local application data folder, and the two paths below nest
        /// inside it.
        /// </summary>
        public static string LocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        public static string LocalRepository = LocalAppData + "\\Cloud Workspace";
        public static string LocalInstallBin = LocalRepository + "\\Install";
        public static JavaScriptSerializer Serializer = new JavaScriptSerializer();

        #region Registry

        /// <summary>
        /// Every field below is a static initialiser, so any failure while reading the registry
        /// surfaces as a type initialisation error the first time RegistryData is touched.
        /// </summary>
        public class RegistryData : Library
        {
            /// <summary>
            /// CreateSubKey opens the key or creates it if it is absent, which under HKLM needs
            /// write rights. The 64-bit view is requested so a 32-bit process reads the same key as
            /// a 64-bit one.
            /// </summary>
            public static RegistryKey BaseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(@"Software\TelbeDor\Cloud Workspace Client");
            public static RegistryKey BrandKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(@"Software\TelbeDor\Cloud Workspace Client\Branding");
            /// <summary>
            /// A flag is true whenever the value exists and is non-empty, whatever it holds, so
            /// even "0" or "False" turns the channel on.
            /// </summary>
            public static bool Test = (_GetRegistryEntry(BaseKey, "Test") != null) ? true : false;
            public static bool Dev = (_GetRegistryEntry(BaseKey, "Dev") != null) ? true : false;
            public static bool Beta = (_GetRegistryEntry(BaseKey, "Beta") != null) ? true : false;
            public static string ClientName = (string)_GetRegistryEntry(BaseKey, "ClientName");
            public static string ClientParentPath = (string)_GetRegistryEntry(BaseKey, "ClientParentPath");
            public static string ClientPath = (string)_GetRegistryEntry(BaseKey, "ClientPath");
            public static string UpdaterName = (string)_GetRegistryEntry(BaseKey, "UpdaterName");
            public static string UpdaterParentPath = (string)_GetRegistryEntry(BaseKey, "UpdaterParentPath");
            public static string UpdaterPath = (string)_GetRegistryEntry(BaseKey, "UpdaterPath");
            public static string UpdaterVersion = (string)_GetRegistryEntry(BaseKey, "UpdaterVersion");
            /// <summary>
            /// A value such as "12,34,56" becomes {12, 34, 56}. A missing value gives an empty
            /// array, and empty pieces such as the gap in "1,,2" are dropped. A non-numeric piece
            /// makes int.Parse throw.
            /// </summary>
            public static int[] Brand_PrimaryColor = Array.ConvertAll<string, int>(((string)_GetRegistryEntry(BrandKey, "PrimaryColor") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), delegate (string x) { return int.Parse(x); });
            public static int[] Brand_SecondaryColor = Array.ConvertAll<string, int>(((string)_GetRegistryEntry(BrandKey, "SecondaryColor") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), delegate (string x) { return int.Parse(x); });
            public static string Brand_ClientCode = (string)_GetRegistryEntry(BrandKey, "ClientCode");
            public static string Brand_HTML5 = (string)_GetRegistryEntry(BrandKey, "HTML5");
            public static string Brand_PartnerCode = (string)_GetRegistryEntry(BrandKey, "PartnerCode");
            /// <summary>
            /// When the value is absent the setting defaults to "True". bool.Parse accepts "true"
            /// or "false" in any letter case.
            /// </summary>
            public static bool Brand_AllowStoredCredentials = bool.Parse((string)_GetRegistryEntry(BrandKey, "SaveCredentials") ?? "True");
            public static string Brand_SupportEmail = (string)_GetRegistryEntry(BrandKey, "SupportEmail");
            public static string Brand_SupportPhone = (string)_GetRegistryEntry(BrandKey, "SupportPhone");
            /// <summary>
            /// String concatenation treats a null parent path as empty, so an unset
            /// UpdaterParentPath yields the bare "\icon.ico".
            /// </summary>
            public static string CustomIconPath = UpdaterParentPath + @"\icon.ico";
            public static string ie4uinit = UpdaterParentPath + @"\ie4uinit.exe";
            /// <summary>
            /// This depends on ClientParentPath being initialised first, and ResourceHackerPath in
            /// turn depends on this field.
            /// </summary>
            public static string ClientTempPath = ClientParentPath + @"\temp";
            public static string ResourceHackerPath = ClientTempPath + @"\res.exe";
            public static string UpdaterLog = ClientParentPath + @"\Update Log.txt";

            /// <summary>
            /// A null key, a missing value, a value whose text is empty, or any exception while
            /// reading all give null, so callers only need to check for null.
            /// </summary>
            static object _GetRegistryEntry(RegistryKey Key, string Name)
            {
                try
                {
                    if (Key != null && Key.GetValue(Name) != null && Key.GetValue(Name).ToString() != "")
                    {
                        return Key.GetValue(Name);
                    }
                }
                catch { }
                return null;
            }
            /// <summary>
            /// Returns false if any step throws. The value may already be written when the
            /// access-control step fails, so a false result does not mean nothing changed.
            /// </summary>
            public static bool SetHKLMRegistryEntry(RegistryKey Key, string Name, object Value, bool AllowEveryoneModify = false)
            {
                try
                {
                    Key.SetValue(Name, Value);

                    if (AllowEveryoneModify == true)
                    {
                        RegistrySecurity ACL = Key.GetAccessControl();
                        // AddAccessRule refuses to edit a rule list that is not in canonical
                        // order, so the list is reordered first.
                        CanonicalizeDacl(ACL);

                        // The authenticated-users identity is a well-known SID that needs no
                        // domain SID, so null is passed.
                        SecurityIdentifier SID = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
                        // Only setting values and creating subkeys are granted, not deleting the
                        // key or changing its permissions.
                        ACL.AddAccessRule(new RegistryAccessRule(SID, RegistryRights.SetValue | RegistryRights.CreateSubKey, AccessControlType.Allow));

                        Key.SetAccessControl(ACL);
                    }

                    return true;
                }
                catch (Exception)
                {
                }

                return false;
            }

            /// <summary>
            /// Rebuilds the access list in Windows canonical order: explicit deny entries, then
            /// explicit allow entries, then inherited entries in their original relative order.
            /// </summary>
            private static void CanonicalizeDacl(NativeObjectSecurity objectSecurity)
            {
                if (objectSecurity == null)
                {
                    throw new ArgumentNullException("objectSecurity");
                }
                if (objectSecurity.AreAccessRulesCanonical)
                {
                    return;
                }
                // The access section is round-tripped through its SDDL text form to get an
                // editable raw descriptor.
                RawSecurityDescriptor descriptor = new RawSecurityDescriptor(objectSecurity.GetSecurityDescriptorSddlForm(AccessControlSections.Access));

                List<CommonAce> implicitDenyDacl = new List<CommonAce>();
                List<CommonAce> implicitDenyObjectDacl = new List<CommonAce>();
                List<CommonAce> inheritedDacl = new List<CommonAce>();
                List<CommonAce> implicitAllowDacl = new List<CommonAce>();
                List<CommonAce> implicitAllowObjectDacl = new List<CommonAce>();

                foreach (CommonAce ace in descriptor.DiscretionaryAcl)
                {
                    if ((ace.AceFlags & AceFlags.Inherited) == AceFlags.Inherited)
                    {
                        inheritedDacl.Add(ace);
                    }
                    else
                    {
                        // Entry types other than these four fall into no list, which leaves the
                        // rebuilt list short.
                        switch (ace.AceType)
                        {
                            case AceType.AccessAllowed:
                                implicitAllowDacl.Add(ace);
                                break;
                            case AceType.AccessDenied:
                                implicitDenyDacl.Add(ace);
                                break;
                            case AceType.AccessAllowedObject:
                                implicitAllowObjectDacl.Add(ace);
                                break;
                            case AceType.AccessDeniedObject:
                                implicitDenyObjectDacl.Add(ace);
                                break;
                        }
                    }
                }

                // Example: [inherited allow, explicit allow, explicit deny] becomes [explicit
                // deny, explicit allow, inherited allow], and aceIndex ends at 3.
                int aceIndex = 0;
                RawAcl newDacl = new RawAcl(descriptor.DiscretionaryAcl.Revision, descriptor.DiscretionaryAcl.Count);
                implicitDenyDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));
                implicitDenyObjectDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));
                implicitAllowDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));
                implicitAllowObjectDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));
                inheritedDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));

                // If any entry was left out, the counts differ and the original list is kept
                // rather than losing entries.
                if (aceIndex != descriptor.DiscretionaryAcl.Count)
                {
                    return;
                }

                descriptor.DiscretionaryAcl = newDacl;
                // Writing the SDDL back updates only the in-memory security object; the caller
                // still has to apply it to the key.
                objectSecurity.SetSecurityDescriptorSddlForm(descriptor.GetSddlForm(AccessControlSections.Access), AccessControlSections.Access);
            }
        }

        #endregion Registry
    }
}
