using System;
using System.Text;

namespace Cloud_Workspace_Client
{
    public static class Base64
    {
        public static string Encode(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }
    }
}
