/*
 * Tests the release-dependency client against an in-process TestServer, and the view-model base
 * classes. The first test serves an application release whose only dependency is an M2Resources
 * release, then lists, caches and downloads it. It checks that a wrong hash leaves no file on
 * disk, and that a cancel during a two-file download stops the release. The locals servedHash and
 * twoFiles change between steps, and the server's replies follow them because Dependency reads
 * them on every call. The second test checks that property changes notify listeners and mark the
 * root as changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Framework;

namespace LanbeTro.Core.Tests
{
    public class DependencyAndViewModelTests
    {
        [Fact]
        public void Dependencies_AreListedCachedAndDownloaded_AndABadHashIsRejected()
        {
            var root = Directory.CreateTempSubdirectory().FullName;
            var content = Encoding.UTF8.GetBytes("m2 firmware image");
            var goodHash = Convert.ToHexString(MD5.HashData(content));
            var servedHash = goodHash;
            Guid app = Guid.NewGuid(), dep = Guid.NewGuid();
            TestServer server = null;
            var twoFiles = false;
            // Builds the dependency release anew on each call, reading server, twoFiles and the
            // given hash. server is still null here but is assigned before the handler first runs.
            ReleaseDTO Dependency(string hash)
            {
                var release = new ReleaseDTO
                {
                    ReleaseID = dep, ReleaseName = "M2Resources",
                    Contents = new ReleaseFileCollection { new ReleaseFileDTO { Path = "fw/m2.bin", SizeInBytes = content.Length, Hash = hash, DownloadToken = $"https://{server.Host}/blob/m2.bin" } }
                };
                if (twoFiles)
                    release.Contents.Add(new ReleaseFileDTO { Path = "fw/m2b.bin", SizeInBytes = content.Length, Hash = hash, DownloadToken = $"https://{server.Host}/blob/m2.bin" });
                return release;
            }
            // Each request line is first offered to the token service. Otherwise the app's token
            // request gets a release with one dependency, the dependency's request gets it with
            // the current servedHash, the blob path gets the content bytes, and anything else gets
            // null.
            using (server = new TestServer((line, auth, body) => TestServer.TokenService(line) ??
                (line.StartsWith($"GET /V1/SparkAccount/Service.svc/DownloadToken/{app}") ? (200, new ReleaseDTO { ReleaseID = app, Dependencies = new ReleaseDTOCollection { Dependency(goodHash) } })
                : line.StartsWith($"GET /V1/SparkAccount/Service.svc/DownloadToken/{dep}") ? (200, Dependency(servedHash))
                : line == "GET /blob/m2.bin" ? (200, content) : null)))
            {
                server.Login();
                SparkDependencyServiceClient.LoadDependenciesLookup(app, root);
                // The single dependency is classed as M2Firmware, and its release JSON is cached
                // under Binaries.
                Assert.Equal(SparkDependencyReleaseType.M2Firmware, SparkDependencyServiceClient.DownloadList.Single().ReleaseType);
                Assert.True(File.Exists(Path.Combine(root, "Binaries", "M2Resources.release.json")));

                Assert.True(SparkDependencyServiceClient.DownloadSelectedDependencies(root, SparkDependencyServiceClient.DownloadList, new Progress<ProgressStatusInfo>()));
                // Downloaded files land under Binaries/<dependency id>/ at the release's relative
                // path.
                Assert.Equal(content, File.ReadAllBytes(Path.Combine(root, "Binaries", dep.ToString(), "fw", "m2.bin")));

                // A string of hex-hash length that does not match the content, so the download
                // must be rejected.
                servedHash = new string('0', 32);
                // A new binaries folder lets the check below see that a rejected download leaves
                // no file behind.
                SparkService.BinariesDirectory = Path.Combine(root, "Other");
                Assert.False(SparkService.DownloadReleaseContents(Dependency(servedHash)));
                Assert.Empty(Directory.GetFiles(SparkService.BinariesDirectory, "*", SearchOption.AllDirectories));

                // A cancel while the first of two files downloads stops the release before the
                // second file, and the dependency is not reported as downloaded.
                servedHash = goodHash;
                twoFiles = true;
                var item = SparkDependencyServiceClient.DownloadList.Single();
                // Reset so the test can see that the cancelled run does not set it again.
                item.IsDownloaded = false;
                Assert.False(SparkDependencyServiceClient.DownloadSelectedDependencies(root, SparkDependencyServiceClient.DownloadList, new CancelOnReport()));
                Assert.False(item.IsDownloaded);
                Assert.False(File.Exists(Path.Combine(root, "Binaries", dep.ToString(), "fw", "m2b.bin")));
            }
        }

        /// <summary>Asks for a cancel once download progress is reported, as a user pressing cancel would.</summary>
        class CancelOnReport : IProgress<ProgressStatusInfo>
        {
            public void Report(ProgressStatusInfo value)
            {
                // Only a report with Percent above 0 asks for a cancel, so the cancel comes once
                // the first file's download has made progress.
                if (value.Percent > 0)
                    SparkDependencyServiceClient.CancelRequested = true;
            }
        }

        /// <summary>
        /// A minimal root whose only job is to record HasChanges for the view-model bases.
        /// </summary>
        class Root : ViewModelBase<object, object>, ITrackHasChanges
        {
            public Root() : base(null, null) { }
            public bool HasChanges { get; set; }
        }

        class Item : SelectionItemViewModelBase<string, Root>
        {
            string name;
            public Item(Root root) : base("model", root) { }
            /// <summary>
            /// Name raises PropertyChanged through OnPropertyChanged; the test expects this also to
            /// mark the root changed.
            /// </summary>
            public string Name { get => name; set { name = value; OnPropertyChanged(); } }
        }

        [Fact]
        public void ViewModels_NotifyAndMarkTheRootChanged()
        {
            var root = new Root();
            var item = new Item(root);
            var changed = new List<string>();
            item.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Selecting notifies IsSelected without marking the root changed, while a Name change
            // does both.
            item.IsSelected = true;
            Assert.False(root.HasChanges);
            item.Name = "x";
            Assert.True(root.HasChanges);
            Assert.Equal(new[] { "IsSelected", "Name" }, changed);

            root.HasChanges = false;
            // Adding an item to a collection created for the root marks the root changed as well.
            new ViewModelCollection<Item>(root).Add(item);
            Assert.True(root.HasChanges);

            string ran = null;
            new ViewModelDelegateCommand<string>(x => ran = x).Execute("run");
            Assert.Equal("run", ran);
        }
    }
}
