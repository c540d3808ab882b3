using System.IO;
using System.Linq;
using Cloud_Workspace_Setup;
using Xunit;

namespace Cloud_Workspace_Client.Tests
{
    /// <summary>
    /// Against the broker stand-in that stubs/setup.sh starts.
    /// </summary>
    public class SignInTests
    {
        static CWAPI.UserConnectionDetails SignIn(string username, string password)
        {
            var api = new CWAPI(false);
            Assert.True(api.CanConnect);
            return api.Get_UserConnectionDetails(username, password).GetAwaiter().GetResult();
        }

        [Fact]
        public void GoodLoginReturnsTheDetailsTheClientActsOn()
        {
            var details = SignIn("jane@acme", "Secret1!");

            Assert.Equal(0, details.APIErrorNumber);
            Assert.False(details.InvalidPassword || details.UserAccountLocked || details.UserPasswordExpired);
            Assert.True(details.WorkspaceUser && details.ServicesOnline);
            Assert.Equal("gateway.acme.example", details.SecureGatewayAddress);
            Assert.Equal("rds.acme.example", details.ConnectionAddress);
            Assert.Equal("jane.ACME", details.samAccountName);
            Assert.NotEmpty(details.RDPCertificate);
            Assert.Equal("Secret1!", SharedCrypt.Crypt.ToInsecureString(details.Password));
        }

        [Fact]
        public void WrongPasswordIsFlaggedNotRefused()
        {
            var details = SignIn("jane@acme", "wrong");

            Assert.True(details.InvalidPassword);
            Assert.Equal(0, details.APIErrorNumber);
        }

        [Theory]
        [InlineData("nobody@acme", 1, "Username Not Found")]
        [InlineData("down@acme", 404, "Failed to Connect (404)")]
        [InlineData("error@acme", 569, "Failed to Connect (569)")]
        public void BrokerErrorsBecomeTheirNumberAndMessage(string username, int number, string message)
        {
            var details = SignIn(username, "Secret1!");

            Assert.Equal(number, details.APIErrorNumber);
            Assert.Equal(message, details.APIErrorMsg);
            Assert.Equal(username, details.Username);
        }

        [Fact]
        public void ConnectionCacheIsFoundUnderTheNameTheLookupUses()
        {
            var connection = new Connection { Details = SignIn("jane@acme", "Secret1!"), ServicesEstablished = true };
            connection.Details.Username = "Jane@Acme";
            connection.Services.Add(Connection.Service.CloudWorkspace);

            Connection.SaveConnectionCache(connection);

            // btnSubmit_Click's lookup: a file named <username>.cache, ignoring case
            var file = Directory.GetFiles(SharedLibrary.UserConnectionDataPath).Select(f => new FileInfo(f))
                .Single(fi => fi.Name.Equals("JANE@ACME" + ".cache", System.StringComparison.InvariantCultureIgnoreCase));
            Assert.DoesNotContain("Secret1!", File.ReadAllText(file.FullName));

            var cached = Connection.LoadConnectionCache("JANE@ACME");
            Assert.Equal("gateway.acme.example", cached.Details.SecureGatewayAddress);
            Assert.Equal("rds.acme.example", cached.Details.ConnectionAddress);
            Assert.True(cached.ServicesEstablished);
            Assert.Equal(Connection.Service.CloudWorkspace, Assert.Single(cached.Services));
        }
    }
}
