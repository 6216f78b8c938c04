using System;
using System.IO;

namespace IxtaTix.API.Tests
{
    /// <summary>
    /// The API's job as its example runs it: start on the blank configuration, pick a display
    /// definition and the TCP conduit, and read the information of the stand-in display on
    /// 127.0.0.1 (protobuf on 1999).
    /// </summary>
    [Collection("display")]
    public class APITests
    {
        static string home;

        static APITests() => Home();

        internal static void Home()
        {
            if (home != null) return;
            // The object model keeps its folders and settings under the user's home.
            home = Path.Combine(Path.GetTempPath(), "IxtaTix.API.Tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, ".local", "share"));
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
        }

        [Fact]
        public void TheApiReadsTheInformationOfTheDisplay()
        {
            using var display = new StandInDisplay.StandInDisplay(null, -1, 1999, -1).Start();

            var info = APIExample.Program.ReadDeviceInformation("127.0.0.1");

            Assert.Equal("StandIn Display", info.DeviceName);
        }
    }
}
