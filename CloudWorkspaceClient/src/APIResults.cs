/*
 * Carries the outcome of one call: a typed Content payload, a Successfull flag and a numeric Code,
 * plus Exception, ErrorMessage and ErrorDetails for describing failures.
 */
using System;
using System.IO.Compression;
using System.Security.Authentication;
using System.Windows.Forms;
using static Cloud_Workspace_Client.Library;
using Newtonsoft.Json;

namespace Cloud_Workspace_Client
{
    public class APIResults<TResult>
    {
        public TResult Content { get; set; }
        public bool Successfull { get; set; }
        public int Code { get; set; }


        public Exception Exception { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrorDetails { get; set; }
    }
}
