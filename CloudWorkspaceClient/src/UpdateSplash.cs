using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace Cloud_Workspace_Client
{
    /// <summary>
    /// Shows while an update downloads from Url to the given path, and closes when it is done.
    /// </summary>
    public class UpdateSplash : Form
    {
        public string Url { get; set; }
        public bool Successful { get; private set; }
        public Exception Error { get; private set; }

        private readonly string _Path;

        public UpdateSplash(string url, string path)
        {
            Url = url;
            _Path = path;

            Text = "Updating";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(300, 60);
            Controls.Add(new Label { Text = "Downloading update...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }

        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);
            try
            {
                using (var client = new WebClient())
                    await client.DownloadFileTaskAsync(Url, _Path);
                Successful = true;
                Error = null;
            }
            catch (Exception ex)
            {
                Successful = false;
                Error = ex;
            }
            Close();
        }
    }
}
