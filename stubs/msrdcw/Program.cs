// Placeholder for msrdcw.exe, the Remote Desktop client for WVD (a host program these machines
// lack), served zipped by the broker stand-in: records each start in msrdcw.log beside itself.
using System;
using System.IO;

namespace msrdcw
{
    static class Program
    {
        static void Main(string[] args)
        {
            var folder = Path.GetDirectoryName(Environment.GetCommandLineArgs()[0].Replace('\\', '/'));
            File.AppendAllText(Path.Combine(folder, "msrdcw.log"), $"{DateTime.Now:T} msrdcw.exe {string.Join(" ", args)}\n");
        }
    }
}
