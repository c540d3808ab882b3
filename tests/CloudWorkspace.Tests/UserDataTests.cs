using Xunit;

namespace Cloud_Workspace_Client.Tests
{
    public class UserDataTests
    {
        [Fact]
        public void EncryptedStringRoundTripsAndHidesTheClearText()
        {
            var secret = EncryptedString.Parse("p@ss word");

            Assert.DoesNotContain("p@ss", secret.Content);
            Assert.Equal("p@ss word", secret.ToString());
            Assert.Equal("", new EncryptedString().ToString());
        }

        [Theory]
        [InlineData(true, "Secret1!")]
        [InlineData(false, "")]
        public void SavedLoginsKeepTheirPasswordOnlyWhenStoringIsAllowed(bool allowed, string expected)
        {
            var data = new UserData();
            data.Preferences.AllowStoredCredentials = allowed;
            data.SavedLogins.Add(new SavedLogin("jane@company", "jane.company", EncryptedString.Parse("Secret1!")));
            data.LastLogin = data.SavedLogins[0];

            ApplicationDataFile.Save(data);
            var loaded = ApplicationDataFile.Load();

            Assert.DoesNotContain("Secret1!", System.IO.File.ReadAllText(Cloud_Workspace_Setup.SharedLibrary.UserDataFilePath));
            Assert.Equal("jane@company", loaded.LastLogin.Username);
            Assert.Equal(expected, loaded.SavedLogins[0].Password.ToString());
        }
    }
}
