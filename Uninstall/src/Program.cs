/*
 * Uninstalls the client. It reads the client name and two install folders from the 64-bit view of
 * HKLM, kills running processes with that name, then deletes the client, updater and per-user
 * local app data folders. Next it removes the desktop, start menu and taskbar shortcuts and two
 * registry key trees, and finally hands removal of the updater folder to a detached cmd.exe before
 * exiting. Each step has its own empty catch, so a missing value, locked file or access error only
 * skips that step and later steps still run. Where a folder cannot be deleted whole, it deletes
 * what it can one level down.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

// uninstall.exe stays behind because the treat-wrappers are in-use, and can't be deleted until this calling process is exited
namespace Uninstall
{
    class Program
    {
        static void Main(string[] args)
        {          
            // These stay empty when the registry read below fails; an empty path makes the
            // Directory calls that use it throw ArgumentException, which is caught, so that
            // folder's steps do nothing.
            string autoUpdatePath = "";
            string clientPath = "";
            string appPath = "";
            string ClientName = "";

            string comStartPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonStartMenu);
            string startPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.StartMenu);
            string comDesktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDesktopDirectory);
            string deskPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);


            try
            {
                // Registry64 reads the 64-bit key even from a 32-bit process, which WOW64 would
                // otherwise redirect. If the key or value is missing, OpenSubKey or GetValue
                // returns null and ToString throws, leaving ClientName as "".
                RegistryKey x64hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                ClientName = x64hklm.OpenSubKey("Software\\TelbeDor\\Cloud Workspace Client").GetValue("ClientName").ToString();
            }
            catch { }


            try
            {
                RegistryKey x64hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                autoUpdatePath = x64hklm.OpenSubKey("Software\\TelbeDor\\Cloud Workspace Client").GetValue("UpdaterParentPath").ToString();
            }
            catch { }


            try
            {
                RegistryKey x64hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                clientPath = x64hklm.OpenSubKey("Software\\TelbeDor\\Cloud Workspace Client").GetValue("ClientParentPath").ToString();
            }
            catch { }

            try
            {
                appPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\Cloud Workspace";
            }
            catch { }



            // Without a ClientName these stay empty too, so the whole start menus are never deleted.
            string comStartPathClient = ClientName == "" ? "" : comStartPath + "\\" + ClientName;
            string startPathClient = ClientName == "" ? "" : startPath + "\\" + ClientName;

            string comDeskLnkClient = comDesktopPath + "\\" + ClientName + ".lnk";
            string deskLnkClient = deskPath + "\\" + ClientName + ".lnk";
            string taskbarLnkClient = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\Microsoft\\Internet Explorer\\Quick Launch\\User Pinned\\TaskBar" + "\\" + ClientName + ".lnk";

            // Kill Process
            Process[] chkProcesses = Process.GetProcessesByName(ClientName);
            foreach (Process proc in chkProcesses)
            {
                try
                {
                    proc.Kill();
                    // Waiting for exit means the handles are gone before Directory.Delete below
                    // runs; without it the deletes could race the dying process.
                    proc.WaitForExit();
                    Console.WriteLine(string.Format("Killed process {0} ({1})", proc.ProcessName, proc.Id));
                }
                catch { }
            }

            // uninstall the root dir
            try
            {
                // A recursive delete that fails as a whole if any file inside is locked, which
                // sends control to the fallback below.
                Directory.Delete(clientPath, true);
                Console.WriteLine("Removed " + clientPath);
            }
            catch {
                // can't delete the treat wrapper but let's delete everything else
                try
                {
                    // The fallback goes only one level deep. For each subfolder it deletes that
                    // subfolder's top-level files one by one, then tries a recursive delete of it.
                    // Files lying directly in clientPath are only removed by the final retry.
                    string[] clientBin = Directory.GetDirectories(clientPath);

                    foreach (string folder in clientBin)
                    {
                        string thisFolder = new DirectoryInfo(folder).FullName;

                        // removing the folder bin/ or other, we can't remove the wrapper because the uninstall application is starting it
                        // so remove the ones inside first
                        string[] files = Directory.GetFiles(thisFolder);
                        foreach (string file in files)
                        {
                            try
                            {
                                // Each file has its own try, so one locked file does not stop
                                // deletion of its siblings.
                                File.Delete(file);
                                Console.WriteLine("Removed " + file);
                            }
                            catch { }
                        }

                        try
                        {
                            Directory.Delete(thisFolder, true);
                            Console.WriteLine("Removed " + thisFolder);
                        }
                        catch { }
                    }

                    try
                    {
                        // CloudWorkspaceClient
                        Directory.Delete(clientPath, true);
                        Console.WriteLine("Removed " + clientPath);
                    }
                    catch { }
                } catch { }
            }

            try
            {
                // bin folders
                string[] autoUpdateBin = Directory.GetDirectories(autoUpdatePath);

                foreach (string folder in autoUpdateBin)
                {
                    string thisFolder = new DirectoryInfo(folder).FullName;
                    string[] files = Directory.GetFiles(thisFolder);
                    foreach (string file in files)
                    {
                        try
                        {
                            File.Delete(file);
                            Console.WriteLine("Removed " + file);
                        } catch {}
                    }
 
                    try
                    {
                        Directory.Delete(thisFolder, true);
                        Console.WriteLine("Removed " + thisFolder);
                    }
                    catch { }
                }
            } catch {}

            try
            {
                // bin folders
                string[] appBin = Directory.GetDirectories(appPath);

                foreach (string folder in appBin)
                {
                    string thisFolder = new DirectoryInfo(folder).FullName;

                    // removing the folder bin/ or other, we can't remove the wrapper because the uninstall application is starting it
                    // so remove the ones inside first
                    string[] files = Directory.GetFiles(thisFolder);
                    foreach (string file in files)
                    {
                        try
                        {
                            File.Delete(file);
                            Console.WriteLine("Removed " + file);
                        }
                        catch { }
                    }

                    try
                    {
                        Directory.Delete(thisFolder, true);
                        Console.WriteLine("Removed " + thisFolder);
                    }
                    catch { }

                }
            }
            catch { }






            // remove the trtwrappers (doesn't work because the uninstall application is launching them
            try
            {
                Directory.Delete(autoUpdatePath, true);
                Console.WriteLine("Removed " + autoUpdatePath);
            }
            catch { }

            try
            {
                Directory.Delete(appPath, true);
                Console.WriteLine("Removed " + appPath);
            }
            catch { }


            // Remove the ShortCut Links and directories
            try
            {
                File.Delete(comDeskLnkClient);
                Console.WriteLine("Removed " + comDeskLnkClient);
            }
            catch { }

            try
            {
                File.Delete(deskLnkClient);
                Console.WriteLine("Removed " + deskLnkClient);
            }
            catch { }

            try
            {
                // With an empty ClientName this path is "", so the delete throws and is caught
                // instead of deleting the whole start menu.
                Directory.Delete(comStartPathClient, true);
                Console.WriteLine("Removed " + comStartPathClient);
            }
            catch { }

            try
            {
                Directory.Delete(startPathClient, true);
                Console.WriteLine("Removed " + startPathClient);
            }
            catch { }

            try
            {
                File.Delete(taskbarLnkClient);
                Console.WriteLine("Removed " + taskbarLnkClient);
            }
            catch { }

            try
            {
                // This delete is not recursive, so it only succeeds if the folder is empty, and it
                // throws if the folder is already gone.
                Directory.Delete(comStartPathClient);
                Console.WriteLine("Removed " + comStartPath);
            }
            catch { }

            // Remove Registry
            try
            {
                RegistryKey x64hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                // Passing false means a missing key is not an error. The delete comes after every
                // registry read above, because those reads need the key.
                x64hklm.DeleteSubKeyTree("Software\\TelbeDor\\Cloud Workspace Client", false);
                Console.WriteLine("Removed primary registry entries");
            }
            catch { }

            try
            {
                RegistryKey x64hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                // This is the standard Windows Uninstall key, so removing it takes the client off
                // the installed-programs list.
                x64hklm.DeleteSubKeyTree("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Cloud Workspace Client", false);
                Console.WriteLine("Removed uninstall registry entries");
            }
            catch { }

            // Remove the root directory
            if (autoUpdatePath.IndexOfAny(new char[] { '"', '%' }) < 0)
            {
                // cmd starts a second cmd with start /b; the "" is the empty window title start
                // expects. That second cmd runs RMDIR on its own and is not waited on, so it can
                // remove files this process held once this process has exited.
                Process.Start(new ProcessStartInfo()
                {
                    Arguments = "/c start /b \"\" cmd /c RMDIR \"" + autoUpdatePath + "\" /s /q &exit /b",
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    FileName = "cmd.exe"
                });
            }


            // The exit code is 0 whatever steps failed, because every failure above was swallowed.
            Environment.Exit(0);
        }
    }
}
