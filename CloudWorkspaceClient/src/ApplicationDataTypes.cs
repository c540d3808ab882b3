using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using System.Diagnostics;
using static Cloud_Workspace_Client.CWAPI;
using SharedCrypt;
using System.Security;

namespace Cloud_Workspace_Client
{
    public class RDPSetting
    {
        /// <summary>
        /// The user-friendly name of the setting.
        /// </summary>
        public string name { get; private set; }
        /// <summary>
        /// The value of the setting, as written to the RDP file.
        /// </summary>
        public string value { get; set; }
        /// <summary>
        /// A setting to write to the RDP file.
        /// </summary>
        /// <param name="_name">The user-friendly name of the setting.</param>
        /// <param name="_value">The value of the setting, as written to the RDP file.</param>
        public RDPSetting(string _name, string _value)
        {
            // name has a private setter and is fixed after construction, while value may be
            // changed later.
            name = _name;
            value = _value;
        }
    }
    /// <summary>
    /// A file on disk containing the local user's settings, cache, connection, and last login information.
    /// </summary>
    public class ApplicationDataFile
    {
        /// <summary>
        /// Loads the user data file path.
        /// </summary>
        /// <returns></returns>
        public static UserData Load()
        {
            if (File.Exists(SharedLibrary.UserDataFilePath))
            {
                try
                {
                    // Newtonsoft builds the object through the parameterless constructor, so
                    // properties missing from the file keep the constructor defaults, including a
                    // fresh Created time.
                    return JsonConvert.DeserializeObject<UserData>(File.ReadAllText(SharedLibrary.UserDataFilePath));
                }
                catch(Exception ex) {
                    // An unreadable or malformed file yields defaults but is not overwritten here,
                    // so the same file is read again at the next load until a save replaces it.
                    Log.Add(ex, "Cloud_Workspace_Client.UserDataFile.Load() - deserializing existing data file");
                    return new UserData();
                }
            }
            else
            {
                // With no file present, a default file is written so the next start finds one. A
                // failed write is only logged, and defaults are still returned.
                try { ApplicationDataFile.Save(new UserData()); } catch(Exception ex) { Log.Add(ex, "Cloud_Workspace_Client.UserDataFile.Load() - saving new data file"); }
                return new UserData();
            }
        }
        /// <summary>
        /// Saves the user data to the user data file path.
        /// </summary>
        /// <param name="Data">The user data to save.</param>
        public static void Save(UserData Data)
        {
            try
            {
                // This is checked on every save, so turning the preference off clears all stored
                // passwords at the next save.
                if (!Data.Preferences.AllowStoredCredentials)
                {
                    // Passwords are blanked on the passed-in object itself, so the caller's
                    // in-memory logins lose their passwords as well, not only the file. An
                    // encrypted empty string is used rather than null, so Password stays non-null
                    // and still decrypts to an empty string.
                    Data.SavedLogins.ForEach(login => login.Password = EncryptedString.Parse(""));
                }
                // The whole user data object is written as JSON in one call, replacing any earlier
                // file content at the user data path.
                File.WriteAllText(SharedLibrary.UserDataFilePath, JsonConvert.SerializeObject(Data));
            }
            catch (Exception ex) { Log.Add(ex, "Cloud_Workspace_Client.UserDataFile.Save()"); }
        }
    }
    /// <summary>
    /// Data used in the application data file
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// Datetime when the data file was created.
        /// </summary>
        public DateTime Created { get; set; }
        /// <summary>
        /// Hostnames previously added by the user.
        /// </summary>
        public List<string> DiscoveredHosts { get; set; }
        /// <summary>
        /// Logins previously saved by the user, if enabled.
        /// </summary>
        public List<SavedLogin> SavedLogins { get; set; }
        /// <summary>
        /// The last login the user logged in as, regardless of saving credentials.  Used to pre-populate the username field on the login form.
        /// </summary>
        public SavedLogin LastLogin { get; set; }
        /// <summary>
        /// Application settings that are saved for the user.
        /// </summary>
        public Settings Preferences { get; set; }
        /// <summary>
        /// Used in the application data file
        /// </summary>
        public UserData()
        {
            // The creation time is stamped here. Copy and SafeCopy overwrite it with the source
            // object's time.
            Created = DateTime.Now;
            DiscoveredHosts = new List<string>();
            SavedLogins = new List<SavedLogin>();
            // LastLogin stays null until a login is recorded, so readers must allow for null.
            LastLogin = null;
            Preferences = new Settings();
        }
        /// <summary>
        /// Copies this set of user data into a new object that shares the original's lists and settings.
        /// </summary>
        /// <returns>A UserData object</returns>
        public UserData Copy()
        {
            // The lists, LastLogin and Preferences are shared by reference, so edits made through
            // the copy also change this object.
            var Copy = new UserData();
            Copy.Created = Created;
            Copy.DiscoveredHosts = DiscoveredHosts;
            Copy.SavedLogins = SavedLogins;
            Copy.LastLogin = LastLogin;
            Copy.Preferences = Preferences;
            return Copy;
        }
        /// <summary>
        /// Copies this set of user data into a new object with its own lists, logins and settings.
        /// </summary>
        /// <returns>A UserData object</returns>
        public UserData SafeCopy()
        {
            // Unlike Copy, nothing is shared, so changes to the lists or settings through either
            // object leave the other as it was.
            UserData Copy = new UserData();
            Copy.Created = this.Created;
            Copy.DiscoveredHosts = new List<string>(this.DiscoveredHosts);
            Copy.SavedLogins = JsonConvert.DeserializeObject<List<SavedLogin>>(JsonConvert.SerializeObject(this.SavedLogins));
            Copy.LastLogin = JsonConvert.DeserializeObject<SavedLogin>(JsonConvert.SerializeObject(this.LastLogin));
            Copy.Preferences = JsonConvert.DeserializeObject<Settings>(JsonConvert.SerializeObject(this.Preferences));
            return Copy;
        }
    }
    /// <summary>
    /// Client settings
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Allow the storing of username and encrypted password for future use.
        /// </summary>
        public bool AllowStoredCredentials { get; set; }
        /// <summary>
        /// Streams the RemoteApp connection onto the desktop in an RDP connection.
        /// </summary>
        public bool ShowTheBlueConnectionBar { get; set; }
        /// <summary>
        /// Use all connected monitor resolutions when connecting using the Desktop experience.
        /// </summary>
        public bool UseAllMonitors { get; set; }
        /// <summary>
        /// Use thinprint technology to streamline the connection between redirected printers and the remote operating system.
        /// </summary>
        public bool UseThinPrint { get; set; }
        /// <summary>
        /// Save new logins to the saved logins list.
        /// </summary>
        public bool SaveThisLoginToggled { get; set; }
        /// <summary>
        /// Launch an RDP session asking the Windows session to launch the associated RemoteApp file.
        /// </summary>
        public bool RemoteAppIconsOnDesktop { get; set; }
        /// <summary>
        /// Allow telemetry to be sent.
        /// </summary>
        public bool TelemetryEnabled { get; set; }
        /// <summary>
        /// Client settings
        /// </summary>
        public Settings()
        {
            // The default comes from the brand registry value. A loaded data file overrides it
            // with the stored choice.
            if (Library.RegistryData.Brand_AllowStoredCredentials) AllowStoredCredentials = true; else AllowStoredCredentials = false;
            ShowTheBlueConnectionBar = true;
            UseAllMonitors = true;
            UseThinPrint = true;
            SaveThisLoginToggled = true;
            RemoteAppIconsOnDesktop = false;
            TelemetryEnabled = true;
        }
    }
    /// <summary>
    /// Reflects all active service connections currently flowing with this client.
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// The default JSON serialization writes these as numbers, so renumbering them changes how
        /// existing cache files are read.
        /// </summary>
        public enum Service
        {
            CloudWorkspace = 0,
            AppService = 1,
            WVD = 2
        }
        /// <summary>
        /// True if this cloud workspace, app services, and myapps file details have been successfully retrieved.  This is independent from and does not indicate completion of launching all remote sessions.
        /// </summary>
        public bool ServicesEstablished { get; set; }
        public List<Service> Services { get; set; }        
        /// <summary>
        /// Details from the CWAPI for the cloud workspace the user is signing into.
        /// </summary>
        public UserConnectionDetails Details { get; set; }
        /// <summary>
        /// Cloud workspace credentials for VDS tasks.  These credentials are reset from the VDI on logoff.
        /// </summary>
        public List<VDSCred> Credentials { get; set; }
        /// <summary>
        /// Cloud workspace RemoteApp services for locally connecting each RemoteApp.
        /// </summary>
        public List<RemoteAppService> AppServices { get; set; }
        public CloudWorkspaceConnection CloudWorkspace { get; set; }
        /// <summary>
        /// If the user is still signed in.
        /// </summary>
        public bool SignedIn { get; set; }
        /// <summary>
        /// A list of processes that were launched by this application during this session.
        /// </summary>
        public List<Process> ActiveProcesses { get; set; }
        /// <summary>
        /// Reflects all active service connections currently flowing with this client.
        /// </summary>
        public Connection()
        {
            // Details and CloudWorkspace stay null until assigned, and a cache file loaded without
            // them leaves them null.
            Services = new List<Service>();
            AppServices = new List<RemoteAppService>();
            ActiveProcesses = new List<Process>();
            Credentials = new List<VDSCred>();
        }
        /// <summary>
        /// Loads the cached connection for the given user.
        /// </summary>
        public static Connection LoadConnectionCache(string username)
        {
            // The file name is the lowercased username plus ".cache", so usernames differing only
            // in case share one file. There is no try here: a missing or malformed file throws to
            // the caller.
            return JsonConvert.DeserializeObject<Connection>(File.ReadAllText(SharedLibrary.UserConnectionDataPath + "\\" + username.ToLower() + ".cache"));
        }

        /// <summary>
        /// save cache only if there is data, cant call this with a null
        /// </summary>
        public static void SaveConnectionCache(Connection connection)
        {
            try
            {
                // This has no effect when the folder already exists, and it makes sure the first
                // save for a user can create its file.
                System.IO.Directory.CreateDirectory(SharedLibrary.UserConnectionDataPath);
                // Details and Details.Username must be set. Otherwise the exception is swallowed
                // and no cache is written.
                File.WriteAllText(SharedLibrary.UserConnectionDataPath + "\\" + connection.Details.Username.ToLower() + ".cache", JsonConvert.SerializeObject(connection));
            }
            catch { }
        }
    }
    /// <summary>
    /// A cloud workspace custom connection.
    /// </summary>
    public class CloudWorkspaceConnection
    {
        /// <summary>
        /// Display name of the connection.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// RDP file to be streamed to a new RDP object.
        /// </summary>
        public RDPFile RDPFile { get; set; }
    }
    /// <summary>
    /// A saved login in the user data file.
    /// </summary>
    public class SavedLogin
    {
        /// <summary>
        /// The user's login credentials.
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Samaccount name for the user, which must match Cloud Workspace console information in order to completely distinguish the user.
        /// </summary>
        public string SamAccountName { get; set; }
        /// <summary>
        /// The user's account password, which must not be written in clear text - use EncryptedString.Parse() to secure the password before saving this login.
        /// </summary>
        public EncryptedString Password { get; set; }
        /// <summary>
        /// Used in loading login data file for storing user's login credentials data.
        /// </summary>
        public SavedLogin() { }
        /// <summary>
        /// Saves a new user login to the login saving system.
        /// </summary>
        /// <param name="username">The user's actual logink credentials.</param>
        /// <param name="samAccountName">Samaccount name for the user, which must match Cloud Workspace console information in order to completely distinguish the user.</param>
        /// <param name="password">The user's account password.  This will be encrypted before saving to the login file.</param>
        public SavedLogin(string username, string samAccountName, SecureString password)
        {
            Username = username;
            SamAccountName = samAccountName;
            // The password is encrypted at construction, and the SecureString itself is not kept.
            Password = EncryptedString.Parse(password);
        }
        /// <summary>
        /// Saves a new user login to the login saving system.
        /// </summary>
        /// <param name="username">The user's actual logink credentials.</param>
        /// <param name="samAccountName">Samaccount name for the user, which must match Cloud Workspace console information in order to completely distinguish the user.</param>
        /// <param name="encryptedString">The user's account password, which should have already been encrypted with EncryptedString.Parse().</param>
        public SavedLogin(string username, string samAccountName, EncryptedString encryptedString)
        {
            Username = username;
            SamAccountName = samAccountName;
            // This stores the value as given, with no encryption, so the caller must pass an
            // already encrypted value.
            Password = encryptedString;
        }
    }
    /// <summary>
    /// A string that can be encrypted and decrypted with SharedCrypt, and reverts back to '' instead of null when decrypted.
    /// </summary>
    public class EncryptedString
    {
        /// <summary>
        /// The encrypted content.  Cannot be read in clear text.
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// A string that can be encrypted and decrypted with SharedCrypt, and reverts back to '' instead of null when decrypted.  Used in loading login data file for storing user's login credentials data.
        /// </summary>
        public EncryptedString() { }
        /// <summary>
        /// A string that can be encrypted and decrypted with SharedCrypt, and reverts back to '' instead of null when decrypted.
        /// </summary>
        /// <param name="clearText">A string to ecnrypt</param>
        public EncryptedString(string clearText)
        {
            // The clear text is encrypted at once, so Content only ever holds ciphertext.
            // Parse("") relies on this to store an encrypted empty value.
            Content = Crypt.EncryptString(Crypt.ToSecureString(clearText));
        }
        /// <summary>
        /// A string that can be encrypted and decrypted with SharedCrypt, and reverts back to '' instead of null when decrypted.
        /// </summary>
        /// <param name="secureString">A string to ecnrypt</param>
        public EncryptedString(SecureString secureString)
        {
            Content = Crypt.EncryptString(secureString);
        }
        public override string ToString()
        {
            // This puts the decrypted value into an ordinary managed string, unlike
            // ToSecureString.
            return Crypt.ToInsecureString(Crypt.DecryptString(Content));
        }
        public SecureString ToSecureString()
        {
            // This decrypts on every call, and nothing decrypted is cached on the object.
            return Crypt.DecryptString(Content);
        }
        /// <summary>
        /// Turns a clear text string into an encrypted string.
        /// </summary>
        /// <param name="clearText">Clear text string to encrypt.</param>
        /// <returns></returns>
        public static EncryptedString Parse(string clearText)
        {
            return new EncryptedString(clearText);
        }
        /// <summary>
        /// Turns a secure string into an encrypted string.
        /// </summary>
        /// <param name="secureString">Secure string to encrypt.</param>
        /// <returns></returns>
        public static EncryptedString Parse(SecureString secureString)
        {
            return new EncryptedString(secureString);
        }
    }
}
