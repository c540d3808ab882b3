using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Cloud_Workspace_Client.Tests
{
    /// <summary>
    /// Against the broker stand-in's RD Web Access feed at apps.acme.example.
    /// </summary>
    public class RemoteAppTests
    {
        static CWAPI.RemoteAppService GetApps()
        {
            var api = new CWAPI(false);
            var user = api.Get_UserConnectionDetails("apps@acme", "Secret1!").GetAwaiter().GetResult();
            return api.Get_RemoteApps("https://apps.acme.example", user, new UserData(), user.RDPCertificate, user.RDPCertificatePassword).GetAwaiter().GetResult();
        }

        [Fact]
        public void FeedLeavesEachAppsFilesAndOneCredentialPerHost()
        {
            var service = GetApps();

            Assert.False(service.Failed, service.Error);
            Assert.Equal("ACME Apps", service.AppServiceName);
            Assert.Equal(new[] { "Calculator", "WordPad" }, service.RemoteApps.Select(a => a.Title));
            foreach (var app in service.RemoteApps)
            {
                Assert.True(File.Exists(Path.Combine(service.AppServiceDirectory, app.Title + ".ico")));
                var rdp = File.ReadAllLines(Path.Combine(service.AppServiceDirectory, app.Title + ".rdp"));
                Assert.Contains("remoteapplicationname:s:" + app.Title, rdp);
                Assert.Contains("redirectprinters:i:0", rdp);
                Assert.Contains("prompt for credentials on client:i:0", rdp);
                Assert.Contains("promptcredentialonce:i:0", rdp);
                Assert.Single(rdp, l => l.StartsWith("signature:s:"));
            }

            var targets = service.Credentials.SelectMany(c => c.Credentials).Select(c => c.Target).ToList();
            Assert.Equal(new[] { "TERMSRV/gateway.acme.example", "TERMSRV/rdcb.acme.example", "TERMSRV/rds.acme.example" }, targets.OrderBy(t => t));
        }

        [Fact]
        public void FilesOfAppsNoLongerListedArePurged()
        {
            var folder = GetApps().AppServiceDirectory;
            File.WriteAllText(Path.Combine(folder, "Retired App.rdp"), "full address:s:old");

            GetApps();

            Assert.False(File.Exists(Path.Combine(folder, "Retired App.rdp")));
            Assert.True(File.Exists(Path.Combine(folder, "Calculator.rdp")));
        }

        [Fact]
        public void TitleThatLeavesTheFolderIsRefused()
        {
            var pathInFolder = typeof(CWAPI).GetMethod("_PathInFolder", BindingFlags.NonPublic | BindingFlags.Static);
            var folder = Cloud_Workspace_Setup.SharedLibrary.RemoteAppPath;

            Assert.EndsWith("Calculator.rdp", (string)pathInFolder.Invoke(null, new object[] { folder, "Calculator.rdp" }));
            var refused = Assert.Throws<TargetInvocationException>(() => pathInFolder.Invoke(null, new object[] { folder, "..\\..\\evil.rdp" }));
            Assert.IsType<IOException>(refused.InnerException);
        }
    }
}
