using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cloud_Workspace_Setup;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cloud_Workspace_Client.Tests
{
    public class ClientTests
    {
        static Color Rgb(string name)
        {
            var rgb = ((string)SharedLibrary.BrandKey.GetValue(name)).Split(',').Select(int.Parse).ToArray();
            return Color.FromArgb(rgb[0], rgb[1], rgb[2]);
        }

        [Fact]
        public void MainWindowIsPaintedFromTheBrandRegistryValues()
        {
            using (var form = new Client())
            {
                var title = form.Controls.Find("lblTitleBar", true).Single();
                var titleBar = form.Controls.Find("panelTitleBar", true).Single();
                var version = form.Controls.Find("lblVersionNumber", true).Single();

                Assert.Equal($"   {SharedLibrary.BrandKey.GetValue("CompanyName")} | {SharedLibrary.BaseKey.GetValue("ClientName")}", title.Text);
                Assert.Equal(Rgb("PrimaryColor").ToArgb(), titleBar.BackColor.ToArgb());
                Assert.Equal(Rgb("SecondaryColor").ToArgb(), form.BackColor.ToArgb());
                Assert.EndsWith(Library.AssemblyVersion, version.Text);
            }
        }

        [Fact]
        public void RemoteAppsAndWvdGetAButtonEach()
        {
            var details = new CWAPI(false).Get_UserConnectionDetails("appswvd@acme", "Secret1!").GetAwaiter().GetResult();
            using (var form = new Client())
            {
                var connection = (Connection)typeof(Client).GetField("CurrentConnection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                connection.Details = details;
                connection.Services.AddRange(new[] { Connection.Service.AppService, Connection.Service.WVD });

                typeof(Client).GetMethod("Connected", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);

                Assert.NotEqual(form.Controls.Find("btnRemoteApps", true).Single().Location, form.Controls.Find("btnWvd", true).Single().Location);
            }
        }
    }
}
