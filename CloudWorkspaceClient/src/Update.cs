/*
 * Replaces the installed client executable with a newer build, and checks a remote version service
 * for one. Run first stops the process whose id it is given. What it does next depends on which
 * copy is running: a newer copy installs itself over the installed path; the installed copy
 * launches or clears a staged update file; otherwise the client fetches version info, downloads a
 * newer build through UpdateSplash and launches it. Each hand-off starts the next executable with
 * a kill:<this pid> argument and then exits this process. The file properties are recomputed on
 * every read, so each one reflects the disk as the steps change it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using Microsoft.Win32;

namespace Cloud_Workspace_Client
{
    public static class Update
    {
        // ReSharper disable once InconsistentNaming

        static string BaseVersionUri => "https://api.updates.example/v5/version";
        /// <summary>
        /// Requested only after the base URI request throws; both URIs get the SKU appended as a
        /// final path segment.
        /// </summary>
        static string FailoverVersionUri => "https://failover.updates.example/v5/version";


        /// <summary>
        /// Every property below builds a fresh FileInfo or File.Exists check on each read, so
        /// nothing is cached. For example, InstalledFileExists turns false straight after the
        /// File.Move in Run.
        /// </summary>
        static FileInfo InstalledFileInfo => new FileInfo(Library.RegistryData.ClientPath);
        static bool InstalledFileExists => File.Exists(InstalledFileInfo.FullName);
        /// <summary>
        /// A missing file yields "0". Version.Parse rejects a single component, so a comparison
        /// against this placeholder logs a parse failure and returns false.
        /// </summary>
        static string InstalledFileVersion => (InstalledFileExists) ? FileVersionInfo.GetVersionInfo(InstalledFileInfo.FullName).ProductVersion.ToString() : "0";

        static string UpdateFileName => "client.update.exe";
        /// <summary>
        /// The staged update and the previous build sit in the same directory as the installed
        /// executable.
        /// </summary>
        static FileInfo UpdateFileInfo => new FileInfo($@"{InstalledFileInfo.DirectoryName}\{UpdateFileName}");
        static bool UpdateFileExists => File.Exists(UpdateFileInfo.FullName);
        static string UpdateFileVersion => (UpdateFileExists) ? FileVersionInfo.GetVersionInfo(UpdateFileInfo.FullName).ProductVersion.ToString() : "0";

        static string OldFileName => "client.old.exe";
        static FileInfo OldFileInfo => new FileInfo($@"{InstalledFileInfo.DirectoryName}\{OldFileName}");
        static bool OldFileExists => File.Exists(OldFileInfo.FullName);

        static FileInfo ThisFileInfo => new FileInfo(Assembly.GetExecutingAssembly().Location);
        static string ThisFileVersion => FileVersionInfo.GetVersionInfo(ThisFileInfo.FullName).ProductVersion.ToString();

        /// <summary>
        /// True when the running process is the installed executable, decided by an ordinal,
        /// case-sensitive comparison of the full paths.
        /// </summary>
        static bool IAmInstalled => (ThisFileInfo.FullName == InstalledFileInfo.FullName);
        /// <summary>
        /// Because the version comparison fails on the "0" placeholder, the !InstalledFileExists
        /// term is what makes a missing install count as needing this copy.
        /// </summary>
        static bool IAmUpdate => ThisNewerThanThat(ThisFileVersion, InstalledFileVersion) || !InstalledFileExists;

        static int MyPID => Process.GetCurrentProcess().Id;

        // ReSharper disable once InconsistentNaming
        public class VersionInfo
        {
            /// <summary>
            /// Filled by Json.NET from the version service response, matching JSON names to these
            /// property names.
            /// </summary>
            public string SKU { get; set; }
            public string Version { get; set; }

            public bool Urgent { get; set; }

            public string SetupUrl { get; set; }
            public string UpdateUrl { get; set; }
            public string FailoverSetupUrl { get; set; }
            public string FailoverUpdateUrl { get; set; }

            public string Notes { get; set; }
        }

        /// <summary>
        /// A pid above zero names a process to stop before anything else; zero or less skips that
        /// step. When Run does not end the process through Environment.Exit, it returns false.
        /// </summary>
        public static bool Run(int pid)
        {
            if (pid > 0)
            {
                try
                {
                    // GetProcessById throws when no such process exists, and Kill throws when the
                    // process has already exited. Both are swallowed so a vanished predecessor
                    // does not stop the update. WaitForExit gives the process up to one second to
                    // end before files are moved.
                    Process P = Process.GetProcessById(pid);
                    P.Kill();
                    P.WaitForExit(1000);
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            try
            {
                // The branch order matters. The self-install check comes first, so a newer copy
                // never reaches the download logic, and the cleanup branch runs only when no newer
                // staged file exists.
                if (IAmUpdate)  // complete update operation
                {
                    Log.Add($@"  Copying files...");
                    if (InstalledFileExists)
                    {
                        // The old copy is deleted first because File.Move fails when the
                        // destination exists. Moving rather than deleting keeps the previous build
                        // for the rollback at the end of Run.
                        if (OldFileExists) File.Delete(OldFileInfo.FullName);
                        File.Move(InstalledFileInfo.FullName, OldFileInfo.FullName);
                    }
                    // Copying leaves this file in place as the update file. When the installed
                    // copy restarts, it has the same version, so it falls into the cleanup branch,
                    // which deletes both the update file and the old file.
                    File.Copy(ThisFileInfo.FullName, InstalledFileInfo.FullName, true);
                    Log.Add($@"  Update complete!");

                    // The installed copy is relaunched only when a predecessor pid was passed in.
                    if (pid > 0)
                    {
                        // cmd's start command treats its first quoted argument as the window
                        // title, hence the empty "" before the path. The new process receives
                        // "kill:<this pid>".
                        Process.Start(new ProcessStartInfo
                        {
                            UseShellExecute = false,
                            FileName = "cmd.exe",
                            Arguments = $@"/C start """" ""{InstalledFileInfo.FullName}"" kill:{MyPID}",
                            CreateNoWindow = true
                        });
                    }

                    Environment.Exit(0);
                }
                else if (IAmInstalled && UpdateFileExists && ThisNewerThanThat(UpdateFileVersion, InstalledFileVersion)) // execute the update
                {
                    Log.Add($@"  Launching update...");
                    Process.Start(new ProcessStartInfo
                    {
                        UseShellExecute = false,
                        FileName = "cmd.exe",
                        Arguments = $@"/C start """" ""{UpdateFileInfo.FullName}"" kill:{MyPID}",
                        CreateNoWindow = true
                    });
                    Environment.Exit(0);
                }
                else if (IAmInstalled && (UpdateFileExists || OldFileExists))
                {
                    // This branch handles leftovers that are not newer than the install: files
                    // left by a finished update, or a stale download.
                    if (UpdateFileExists) File.Delete(UpdateFileInfo.FullName);
                    if (OldFileExists) File.Delete(OldFileInfo.FullName);
                }
                else if (true)  // check if update is necessary
                {


                    // The SKU is "cwc", then the suffix for the first true flag among Test, Dev
                    // and Beta, then "-win". Dev gives "cwc-dev-win"; no flag gives "cwc-win".
                    string SKU = "cwc";
                    if (Library.RegistryData.Test) SKU += "-debug";
                    else if (Library.RegistryData.Dev) SKU += "-dev";
                    else if (Library.RegistryData.Beta) SKU += "-preview";
                    SKU += "-win";

                    Log.Add($@"Determining update eligibility");

                    VersionInfo info;

                    try
                    {
                        // If the failover request also throws, the exception reaches the outer
                        // catch, which logs "Update failed!", and the rollback check still runs.
                        using (WebClient client = new WebClient())
                            info = Newtonsoft.Json.JsonConvert.DeserializeObject<VersionInfo>(client.DownloadString($@"{BaseVersionUri}/{SKU}"));
                    }
                    catch (Exception ex)
                    {
                        Log.Add(ex, $@"  Failed to retrieve update info from {BaseVersionUri}/{SKU}");
                        Log.Add($@"  Attempting retrieval from {FailoverVersionUri}/{SKU}");
                        using (WebClient client = new WebClient())
                        {
                            client.Headers.Add(HttpRequestHeader.Pragma, "no-cache");
                            info = Newtonsoft.Json.JsonConvert.DeserializeObject<VersionInfo>(client.DownloadString($@"{FailoverVersionUri}/{SKU}"));
                        }
                    }

                    // A release SKU such as "cwc-win" splits into 2 parts and is checked at most
                    // once per day. "cwc-dev-win" splits into 3 and is checked on every run. An
                    // Urgent flag from the server forces the check on any channel.
                    if ((Library.RegistryData.LastUpdateCheck < DateTime.Today || SKU.Split('-').Length > 2) || info.Urgent)
                    {
                        Log.Add($@"  Checking for updates...");
                        Log.Add($@"  Update check was forced: {info.Urgent}");
                        Log.Add($@"  Installed Client: {InstalledFileVersion}");
                        Log.Add($@"  Available Client: {info.Version}");

                        // The timestamp is written before any download, so on the release channel
                        // a failed download is not retried until the next day.
                        SharedLibrary.SetHKLMRegistryEntry(SharedLibrary.BaseKey, nameof(Library.RegistryData.LastUpdateCheck), DateTime.Now.ToString(), RegistryValueKind.Unknown, false);

                        if (ThisNewerThanThat(info.Version, InstalledFileVersion))
                        {
                            Log.Add($@"  Downloading update...");

                            // ShowDialog blocks until the splash closes; Successful and Error are
                            // read afterwards.
                            using (UpdateSplash splash = new UpdateSplash(info.UpdateUrl, UpdateFileInfo.FullName))
                            {
                                splash.ShowDialog();
                                if (!splash.Successful)
                                {
                                    // Only this exact message gets an extra hint in the log; every
                                    // failure is still logged on the next line.
                                    if ("Unable to connect to the remote server" == splash.Error.Message)
                                    {
                                        Log.Add("Allow access to " + info.UpdateUrl + " to get updates!");
                                    }
                                    Log.Add(ex: splash.Error, str: $@"  Failed to download from {info.UpdateUrl}");
                                    Log.Add($@"  Attempting download from failover address: {info.FailoverUpdateUrl}");

                                    // The same splash instance is reused with the failover URL and
                                    // shown a second time.
                                    splash.Url = info.FailoverUpdateUrl;
                                    splash.ShowDialog();
                                    if (!splash.Successful)
                                    {
                                        Log.Add(ex: splash.Error, str: $@"  Failed to download from {info.FailoverUpdateUrl}");
                                    }
                                }
                            }

                            // The launch depends only on the file being on disk, not on either
                            // download's Successful flag.
                            if (UpdateFileExists)
                            {
                                Log.Add($@"  Launching update...");
                                Process.Start(new ProcessStartInfo
                                {
                                    UseShellExecute = false,
                                    FileName = "cmd.exe",
                                    Arguments = $@"/C start """" ""{UpdateFileInfo.FullName}"" kill:{MyPID}",
                                    CreateNoWindow = true
                                });
                                Environment.Exit(0);
                            }
                            else
                            {
                                Log.Add($@"  Update file not found!");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch receives every failure in the branches above, including the failover
                // fetch throwing.
                Log.Add(ex, $@"  Update failed!");
            }

            // This covers the case where the self-install branch moved the installed file aside
            // but the copy over it then failed: the previous build is copied back into place.
            if (OldFileExists && !InstalledFileExists)  // the original installer was replaced - need to bring it back
                try
                {
                    File.Copy(OldFileInfo.FullName, InstalledFileInfo.FullName, true);
                }
                catch (Exception ex)
                {
                    Log.Add(ex, "Update rollback failed.");
                }

            return false;
        }
        /// <summary>
        /// Null, "0" or malformed version text is logged and counts as not newer, so an unreadable
        /// version never triggers an update.
        /// </summary>
        static bool ThisNewerThanThat(string thisVersion, string thatVersion)
        {
            try
            {
                return ThisNewerThanThat(Version.Parse(thisVersion), Version.Parse(thatVersion));
            }
            catch (Exception ex)
            {
                Log.Add(ex, "Failed to parse file version number.");
                return false;
            }
        }
        /// <summary>
        /// True only when the second version sorts strictly lower. For example, 5.2.0 against 5.1.9
        /// gives a negative CompareTo result and returns true; equal versions return false.
        /// </summary>
        static bool ThisNewerThanThat(Version thisVersion, Version thatVersion) => thatVersion.CompareTo(thisVersion) < 0;
    }
}
