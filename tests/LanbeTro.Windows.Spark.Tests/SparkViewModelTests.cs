/*
 * Drives the Spark client's shared view model against a new SparkTestServer for each test. xUnit
 * constructs the class once per test, and the constructor points SharedViewModel at the fresh
 * server with the server's starting credentials; Dispose stops the server. SharedViewModel is one
 * instance shared by every test, so anything a test leaves in it carries into the next one. For
 * that reason the constructor resets the address, login name and password each time. Work that the
 * view models finish in the background is awaited by polling with WaitFor.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanbeTro.Core.Security;
using LanbeTro.Windows.Spark.ViewModels;

namespace LanbeTro.Windows.Spark.Tests
{
    /// <summary>
    /// The Spark client's jobs, driven through its view models as its window drives them.
    /// </summary>
    public class SparkViewModelTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own server on a new port, so ServerAddress must be set again every
        /// time.
        /// </summary>
        readonly SparkTestServer server = new SparkTestServer();
        SparkViewModel Spark => SparkViewModel.SharedViewModel;
        ChannelManagerViewModel ChannelManager => Spark.ChannelManagerViewModel;

        public SparkViewModelTests()
        {
            Spark.ServerAddress = server.Host;
            Spark.LoginName = "me@example.com";
            // Matches the fresh server's Password, undoing any change a password test made to the
            // shared view model.
            Spark.Password = "secret1".ToSecureString();
        }

        public void Dispose() => server.Dispose();

        static void WaitFor(Func<bool> done)
        {
            // Polls up to 200 times at 25 ms, about five seconds, and then checks once more so
            // that a timeout fails the test instead of passing silently.
            for (int i = 0; i < 200 && !done(); i++)
                Thread.Sleep(25);
            Assert.True(done());
        }

        [Fact]
        public async Task LoginOpensTheSubscriptions()
        {
            Spark.Password = "wrong".ToSecureString();
            // The server answers 401 to the wrong secret, so the synchronous login reports
            // failure.
            Assert.False(Spark.AttemptLoginInternal());

            Spark.Password = "secret1".ToSecureString();
            // Besides logging in, this switches to the channel manager and loads the
            // subscriptions, whose first entry on the server is Toolkit at 3.60.
            Assert.True(await Spark.AttemptLogin());
            Assert.Equal(UIIndices.ChannelManager, Spark.CurrentUIIndex);
            Assert.Equal($"Logged In: Ann Lee ({server.Host})", Spark.LoginDescription);
            Assert.Equal("Toolkit", ChannelManager.SelectedSubscription.ChannelName);
            Assert.Equal("3.60", ChannelManager.SelectedSubscription.SelectedSubscriptionRelease.ContainerVersion);
        }

        [Fact]
        public async Task AccountUpdateSavesTheNewNameAndEmail()
        {
            Assert.True(await Spark.AttemptLogin());
            Spark.ShowUI(UIIndices.Account);
            Assert.Equal("Lee", Spark.AccountViewModel.LastName);

            Spark.AccountViewModel.LastName = "Smith";
            Spark.AccountViewModel.EmailAddress = "new@example.com";
            // The server replaces its Account with the posted body, so its fields show exactly
            // what the client sent. The first name is expected unchanged.
            Assert.StartsWith("Success: You should receive an email", await Spark.AccountViewModel.UpdateAccount());
            Assert.Equal(("Ann", "Smith", "new@example.com"), (server.Account.FirstName, server.Account.LastName, server.Account.Email));
            Assert.Equal(UIIndices.ChannelManager, Spark.CurrentUIIndex);
        }

        [Fact]
        public async Task PasswordChangeNeedsTheOldPassword()
        {
            Assert.True(await Spark.AttemptLogin());
            Spark.ShowUI(UIIndices.Password);
            var passwordViewModel = Spark.PasswordViewModel;
            passwordViewModel.PasswordNew = "secret2".ToSecureString();
            passwordViewModel.PasswordNewConfirmed = "secret2".ToSecureString();

            passwordViewModel.PasswordOld = "wrong".ToSecureString();
            Assert.False(await passwordViewModel.UpdatePassword());
            // After the rejected attempt the server still holds the original password.
            Assert.Equal("secret1", server.Password);

            passwordViewModel.PasswordOld = "secret1".ToSecureString();
            Assert.True(await passwordViewModel.UpdatePassword());
            Assert.Equal("secret2", server.Password);
            // The server now accepts only secret2, so this login succeeding shows the client uses
            // the new password.
            Assert.True(Spark.AttemptLoginInternal());
        }

        [Fact]
        public async Task WatchListAddsAndRemovesSubscriptions()
        {
            Assert.True(await Spark.AttemptLogin());
            ChannelManager.ToggleEditWatchList();
            // The server lists Toolkit and then Controllers, and only Toolkit starts subscribed.
            WaitFor(() => ChannelManager.Releases.Count == 2);
            Assert.True(ChannelManager.Releases[0].IsSubscribed);
            Assert.False(ChannelManager.Releases[1].IsSubscribed);

            ChannelManager.Releases[1].IsSubscribed = true;
            // Toggling IsSubscribed posts the account in the background. The count goes to 2, and
            // after Toolkit is removed it goes back to 1, leaving Controllers.
            WaitFor(() => server.Account.Subscriptions.Count == 2);
            ChannelManager.Releases[0].IsSubscribed = false;
            WaitFor(() => server.Account.Subscriptions.Count == 1);
            Assert.Equal(SparkTestServer.Controllers, server.Account.Subscriptions[0].ChannelID);

            ChannelManager.ToggleEditWatchList();
            // Leaving edit mode reloads the subscription list, which should now hold only
            // Controllers.
            WaitFor(() => ChannelManager.Subscriptions.Count == 1 && ChannelManager.Subscriptions[0].ChannelName == "Controllers");
        }

        [Fact]
        public async Task CheckForUpdatesFindsANewerClientOnly()
        {
            Assert.True(await Spark.AttemptLogin());
            ChannelManager.LatestSparkClientVersion = null;
            // With the server still offering version "1.0", no update is reported.
            Assert.False(await ChannelManager.CheckForUpdates());

            server.ClientVersion = "1.10";
            Assert.True(await ChannelManager.CheckForUpdates());
            Assert.Equal("1.10", ChannelManager.LatestSparkClientVersion.ContainerVersion);
        }

        [Fact]
        public async Task ReleaseDownloadsAndShareLinkIsMade()
        {
            // A unique temporary folder is set as XDG_DATA_HOME for this test only; the finally
            // block clears the variable and deletes the folder, even when an assertion fails.
            string data = Path.Combine(Path.GetTempPath(), "spark-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            try
            {
                Assert.True(await Spark.AttemptLogin());
                Assert.True(await ChannelManager.DownloadRelease(new CancelEventArgs()));
                // The file lands under channel, version and file name, for example
                // Toolkit/3.60/Latest.msi, and holds the bytes the server served.
                Assert.Equal("MSI!", File.ReadAllText(Path.Combine(ChannelManager.DownloadsFolder, "Toolkit", "3.60", "Latest.msi")));
                Assert.True(ChannelManager.SelectedSubscription.SelectedSubscriptionRelease.IsDownloaded);

                Spark.ShowUI(UIIndices.ShareLink);
                // The share link view loads the download token from the DownloadToken route in the
                // background, hence the polling.
                WaitFor(() => Spark.ShareLinkViewModel.DownloadToken == $"https://{server.Host}/files/Latest.msi");
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
                if (Directory.Exists(data))
                    Directory.Delete(data, true);
            }
        }
    }
}
