using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Cloud_Workspace_Setup;
using Xunit;

namespace Cloud_Workspace_Client.Tests
{
    /// <summary>
    /// The Help screens' jobs and the WVD client download, against the broker and SMTP stand-ins.
    /// </summary>
    public class DiagnosticsTests
    {
        static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

        [Fact]
        public void NetworkTestReportsTheUsersGatewayAndLatency()
        {
            using (var form = new Client())
            {
                // No message loop runs here, so the test's awaits continue on the thread pool.
                SynchronizationContext.SetSynchronizationContext(null);
                Call(form, "btnSimpleNetwork_Click", null, EventArgs.Empty);
                form.Controls.Find("txtNetUsername", true).Single().Text = "Jane@Acme";

                Assert.True(((Task<bool>)Call(form, "Diagnostic_SimpleNetworkTest")).GetAwaiter().GetResult());

                var diagnostic = (Client.Diagnostics)typeof(Client).GetField("ActiveDiagnostic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.True(diagnostic.Complete);
                Assert.Contains("API is reachable", diagnostic.SNTReport);
                Assert.Contains("Username: jane@acme\r\nGateway: gateway.acme.example\r\nTenant: rds.acme.example", diagnostic.SNTReport);
                Assert.Equal(40, diagnostic.SNTReport.Split('\n').Count(l => l.StartsWith("gateway.acme.example    ")));
                Assert.Contains("Average Latency: ", diagnostic.SNTReport);
                Assert.Contains("Gateway latency: ", form.Controls.Find("lblNetResults", true).Single().Text);
            }
        }

        [Theory]
        [InlineData("nobody@acme", "Username Not Found")]
        [InlineData("refused@acme", "127.0.0.2 is unreachable!")]
        [InlineData("ipv6@acme", "::1 is unreachable!")]
        public void NetworkTestThatFailsStaysReadyToRunAgain(string username, string reason)
        {
            using (var form = new Client())
            {
                SynchronizationContext.SetSynchronizationContext(null);
                Call(form, "btnSimpleNetwork_Click", null, EventArgs.Empty);
                form.Controls.Find("txtNetUsername", true).Single().Text = username;

                Assert.False(((Task<bool>)Call(form, "Diagnostic_SimpleNetworkTest")).GetAwaiter().GetResult());

                Assert.StartsWith(reason, form.Controls.Find("lblNetResults", true).Single().Text);
                Assert.False(((Client.Diagnostics)typeof(Client).GetField("ActiveDiagnostic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Complete);
            }
        }

        [Fact]
        public void EmailReachesTheServerWithItsAttachment()
        {
            var attachment = Path.Combine(Path.GetTempPath(), "network-report.txt");
            File.WriteAllText(attachment, "latency 12ms");
            var subject = "Report " + Guid.NewGuid();

            // Sent from a domain that reads the program's own config file, where the SMTP server is named.
            var domain = AppDomain.CreateDomain("client", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cloud Workspace Client.exe.config")
            });
            domain.SetData("mail", new[] { subject, attachment });
            domain.DoCallBack(SendMail);
            Assert.True((bool)domain.GetData("sent"));
            AppDomain.Unload(domain);

            var mail = Directory.GetFiles(Path.Combine(StandIns.RunFolder, "mail")).Select(File.ReadAllText).Single(m => m.Contains(subject));
            Assert.Contains("X-Envelope-To: <ops@example.test>", mail);
            Assert.Contains("network-report.txt", mail);
            Assert.Contains(Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("latency 12ms")), mail);
        }

        static void SendMail()
        {
            var mail = (string[])AppDomain.CurrentDomain.GetData("mail");
            AppDomain.CurrentDomain.SetData("sent", Email.Send("ops@example.test", mail[0], "See attached", mail[1]));
        }

        [Theory]
        [InlineData("ops@example.test", true)]
        [InlineData(" lead@example.test", true)]
        [InlineData("not an address", false)]
        [InlineData("Ops <ops@example.test>", false)]
        [InlineData("", false)]
        public void ValidateAddressAcceptsOnlyPlainAddresses(string address, bool valid)
        {
            Assert.Equal(valid, Email.ValidateAddress(address));
        }

        [Fact]
        public void RdClientIsDownloadedAndUnzipped()
        {
            Assert.True(Client.DownloadClient().GetAwaiter().GetResult());
            Assert.True(File.Exists(Client.WvdEnvironment.UserInstallExe));
        }

        [Fact]
        public void UnzipOverwritesOnlyWhenAskedAndKeepsEntriesInsideTheFolder()
        {
            var root = Path.Combine(Path.GetTempPath(), "unzip-" + Guid.NewGuid().ToString("N"));
            var zip = root + ".zip";
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                using (var w = new StreamWriter(archive.CreateEntry("app.txt").Open())) w.Write("new");
                using (var w = new StreamWriter(archive.CreateEntry("../escaped.txt").Open())) w.Write("evil");
                archive.CreateEntry("docs/");
                using (var w = new StreamWriter(archive.CreateEntry("lib/x64/app.dll").Open())) w.Write("lib");
            }
            var folder = Path.Combine(root, "dest");
            Directory.CreateDirectory(folder);

            Assert.True(SharedLibrary.Unzip(zip, folder).Successful);
            Assert.Equal("new", File.ReadAllText(Path.Combine(folder, "app.txt")));
            Assert.False(File.Exists(Path.Combine(root, "escaped.txt")));
            Assert.True(Directory.Exists(Path.Combine(folder, "docs")));
            Assert.Equal("lib", File.ReadAllText(Path.Combine(folder, "lib", "x64", "app.dll")));

            File.WriteAllText(Path.Combine(folder, "app.txt"), "old");
            Assert.False(SharedLibrary.Unzip(zip, folder).Successful);
            Assert.Equal("old", File.ReadAllText(Path.Combine(folder, "app.txt")));

            Assert.True(SharedLibrary.Unzip(zip, folder, true).Successful);
            Assert.Equal("new", File.ReadAllText(Path.Combine(folder, "app.txt")));
        }
    }
}
