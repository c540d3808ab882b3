using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using SharedCrypt;
using Xunit;

namespace Cloud_Workspace_Client.Tests
{
    /// <summary>
    /// Self-service password reset against the broker stand-in, which writes the codes it
    /// "sends" to stubs/run/outbox.jsonl.
    /// </summary>
    public class PasswordResetTests
    {
        static string Outbox() => Path.Combine(StandIns.RunFolder, "outbox.jsonl");

        [Fact]
        public void CodeSentBySmsResetsThePassword()
        {
            var api = new CWAPI(false);
            var newPassword = "Reset-" + Guid.NewGuid().ToString("N").Substring(0, 8);

            var request = api.RequestResetCodeAsync("expired@acme", false, true).GetAwaiter().GetResult();
            Assert.True(request.Successfull, request.ErrorMessage);
            var sent = JObject.Parse(File.ReadLines(Outbox()).Last());
            Assert.Equal("555-0102", (string)sent["to"]);

            var reset = api.ResetPasswordByCodeAsync("expired@acme", (string)sent["code"], Crypt.ToSecureString(newPassword)).GetAwaiter().GetResult();
            Assert.True(reset.Successfull, reset.ErrorMessage);

            var details = api.Get_UserConnectionDetails("expired@acme", newPassword).GetAwaiter().GetResult();
            Assert.False(details.InvalidPassword);
            Assert.False(details.UserPasswordExpired);
        }

        [Fact]
        public void ResetScreenOpensForAUserWithNoEmailOrPhone()
        {
            var details = new CWAPI(false).Get_UserConnectionDetails("nocontact@acme").GetAwaiter().GetResult();
            using (var form = new Client())
            {
                ((Connection)typeof(Client).GetField("CurrentConnection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Details = details;

                typeof(Client).GetMethod("BringToSSPRScreen", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);

                Assert.Equal("nocontact@acme", form.Controls.Find("txtSSPRUsername", true).Single().Text);
            }
        }

        [Theory]
        [InlineData("nobody@acme", true, 201, "Username not found.")]
        [InlineData("locked@acme", false, 203, "There is no phone number configured for this user account.")]
        [InlineData("expired@acme", true, 204, "There is no email address configured for this user account.")]
        public void RequestErrorsMapToTheirCode(string username, bool byEmail, int code, string message)
        {
            var results = new CWAPI(false).RequestResetCodeAsync(username, byEmail, !byEmail).GetAwaiter().GetResult();

            Assert.False(results.Successfull);
            Assert.Equal(code, results.Code);
            Assert.Equal(message, results.ErrorMessage);
        }

        [Theory]
        [InlineData("nobody@acme", "ABC123", "LongEnough1", 201)]
        [InlineData("locked@acme", "WRONG1", "LongEnough1", 202)]
        [InlineData("locked@acme", null, "Short1", 204)]
        public void ResetErrorsMapToTheirCode(string username, string code, string password, int expected)
        {
            var api = new CWAPI(false);
            if (code == null)
            {
                Assert.True(api.RequestResetCodeAsync(username, true, false).GetAwaiter().GetResult().Successfull);
                code = (string)JObject.Parse(File.ReadLines(Outbox()).Last())["code"];
            }

            var results = api.ResetPasswordByCodeAsync(username, code, Crypt.ToSecureString(password)).GetAwaiter().GetResult();

            Assert.False(results.Successfull);
            Assert.Equal(expected, results.Code);
        }
    }
}
