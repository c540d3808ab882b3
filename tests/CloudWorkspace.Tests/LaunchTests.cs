using System.IO;
using System.Linq;
using Cloud_Workspace_Setup;
using CredentialManagement;
using Xunit;

namespace Cloud_Workspace_Client.Tests
{
    /// <summary>
    /// What Connected() and Connect() do for a workspace user, against the broker stand-in.
    /// </summary>
    public class LaunchTests
    {
        static CWAPI.UserConnectionDetails Details(string username) =>
            new CWAPI(false).Get_UserConnectionDetails(username, "Secret1!").GetAwaiter().GetResult();

        [Fact]
        public void WorkspaceLaunchWritesASignedRdpFileAndCredentialsForTheSession()
        {
            var details = Details("jane@acme");
            var preferences = new Settings { UseAllMonitors = false, UseThinPrint = false };

            Assert.True(new RDPFile().SaveRDPFile(details, preferences));

            var lines = File.ReadAllLines(SharedLibrary.RDPFilePath);
            Assert.Contains("full address:s:rds.acme.example", lines);
            Assert.Contains("gatewayhostname:s:gateway.acme.example", lines);
            Assert.Contains("username:s:jane@acme", lines);
            Assert.Contains("loadbalanceinfo:s:tsv://MS Terminal Services Plugin.1.ACME", lines);
            Assert.Contains("use multimon:i:0", lines);
            Assert.Contains("redirectprinters:i:1", lines);
            Assert.StartsWith("signscope:s:Full Address,", lines[lines.Length - 2]);
            Assert.StartsWith("signature:s:", lines[lines.Length - 1]);
            Assert.All(lines, line => Assert.Equal(3, line.Split(new[] { ':' }, 3).Length));

            var creds = new VDSCred(details);
            creds.InjectCreds();
            Assert.True(new Credential { Target = "TERMSRV/rds.acme.example" }.Exists());
            Assert.True(new Credential { Target = "TERMSRV/gateway.acme.example" }.Exists());

            creds.RemoveCreds();
            Assert.False(new Credential { Target = "TERMSRV/rds.acme.example" }.Exists());
            Assert.False(new Credential { Target = "TERMSRV/gateway.acme.example" }.Exists());
        }

        [Fact]
        public void RdpFileIsReadBackIntoItsSettings()
        {
            new RDPFile().SaveRDPFile(Details("jane@acme"), new Settings { ShowTheBlueConnectionBar = false });
            File.AppendAllLines(SharedLibrary.RDPFilePath, new[] { @"shell working directory:s:C:\Work", "kdcproxyname:s:kdc.acme.example:443" });

            var read = new RDPFile().RDPSettings;

            Assert.Equal("rds.acme.example", read.fulladdress.value);
            Assert.Equal("gateway.acme.example", read.gatewayhostname.value);
            Assert.Equal("//MS Terminal Services Plugin.1.ACME", read.loadbalanceinfo.value);
            Assert.Equal("0", read.displayconnectionbar.value);
            Assert.Equal(@"C:\Work", read.shellworkingdirectory.value);
            Assert.Equal("kdc.acme.example:443", read.capturedSettings.Single(s => s.name == "kdcproxyname:s:").value);
            Assert.DoesNotContain(read.capturedSettings, s => s.name.StartsWith("sign"));
        }

        [Fact]
        public void PowerUserGetsNoLoadBalanceInfoAndAnUnsignedFile()
        {
            var details = Details("plain@acme");
            Assert.True(details.PowerUser);
            Assert.Empty(details.RDPCertificate);

            Assert.True(new RDPFile().SaveRDPFile(details, new Settings()));

            var lines = File.ReadAllLines(SharedLibrary.RDPFilePath);
            Assert.DoesNotContain(lines, l => l.StartsWith("loadbalanceinfo") || l.StartsWith("sign"));
            Assert.Contains("full address:s:rds.acme.example", lines);
        }
    }
}
