using System;
using System.IO;

namespace Cloud_Workspace_Client
{
    /// <summary>
    /// Appends time-stamped lines to the user activity log. A failed write is ignored, so logging
    /// never stops the client.
    /// </summary>
    public static class Log
    {
        public static void Add(string str)
        {
            try
            {
                File.AppendAllText(Library.UserActivityLog, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}  {str}\r\n");
            }
            catch { }
        }

        public static void Add(Exception ex, string str)
        {
            Add(str + "\r\n    " + ex);
        }
    }
}
