using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Cloud_Workspace_Setup;
using Microsoft.Win32;
using Newtonsoft.Json;
using Xunit;

namespace Cloud_Workspace_Client.Tests
{
    /// <summary>
    /// The update check at start (against the version server stand-in) and the uninstaller, on
    /// the install that stubs/setup.sh lays out.
    /// </summary>
    public class InstallTests
    {
        static int Run(string program, string arguments = "")
        {
            var start = new ProcessStartInfo("mono", $"\"{program}\" {arguments}") { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["PATH"] = Path.Combine(StandIns.Repo, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH");
            using (var process = Process.Start(start))
            {
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void UpdateCheckRecordsItsTimeAndGoesOnWhenNothingNewerIsOffered()
        {
            // A newer version would make Update.Run download it and end this process.
            var offered = JsonConvert.DeserializeObject<Update.VersionInfo>(new WebClient().DownloadString("https://api.updates.example/v5/version/cwc-win"));
            Assert.False(Version.Parse(offered.Version) > Version.Parse(Library.AssemblyVersion));
            var before = DateTime.Now.AddSeconds(-1);
            // A release build checks once a day: the last check was before today.
            Library.RegistryData.LastUpdateCheck = DateTime.Today.AddDays(-1);

            Assert.False(Update.Run(-1));

            var checkedAt = DateTime.Parse((string)SharedLibrary.BaseKey.GetValue("LastUpdateCheck"));
            Assert.InRange(checkedAt, before, DateTime.Now);
        }

        [Fact]
        public void SetupInstallWaitsOutAChattyInstallerAndReportsItsExitCode()
        {
            var chatty = "-c \"head -c 1000000 /dev/zero | tr '\\0' x; head -c 1000000 /dev/zero | tr '\\0' y >&2; exit {0}\"";

            var failed = Task.Run(() => SharedLibrary.Install("sh", string.Format(chatty, 3), false));
            Assert.True(failed.Wait(TimeSpan.FromSeconds(60)));
            Assert.False(failed.Result.Successful);
            Assert.True(SharedLibrary.Install("sh", string.Format(chatty, 0), false).Successful);
        }

        [Fact]
        public void UpdaterReadsTheRegistryWithoutBrandColoursOrSaveCredentials()
        {
            var saved = new[] { "PrimaryColor", "SecondaryColor", "SaveCredentials" }.ToDictionary(n => n, n => SharedLibrary.BrandKey.GetValue(n));
            try
            {
                foreach (var name in saved.Keys) SharedLibrary.BrandKey.DeleteValue(name, false);

                var registryData = Type.GetType("Updater.Library+RegistryData, Updater", true);
                RuntimeHelpers.RunClassConstructor(registryData.TypeHandle);

                Assert.True((bool)registryData.GetField("Brand_AllowStoredCredentials").GetValue(null));
                Assert.Empty((int[])registryData.GetField("Brand_PrimaryColor").GetValue(null));
                Assert.Equal(SharedLibrary.BaseKey.GetValue("ClientName"), registryData.GetField("ClientName").GetValue(null));
            }
            finally
            {
                foreach (var value in saved.Where(v => v.Value != null)) SharedLibrary.BrandKey.SetValue(value.Key, value.Value);
            }
        }

        [Fact]
        public void UninstallerRemovesTheInstall()
        {
            var repo = StandIns.Repo;
            var client = (string)SharedLibrary.BaseKey.GetValue("ClientParentPath");
            var updater = (string)SharedLibrary.BaseKey.GetValue("UpdaterParentPath");
            var taskbar = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Microsoft/Internet Explorer/Quick Launch/User Pinned/TaskBar/Cloud Workspace Client.lnk";
            Assert.True(Directory.Exists(client) && Directory.Exists(updater) && File.Exists(taskbar));
            try
            {
                Assert.Equal(0, Run(Path.Combine(repo, "Uninstall/bin/Debug/net48/Uninstall.exe")));

                Assert.False(Directory.Exists(client));
                Assert.False(Directory.Exists(updater));
                Assert.False(File.Exists(taskbar));
                Assert.False(Directory.Exists(SharedLibrary.LocalRepository.Replace('\\', '/')));
                Assert.Contains(File.ReadLines(Path.Combine(repo, "stubs/run/cmd.log")), l => l.Contains("cmd.exe [/c] [start] [/b]") && l.Contains("[RMDIR] [" + updater + "]"));
                var registry = "/etc/mono/registry/LocalMachine/software/";
                Assert.False(Directory.Exists(registry + "telbedor/cloud workspace client"));
                Assert.False(Directory.Exists(registry + "microsoft/windows/currentversion/uninstall/cloud workspace client"));
            }
            finally
            {
                Run(Path.Combine(repo, "stubs/Installer/bin/Debug/net48/Installer.exe"), "\"" + Path.Combine(repo, "CloudWorkspaceClient/bin/Debug/net48") + "\"");
            }
        }
    }
}
