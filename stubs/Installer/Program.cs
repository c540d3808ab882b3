// Stand-in for the setup program: writes the registry values the client reads (from
// install.ini, which a tester can edit), copies the built client to ClientParentPath, puts a
// placeholder icon.ico beside it, creates the updater and local data folders, the uninstall
// entry, and placeholder shortcuts where the client and the uninstaller look for them (paths
// built as they build them: run it with MONO_IOMAP=all).
// Usage: Installer.exe <client build folder> [data file]
using System;
using System.IO;
using Microsoft.Win32;

namespace Installer
{
    static class Program
    {
        static void Main(string[] args)
        {
            var here = AppDomain.CurrentDomain.BaseDirectory;
            var dataFile = args.Length > 1 ? args[1] : Path.Combine(here, "install.ini");
            var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            RegistryKey key = null;

            foreach (var raw in File.ReadAllLines(dataFile))
            {
                var line = raw.Trim();
                if (line == "" || line.StartsWith(";"))
                    continue;
                if (line.StartsWith("["))
                {
                    var name = line.Trim('[', ']');
                    if (key == null)
                        hklm.DeleteSubKeyTree(name, false);
                    key = hklm.CreateSubKey(name);
                    continue;
                }
                var split = line.IndexOf('=');
                key.SetValue(line.Substring(0, split), line.Substring(split + 1));
            }

            var baseKey = hklm.OpenSubKey(@"Software\TelbeDor\Cloud Workspace Client");
            var clientFolder = (string)baseKey.GetValue("ClientParentPath");
            Directory.CreateDirectory(clientFolder);
            foreach (var file in Directory.GetFiles(args[0]))
                File.Copy(file, Path.Combine(clientFolder, Path.GetFileName(file)), true);
            File.Copy(Path.Combine(here, "icon.ico"), Path.Combine(clientFolder, "icon.ico"), true);
            Directory.CreateDirectory((string)baseKey.GetValue("UpdaterParentPath"));
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Cloud Workspace");
            hklm.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\Cloud Workspace Client").SetValue("DisplayName", "Cloud Workspace Client");

            var clientName = (string)baseKey.GetValue("ClientName");
            var shortcuts = new[]
            {
                clientFolder + @"\" + clientName + ".lnk",
                Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu) + @"\" + clientName + @"\" + clientName + ".lnk",
                Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory) + @"\" + clientName + ".lnk",
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Microsoft\Internet Explorer\Quick Launch\User Pinned\TaskBar\" + clientName + ".lnk"
            };
            foreach (var shortcut in shortcuts)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(shortcut.Replace('\\', Path.DirectorySeparatorChar)));
                File.WriteAllText(shortcut, "placeholder shortcut to " + baseKey.GetValue("ClientPath"));
            }

            Console.WriteLine("Installed to " + clientFolder);
        }
    }
}
