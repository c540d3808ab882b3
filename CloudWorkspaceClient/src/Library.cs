using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Principal;
using Microsoft.CSharp.RuntimeBinder;

namespace Cloud_Workspace_Client
{
    public class Library
    {
        /// <summary>
        /// The thumbprint is upper-cased so that one certificate always maps to the same value
        /// name. A null thumbprint throws inside the try, and nothing is written.
        /// </summary>
        public static void BypassRDPPublisherPrompt(string Thumbprint)
        {
            try
            {
                // The DWORD value 0xEF is fixed for every thumbprint. Registry failures are
                // swallowed, so callers cannot tell whether the entry was written.
                Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Terminal Server Client\PublisherBypassList", Thumbprint.ToUpper(), 0xEF, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// This overload writes exactly the same entry as the single-argument one, and Hostname and
        /// Gateway do not affect the result.
        /// </summary>
        public static void BypassRDPPublisherPrompt(string Thumbprint, string Hostname, string Gateway)
        {
            try
            {
                Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Terminal Server Client\PublisherBypassList", Thumbprint.ToUpper(), 0xEF, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// Any serialization failure returns an empty string, so an empty result does not tell
        /// "failed" apart from valid output.
        /// </summary>
        public static string Serialize(object Object)
        {
            try
            {
                return JsonConvert.SerializeObject(Object);
            }
            catch { return ""; }
        }

        //Actual Settings
        public static string APIUsername = "YOUR_API_USERNAME";
        public static string APIPassword = "YOUR_API_PASSWORD";
        public static string APIKey = "YOUR_API_KEY";
        public static string IPStackAPIKey = "YOUR_IPSTACK_API_KEY";

        //Brand Pack/Registry Options
        public static string CustomLogoPath = RegistryData.GetClientOrUpdaterPath("logo.png");
        public static string CustomIconPath = RegistryData.GetClientOrUpdaterPath("icon.ico");
        /// <summary>
        /// This is the ProductVersion of the executing assembly's file, not its AssemblyVersion
        /// attribute.
        /// </summary>
        public static string AssemblyVersion =
            FileVersionInfo.GetVersionInfo(
                System.Reflection.Assembly.GetExecutingAssembly().Location)
                .ProductVersion.ToString();
        
        //Admin Rights
        public static Boolean IsAdmin = 
            new WindowsPrincipal(WindowsIdentity.GetCurrent())
            .IsInRole(WindowsBuiltInRole.Administrator);

        //Local Repository
        public static string UserActivityLog = $@"{SharedLibrary.LocalRepository}\User Activity Log.txt";

        public static string MSXmlNS = "http://schemas.microsoft.com/ts/2007/05/tswf";

        public class RegistryData : Library
        {
            //Set References to REgistry entries
            public static bool Test;
            public static bool Dev;
            public static bool Beta;
            public static string ClientName;
            public static string ClientParentPath;
            public static string ClientPath;
            public static Color Brand_PrimaryColor;
            public static Color Brand_SecondaryColor;
            //extended color can be added here if necessary
            public static bool Brand_BlackLabels;
            public static bool Brand_ShowCompanyNameInTitle;
            public static string Brand_CompanyName;
            public static string Brand_ClientCode;
            public static string Brand_HTML5;
            public static string Brand_PartnerCode;
            public static bool Brand_AllowStoredCredentials;
            public static string Brand_SupportEmail;
            public static string Brand_SupportPhone;
            public static bool Brand_RemoteAppsEnabled;
            public static bool Brand_ClipboardSharingEnabled;
            public static DateTime LastUpdateCheck;
            public static string Brand_IconCache;
            public static DateTime ClientInstalled;
            public static DateTime UpdaterInstalled;

            public static string ie4uinitPath;

            public static string ShortcutMain;
            public static string ShortcutStart;
            public static string ShortcutDesktop;
            public static string ShortcutTaskbar;

            public static bool UseBetaAPI;
            public static int LogLevel;

            /// <summary>
            /// The client folder is tried first and that file must exist. Otherwise the updater
            /// folder is used without checking that the file exists there.
            /// </summary>
            internal static string GetClientOrUpdaterPath(string filename)
            {
                try
                {
                    //dynamically set the path
                    string filepath = new FileInfo($@"{ClientParentPath}\{filename}").FullName;

                    //a valid path has been found
                    if (File.Exists(filepath))
                        return filepath;
                }
                catch { /* do nothing*/ }

                //then it's the updater, so use tha path
                object UpdaterParentPath = _GetRegistryEntry(SharedLibrary.BaseKey, "UpdaterParentPath", typeof(string), "");
                // An empty UpdaterParentPath gives "\filename" here.
                return $@"{UpdaterParentPath}\{filename}";
            }

            /// <summary>
            /// Dev, Beta and Test are meant to be exclusive, so the other flags are cleared first.
            /// The checks use the values cached when the class was initialised, not the current
            /// registry.
            /// </summary>
            public static void MakeDev()
            {
                //set key values to "Dev/Beta mode"
                if (Test == true)
                    SharedLibrary.SetHKLMRegistryEntry(SharedLibrary.BaseKey, "Test", 0);

                if (Beta)
                    SharedLibrary.SetHKLMRegistryEntry(SharedLibrary.BaseKey, "Beta", 0);

                SharedLibrary.SetHKLMRegistryEntry(SharedLibrary.BaseKey, "Dev", 1);
                // DateTime.Parse later reads "7/7/7" as a date far in the past, for example 7 July
                // 2007 under a month/day culture.
                SharedLibrary.SetHKLMRegistryEntry(SharedLibrary.BaseKey, "LastUpdateCheck", "7/7/7");
                // LogLevel 2 is above the default of 1 that the constructor uses when the value is
                // missing.
                SharedLibrary.SetHKLMRegistryEntry(SharedLibrary.BaseKey, "LogLevel", 2);
            }

            /// <summary>
            /// This mirrors MakeDev, but it clears Dev instead of Beta.
            /// </summary>
            public static void MakeBeta()
            {
                //set key values to "Dev/Beta mode"
                if (Test == true)
                    SharedLibrary.SetHKLMRegistryEntry(SharedLibrary.BaseKey, "Test", 0);

                if (Dev == true)
                    SharedLibrary.SetHKLMRegistryEntry(SharedLibrary.BaseKey, "Dev", 0);

                SharedLibrary.SetHKLMRegistryEntry(SharedLibrary.BaseKey, "Beta", 1);
                SharedLibrary.SetHKLMRegistryEntry(SharedLibrary.BaseKey, "LastUpdateCheck", "7/7/7");
                SharedLibrary.SetHKLMRegistryEntry(SharedLibrary.BaseKey, "LogLevel", 2);
            }

            private static Color _GetColorFromArgb(string Name)
            {
                // This expects "R,G,B" in the brand key. For example "0,84,148" gives Color
                // (0,84,148), and any parts after the third are ignored. A missing value or a part
                // that is not a number throws, and nothing here catches it.
                int[] rgb =
                    Array.ConvertAll(((string)_GetRegistryEntry(SharedLibrary.BrandKey, Name, typeof(string), "")).Split(','),
                        x => int.Parse(x)
                    );

                return Color.FromArgb(rgb[0], rgb[1], rgb[2]);
            }

            private static bool _CheckRelease(string Release)
            {
                // The int branch returns either a parsed number or the default 0, so only a stored
                // "1" marks the release as active.
                dynamic Value = _GetRegistryEntry(SharedLibrary.BaseKey, Release, typeof(int), 0);

                if (Value == null)
                    return false;

                if (Value == 1)
                    return true;
                else
                    return false;
            }

            /// <summary>
            /// The result is dynamic. Each caller's assignment converts it to the field type, so
            /// DefaultReturnValue must already be of ReturnType.
            /// </summary>
            private static dynamic _GetRegistryEntry(RegistryKey Key, string Name, Type ReturnType, object DefaultReturnValue)
            {
                dynamic ReturnValue = DefaultReturnValue;

                try
                {
                    // A missing value and an empty string both become null, so the typed branches
                    // below fall back to DefaultReturnValue rather than returning an empty string.
                    if (Key != null && Key.GetValue(Name) != null && Key.GetValue(Name).ToString() != "")
                        ReturnValue = Key.GetValue(Name).ToString();
                    else
                        ReturnValue = null;
                }
                catch
                {
                    ReturnValue = null;
                }

                if (ReturnType == typeof(int))
                {
                    try
                    {
                        // int.Parse(null) or a non-numeric string throws, and the caller gets
                        // DefaultReturnValue instead. For example "abc" with a default of 1 yields
                        // 1.
                        return int.Parse(ReturnValue);
                    }
                    catch
                    {
                        return DefaultReturnValue;
                    }
                }
                else if (ReturnType == typeof(string))
                {
                    try
                    {
                        // ReturnValue is dynamic, so calling ToString on null throws at run time.
                        // The catch turns that into DefaultReturnValue.
                        return ReturnValue.ToString();
                    }
                    catch
                    {
                        return DefaultReturnValue;
                    }
                }
                else if (ReturnType == typeof(bool))
                {
                    try
                    {
                        // Only text that bool.Parse accepts counts, such as "True" or "false" in
                        // any case. "1" or "yes" fall back to the default.
                        return bool.Parse(ReturnValue.ToString());
                    }
                    catch
                    {
                        return DefaultReturnValue;
                    }
                }
                else if (ReturnType == typeof(DateTime))
                {
                    try
                    {
                        // DateTime.Parse uses the current culture, so the stored text must match
                        // the machine's date format.
                        return DateTime.Parse(ReturnValue.ToString());
                    }
                    catch
                    {
                        return DefaultReturnValue;
                    }
                }
                else
                    return DefaultReturnValue;

            }

            /// <summary>
            /// The order matters. ClientParentPath and ClientName must be read before the
            /// GetClientOrUpdaterPath calls and shortcut paths below. The Library fields that call
            /// GetClientOrUpdaterPath run this constructor first, so they also see
            /// ClientParentPath.
            /// </summary>
            static RegistryData()
            {
                Test = _CheckRelease("Test");
                Dev = _CheckRelease("Dev");
                Beta = _CheckRelease("Beta");
                ClientName = _GetRegistryEntry(SharedLibrary.BaseKey, "ClientName", typeof(string), "");
                ClientParentPath = _GetRegistryEntry(SharedLibrary.BaseKey, "ClientParentPath", typeof(string), "");
                ClientPath = _GetRegistryEntry(SharedLibrary.BaseKey, "ClientPath", typeof(string), "");
                Brand_PrimaryColor = _GetColorFromArgb("PrimaryColor");
                Brand_SecondaryColor = _GetColorFromArgb("SecondaryColor");
                Brand_BlackLabels = _GetRegistryEntry(SharedLibrary.BrandKey, "BlackLabels", typeof(bool), false);
                Brand_ShowCompanyNameInTitle = _GetRegistryEntry(SharedLibrary.BrandKey, "ShowCompanyNameInTitle", typeof(bool), true);
                Brand_CompanyName = _GetRegistryEntry(SharedLibrary.BrandKey, "CompanyName", typeof(string), "");
                Brand_ClientCode = _GetRegistryEntry(SharedLibrary.BrandKey, "ClientCode", typeof(string), "");
                Brand_HTML5 = _GetRegistryEntry(SharedLibrary.BrandKey, "HTML5", typeof(string), "");
                Brand_PartnerCode = _GetRegistryEntry(SharedLibrary.BrandKey, "PartnerCode", typeof(string), "");
                Brand_AllowStoredCredentials = _GetRegistryEntry(SharedLibrary.BrandKey, "SaveCredentials", typeof(bool), true);
                Brand_SupportEmail = _GetRegistryEntry(SharedLibrary.BrandKey, "SupportEmail", typeof(string), "");
                Brand_SupportPhone = _GetRegistryEntry(SharedLibrary.BrandKey, "SupportPhone", typeof(string), "");
                Brand_RemoteAppsEnabled = _GetRegistryEntry(SharedLibrary.BrandKey, "RemoteAppsEnabled", typeof(bool), true);
                Brand_ClipboardSharingEnabled = _GetRegistryEntry(SharedLibrary.BrandKey, "ClipboardSharingEnabled", typeof(bool), true);
                // A missing or unparsable value becomes DateTime.MinValue, as do the install dates
                // below.
                LastUpdateCheck = _GetRegistryEntry(SharedLibrary.BaseKey, "LastUpdateCheck", typeof(DateTime), new DateTime());
                Brand_IconCache = _GetRegistryEntry(SharedLibrary.BrandKey, "IconCache", typeof(string), "");
                ClientInstalled = _GetRegistryEntry(SharedLibrary.BaseKey, "ClientInstalled", typeof(DateTime), new DateTime());
                UpdaterInstalled = _GetRegistryEntry(SharedLibrary.BaseKey, "UpdaterInstalled", typeof(DateTime), new DateTime());

                ie4uinitPath = GetClientOrUpdaterPath("ie4uinit.exe");
                // When ClientName is empty, all the shortcut paths end in ".lnk" with no name
                // before it.
                ShortcutMain = GetClientOrUpdaterPath($"{ClientName}.lnk");
                ShortcutStart = SharedLibrary.PublicStartMenu + $@"\{ClientName}\{ClientName}.lnk";
                ShortcutDesktop = SharedLibrary.PublicDesktop + $@"\{ClientName}.lnk";
                ShortcutTaskbar = SharedLibrary.UserTaskBarPath + $@"\{ClientName}.lnk";

                // Only a stored "1" enables this. A missing or non-numeric value reads as 0.
                UseBetaAPI = _GetRegistryEntry(SharedLibrary.BaseKey, "UseBetaAPI", typeof(int), 0) == 1;
                // A missing or non-numeric value gives level 1.
                LogLevel = _GetRegistryEntry(SharedLibrary.BaseKey, "LogLevel", typeof(int), 1);
            }
        }

        public class ColorPalette
        {
            public Color Primary { get; set; }
            public Color Secondary { get; set; }

            /// <summary>
            /// These are copied when the palette is constructed, so later changes to RegistryData
            /// are not picked up by existing instances.
            /// </summary>
            public ColorPalette()
            {
                Primary = RegistryData.Brand_PrimaryColor;
                Secondary = RegistryData.Brand_SecondaryColor;
            }

            public class CJ
            {
                public class CloudDeepBlue
                {
                    public static Color One = Color.FromArgb(0, 84, 148);
                    public static Color Two = Color.FromArgb(0, 94, 165);
                    public static Color Three = Color.FromArgb(0, 113, 199);
                }
                public class MidnightBlue
                {
                    public static Color One = Color.FromArgb(38, 50, 56);
                    public static Color Two = Color.FromArgb(55, 71, 79);
                    public static Color Three = Color.FromArgb(69, 90, 100);
                    public static Color Four = Color.FromArgb(84, 110, 122);
                    public static Color Five = Color.FromArgb(144, 164, 174);
                    public static Color Six = Color.FromArgb(176, 190, 197);
                    public static Color Seven = Color.FromArgb(207, 216, 220);
                    public static Color Eight = Color.FromArgb(236, 239, 241);
                }
                public class Extended
                {
                    public static Color DaylightPink = Color.FromArgb(234, 9, 75);
                    public static Color DaylightRed = Color.FromArgb(231, 19, 40);
                    public static Color DaylightOrange = Color.FromArgb(217, 57, 8);
                    public static Color EarthGreen = Color.FromArgb(0, 133, 113);
                    public static Color MidnightCyan = Color.FromArgb(19, 192, 215);
                    public static Color MidnightIndigo = Color.FromArgb(62, 16, 82);
                    public static Color MidnightPurple = Color.FromArgb(114, 33, 129);
                }
            }
        }

    }
}
