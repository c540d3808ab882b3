using System;
using System.IO;

namespace Cloud_Workspace_Client.Tests
{
    /// <summary>
    /// Where the stand-ins that stubs/setup.sh started keep what they record.
    /// </summary>
    static class StandIns
    {
        public static readonly string Repo = FindRepo();
        public static readonly string RunFolder = Path.Combine(Repo, "stubs", "run");

        static string FindRepo()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "run")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }
}
