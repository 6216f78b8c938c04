/*
 * Connects the application to the Spark release service: it finds the server release matching the
 * running build, resolves the template and firmware releases published alongside it, and downloads
 * their files into a local binaries folder. GetVersion feeds GetThisRelease, whose result
 * InitDependencies passes to FindMatchingRelease for each channel, filling a shared static
 * dictionary that the list, check and download methods read. Channel and BinariesDirectory must be
 * set, and InitDependencies called, before those methods, or the dictionary lookups throw. Release
 * lists and release records are cached as JSON under the user's application data folder so
 * OfflineMode can reuse them. Error reporting, device provisioning and an RSA key factory sit
 * alongside.
 */
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Security;
using LanbeTro.Core.Utilities;
using Microsoft.Win32;
using Newtonsoft.Json;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.Spark;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;

namespace IxtaTix.ObjectModel
{
    public static class IxtaTixSparkService
    {
        public const string IxtaTixDisplayFirmwareChannel = "PowerView Display Firmware";
        public const string OpenViewDisplayFirmwareChannel = "OpenView Display Firmware";
        /// <summary>
        /// DownloadTemplateConfig uses this constant directly as its dictionary key, so it must
        /// equal the template channel name InitDependencies stored, or that lookup throws.
        /// </summary>
        public const string IxtaTixTemplateChannel = "IxtaTix Templates";

        public static string Host => Properties.Settings.Default.SparkHost;

        /// <summary>
        /// When true, GetThisRelease and FindMatchingRelease read the JSON caches written by
        /// earlier online runs instead of querying the server; a missing cache file then makes them
        /// throw.
        /// </summary>
        public static bool OfflineMode { get; set; } = false;

        /// <summary>
        /// Supplies the release, template and firmware channel names used as dictionary keys; it
        /// must be set before almost every method here, since they dereference it without a null
        /// check.
        /// </summary>
        public static Spark.IChannel Channel { get; set; }

        /// <summary>
        /// Root under which each release is stored in a subfolder named by its ReleaseID.
        /// </summary>
        public static string BinariesDirectory { get; set; }

        /// <summary>
        /// Polled between files and between buffer reads during downloads;
        /// DownloadSelectedDependencies and DownloadReleaseContents reset it to false when they
        /// start, so a request only affects a download already running.
        /// </summary>
        public static bool CancelRequested { get; set; }

        /// <summary>
        /// Builds and sends an error report; the account and registry lookups are best effort, so a
        /// failure in either leaves the user name as "Unknown" or the OS text as
        /// Environment.OSVersion, but Channel must be non-null.
        /// </summary>
        public static void ReportError(string errorType, string errorDetails)
        {
            SparkAccountDTO account = null;
            try
            {
                account = SparkAccountClient.SharedSparkClient.GetAccount();
            }
            catch { }


            String osVersion = Environment.OSVersion.VersionString;
            try
            {
                var osName = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "ProductName", string.Empty);
                var osRelease = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "ReleaseId", string.Empty);
                // The friendlier product name and release id replace the default only when both
                // are non-empty; a missing key makes GetValue return null, and the ToString call
                // then throws into the empty catch.
                if (!string.IsNullOrEmpty(osName.ToString()) && !string.IsNullOrEmpty(osRelease.ToString()))
                {
                    osVersion = osName.ToString() + " (" + osRelease.ToString() + ")";
                }
            }
            catch { }

            ErrorReportDTO err = new ErrorReportDTO()
            {
                Device = "PC (" + Environment.MachineName + ")",
                Environment = osVersion,
                ErrorType = errorType,
                ErrorDetails = errorDetails,
                Is64Bit = Environment.Is64BitOperatingSystem,
                NameIdentifier = account?.AccountID,
                Software = Process.GetCurrentProcess().ProcessName + " (" + (String.IsNullOrEmpty(Channel.ReleaseChannelName) ? "Unknown" : Channel.ReleaseChannelName) + ")",
                UserName = account?.Login ?? "Unknown",
                Version = Assembly.GetExecutingAssembly().GetName().Version.ToString()
            };

            SparkAccountClient.SharedSparkClient.ReportError(err);
        }


        

        /// <summary>
        /// Maps channel name to the release matched for this build; values are null when
        /// FindMatchingRelease found no container, and keys exist only for channels
        /// InitDependencies visited.
        /// </summary>
        private static readonly Dictionary<String, ReleaseDTO> dependencyReleaseDTOs = new Dictionary<String, ReleaseDTO>();


        /// <summary>
        /// Must run after GetThisRelease and after Channel and BinariesDirectory are set; each
        /// channel is resolved by exact version match, and LoadTemplateConfigs comes last because
        /// it reads the template entry filled just above.
        /// </summary>
        public static void InitDependencies(SparkContainerDTO thisReleaseDTO)
        {
            dependencyReleaseDTOs[Channel.ReleaseChannelName] = FindMatchingRelease(thisReleaseDTO, Channel.ReleaseChannelName);

            dependencyReleaseDTOs[Channel.TemplateChannelName] = FindMatchingRelease(thisReleaseDTO, Channel.TemplateChannelName);

            foreach (var c in Channel.FirmwareChannelNames)
            {
                dependencyReleaseDTOs[c] = FindMatchingRelease(thisReleaseDTO, c);
            }

            LoadTemplateConfigs();
        }

        /// <summary>
        /// Reads version constants by reflection from a GitVersionInformation type compiled into
        /// this assembly; a missing field gives a NullReferenceException, and a non-numeric value
        /// makes Int32.Parse throw.
        /// </summary>
        public static ThisVersion GetVersion()
        {
            FieldInfo[] gvi = Assembly.GetExecutingAssembly().GetType("GitVersionInformation").GetFields();

            String versionMajor = gvi.FirstOrDefault(x => x.Name.Equals("Major")).GetValue(null).ToString();
            String versionMinor = gvi.FirstOrDefault(x => x.Name.Equals("Minor")).GetValue(null).ToString();
            
            // The weighted pre-release number stands in for the patch part; for example Major 3,
            // Minor 2, weighted 55 gives 3.2.55, while weighted "0" falls back to Patch, giving
            // 3.2.1.
            String versionPatch = gvi.FirstOrDefault(x => x.Name.Equals("WeightedPreReleaseNumber")).GetValue(null).ToString();
            if (String.IsNullOrEmpty(versionPatch) || versionPatch == "0")
            {
                versionPatch = gvi.FirstOrDefault(x => x.Name.Equals("Patch")).GetValue(null).ToString();
            }

            String versionBranch = gvi.FirstOrDefault(x => x.Name.Equals("EscapedBranchName")).GetValue(null).ToString();
            String versionFull = gvi.FirstOrDefault(x => x.Name.Equals("FullSemVer")).GetValue(null).ToString();

            return new ThisVersion() 
            {
                Version = new NamedVersion(Int32.Parse(versionMajor), Int32.Parse(versionMinor), Int32.Parse(versionPatch)),
                BranchName = versionBranch,
                FullSemVersion = versionFull
            };             
        }
        
        public static SparkContainerDTO GetThisRelease(out NamedVersion latest, ThisVersion thisVersion)
        {
            // The cache folder is per major version; version 3.2.1 uses ...\IxtaTix\3.0.
            var localAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IxtaTix", $"{thisVersion.Version.Major}.0");
            // Creating the folder up front lets the later cache write succeed on first run; the
            // offline read still throws if no cache was ever written.
            Directory.CreateDirectory(localAppDataFolder);
            var releasesCacheFile = Path.Combine(localAppDataFolder, "Releases.json");

            List<SparkContainerDTO> releases;
            String exceptionMessage = $"Unable to access this release in Spark:\n{thisVersion.FullSemVersion} ({thisVersion.Version})";

            if (OfflineMode)
            {
                // The cache holds the list written by an earlier online run, which was already
                // sorted newest first.
                releases = JsonConvert.DeserializeObject<SparkContainerDTOCollection>(File.ReadAllText(releasesCacheFile));
            }
            else
            {
                if (Channel == null)
                {
                    throw new Exception(exceptionMessage);
                }

                ClientContainerSearchDTO search = new ClientContainerSearchDTO()
                {
                    ChannelName = Channel.ReleaseChannelName,
                    ContainerVersionFilter = thisVersion.Version.Major.ToString()
                };

                // Searches only this major version's containers, at most 100, sorted newest first
                // so FirstOrDefault in the last fallback picks the highest version.
                releases = SparkAccountClient.SharedSparkClient.SearchContainers(search, 100).OrderByDescending(x => new NamedVersion(x.Version)).ToList();
                if (releases.Count > 0)
                {
                    // The cache is overwritten only with a non-empty list, so an empty server
                    // reply keeps the previous offline data.
                    File.WriteAllText(releasesCacheFile, JsonConvert.SerializeObject(releases, Formatting.Indented));
                }
            }

            if (releases.Count == 0)
            {
                throw new Exception(exceptionMessage);
            }

            SparkContainerDTO thisRelease = releases.FirstOrDefault(x => x.Version.Equals(thisVersion.FullSemVersion));

            if (thisRelease == null)
            {
                // Entry assemblies built with JIT tracking, as debug builds are, may fall back to
                // any release whose version mentions develop.
                var debugAssemblyAttribute = Attribute.GetCustomAttributes(Assembly.GetEntryAssembly(), false)
                                    .OfType<DebuggableAttribute>().Any(da => da.IsJITTrackingEnabled);

                if (debugAssemblyAttribute == true)
                {
                    thisRelease = releases.FirstOrDefault(x => x.Version.Contains("develop"));
                }

                // Fallback chain, traced for FullSemVer "3.2.1-beta.4": try "3.2.1" after cutting
                // at the first dash, then "3.2.0" after dropping the last dot part and appending
                // ".0", then the first and newest release.
                if (thisRelease == null)
                {
                    String releaseVersion = thisVersion.FullSemVersion;
                    int ip1 = thisVersion.FullSemVersion.IndexOf('-');
                    if (ip1 != -1)
                    {
                        releaseVersion = thisVersion.FullSemVersion[..ip1];
                    }

                    String mainVersion = releaseVersion;
                    int ip2 = releaseVersion.LastIndexOf('.');
                    if (ip2 != -1)
                    {
                        mainVersion = releaseVersion[..ip2];
                    }
                    mainVersion += ".0";

                    thisRelease = releases.FirstOrDefault(x => x.Version.Equals(releaseVersion));

                    if (thisRelease == null)
                    {
                        thisRelease = releases.FirstOrDefault(x => x.Version.Equals(mainVersion));
                    }

                    if (thisRelease == null)
                    {
                        thisRelease = releases.FirstOrDefault();
                    }
                }
            }

            // latest receives the chosen release's parsed version; the TryParse result is ignored,
            // so an unparsable version leaves latest at its default.
            NamedVersion.TryParse(thisRelease.Version, out latest);
            return thisRelease;
        }

        /// <summary>
        /// Lists each firmware channel that has a matched release, with download state from the
        /// local file check; channels with no match are left out.
        /// </summary>
        public static List<IxtaTixContainerItem> GetFirmwareList()
        {
            List<IxtaTixContainerItem> itemList = new List<IxtaTixContainerItem>();

            foreach (var c in Channel.FirmwareChannelNames)
            {
                if (dependencyReleaseDTOs[c] != null)
                {
                    itemList.Add(new IxtaTixContainerItem()
                    {
                        ChannelName = c,
                        Version = dependencyReleaseDTOs[c].ContainerVersion,
                        IsDownloaded = !FirmwareNeedsDownload(c)
                    });
                }
            }

            return itemList;
        }


        /// <summary>
        /// Builds one item per template configuration, using the configuration name as FileFilter
        /// so only that template's files are checked or downloaded.
        /// </summary>
        public static List<IxtaTixContainerItem> GetTemplateList()
        {
            List<IxtaTixContainerItem> itemList = new List<IxtaTixContainerItem>();

            foreach (var c in ConfigurationService.ConfigurationTemplateList)
            {
                if (c.IsTemplateConfig)
                {
                    itemList.Add(new IxtaTixContainerItem()
                    {
                        ChannelName = Channel.TemplateChannelName,
                        FileFilter = c.Name,
                        IsDownloaded = !TemplateNeedsDownload(c.Name)
                    });
                }
            }

            return itemList;
        }

        /// <summary>
        /// Checks only the template release files whose path contains configName.
        /// </summary>
        public static Boolean TemplateNeedsDownload(String configName)
        {            
            return DownloadNeeded(BinariesDirectory, dependencyReleaseDTOs[Channel.TemplateChannelName], configName);
        }
        /// <summary>
        /// Checks every file of the channel's release with no filter.
        /// </summary>
        public static Boolean FirmwareNeedsDownload(String resourceChannelName)
        {
            return DownloadNeeded(BinariesDirectory, dependencyReleaseDTOs[resourceChannelName]);
        }

        public static void UploadSparkPackage(String hostname, String username, SecureString password, String rootFolder)
        {
            // The SecureString is turned into a plain string here because SparkTools.Upload takes
            // a string password.
            new SparkTools().Upload(hostname, username, password.ToInsecureString(), rootFolder);
        }

        /// <summary>
        /// Returns the release's folder under BinariesDirectory, or an empty string when the
        /// channel had no matching release; an unknown channel name throws.
        /// </summary>
        public static String GetChannelLocalPath(string channelName)
        {
            var release = dependencyReleaseDTOs[channelName];
            if (release != null)
            {
                return Path.Combine(BinariesDirectory, release.ReleaseID.ToString());
            }
            return string.Empty;
        }

        /// <summary>
        /// Downloads items in list order, skipping those already marked downloaded; success stays
        /// true only while every attempted item succeeds, and a cancel stops later items without
        /// making the result false.
        /// </summary>
        public static Boolean DownloadSelectedDependencies(List<IxtaTixContainerItem> itemList, IProgress<ProgressStatusInfo> progress)
        {
            Boolean success = true;
            CancelRequested = false;

            progress.Report(new ProgressStatusInfo()
            {
                Description = $"Preparing to Download..."
            });
            try
            {
                foreach (var orderedItem in itemList)
                {
                    if (CancelRequested)
                    {
                        break;
                    }

                    if (!orderedItem.IsDownloaded)
                    {
                        var release = dependencyReleaseDTOs[orderedItem.ChannelName];
                        // IsDownloaded is updated per item so a caller can see which ones
                        // completed, even when the overall result is false.
                        orderedItem.IsDownloaded = DownloadReleaseContents(release, orderedItem.FileFilter, progress);
                        success &= orderedItem.IsDownloaded;
                    }
                }

            }
            catch
            {
                // Any exception, including an unknown channel name, turns into false rather than
                // propagating.
                return false;
            }
            return success;
        }

        /// <summary>
        /// Downloads the whole release for the channel; any exception, including a missing key,
        /// becomes false.
        /// </summary>
        public static Boolean DownloadFirmwareRelease(string channelName, IProgress<ProgressStatusInfo> progress = null)
        {
            try
            {
                return DownloadReleaseContents(dependencyReleaseDTOs[channelName], null, progress);
            }
            catch
            {
                return false;
            }
        }

        public static Boolean DownloadTemplateConfig(ConfigurationItem template)
        {
            // Looks up the release by the IxtaTixTemplateChannel constant, then refreshes the
            // cached bytes of the matching baseline only when the file exists.
            var success = DownloadReleaseContents(dependencyReleaseDTOs[IxtaTixTemplateChannel], template.Name);
            if (success)
            {
                if (HardwareDefinitionBase.ConfigFiles.TryGetValue(template.Path, out HardwareBaseline baseline) && File.Exists(template.FilePath))
                {
                    // The baseline's FileData is reloaded from disk so later readers see the
                    // freshly downloaded bytes.
                    baseline.FileData = File.ReadAllBytes(template.FilePath);
                }
            }

            return success;
        }

        /// <summary>
        /// Despite its parameter name, this resolves the release for any channel whose container
        /// version equals this build's release version, and caches it as &lt;channel&gt;.json
        /// beside Releases.json.
        /// </summary>
        private static ReleaseDTO FindMatchingRelease(SparkContainerDTO thisReleaseDTO, String templateChannelName)
        {

            var cachedTemplatesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IxtaTix", $"{GetVersion().Version.Major}.0");
            Directory.CreateDirectory(cachedTemplatesPath);
            var templateFile = Path.Combine(cachedTemplatesPath, templateChannelName + ".json");
            if (OfflineMode)
            {
                // Offline, the record written by the last online run is returned as is, including
                // its file download tokens from that time.
                return JsonConvert.DeserializeObject<ReleaseDTO>(File.ReadAllText(templateFile));
            }

            ClientContainerSearchDTO templateSearch = new ClientContainerSearchDTO()
            {
                ChannelName = templateChannelName,
                ContainerVersionFilter = thisReleaseDTO.Version
            };

            // The server filter may match more versions than wanted, so the exact Equals check
            // picks the one with the same version string.
            var templateContainer = SparkAccountClient.SharedSparkClient.SearchContainers(templateSearch, 100).FirstOrDefault(x => x.Version.Equals(thisReleaseDTO.Version));
            if (templateContainer == null)
            {
                return null;
            }

            // The download token record is requested with one day of validity, and that full
            // record is what gets cached and returned.
            var templateRelease = SparkAccountClient.SharedSparkClient.GetDownloadToken(templateContainer.ReleaseID, DateTime.Now.AddDays(1), false);
            
            File.WriteAllText(templateFile, JsonConvert.SerializeObject(templateRelease, Formatting.Indented));

            return templateRelease;
        }

        /// <summary>
        /// Registers every file of the template release as a HardwareBaseline keyed by file name,
        /// with its path under the release folder; a later file with the same name replaces an
        /// earlier one.
        /// </summary>
        private static void LoadTemplateConfigs()
        {
            ReleaseDTO configTemplateRelease = dependencyReleaseDTOs[Channel.TemplateChannelName];
            if (configTemplateRelease == null)
            {
                return;
            }
            foreach (var content in configTemplateRelease.Contents) {
                String filename = Path.GetFileName(content.Path);
                HardwareDefinitionBase.ConfigFiles[filename] = new HardwareBaseline()
                {
                    DefinitionName = filename,
                    FilePath = Path.Combine(BinariesDirectory, configTemplateRelease.ReleaseID.ToString(), content.Path)
                };
            }
        }


        /// <summary>
        /// Each table entry packs the two hex characters of one byte value: low 16 bits hold the
        /// first, high 16 bits the second. For byte 171 in lowercase, "ab" gives 'a' in the low
        /// half and 'b' in the high half.
        /// </summary>
        private static string ByteArrayToHex(byte[] bytes, bool uppercase = false)
        {
            uint[] lookup = new uint[256];
            for (int i = 0; i < 256; i++)
            {
                string s = i.ToString(uppercase ? "X2" : "x2");
                lookup[i] = ((uint)s[0]) + ((uint)s[1] << 16);
            }

            var result = new char[bytes.Length * 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                var val = lookup[bytes[i]];
                result[2 * i] = (char)val;
                result[2 * i + 1] = (char)(val >> 16);
            }

            return new string(result);
        }
        /// <summary>
        /// Hashes the stream from its current position to the end, so callers seek to the start
        /// first.
        /// </summary>
        private static string ComputeMD5Hex(Stream stream, bool uppercase = false)
        {
            using var md5 = MD5.Create();
            byte[] hash = md5.ComputeHash(stream);
            return ByteArrayToHex(hash, uppercase);
        }
        /// <summary>
        /// Compares case-insensitively, so a stored hash in upper or lower case hex matches the
        /// lowercase computed form.
        /// </summary>
        private static bool VerifyMD5Hex(Stream stream, string hashInHex)
        {
            var fileHash = ComputeMD5Hex(stream);
            return StringComparer.OrdinalIgnoreCase.Compare(fileHash, hashInHex) == 0;
        }


        /// <summary>
        /// Resolves the content path against the release folder and returns false when the full
        /// path ends up outside it, for example "..\\other.bin" or an absolute path; the trailing
        /// separator keeps a sibling folder like 123x from matching folder 123.
        /// </summary>
        private static bool TryGetReleaseFilePath(String binariesPath, ReleaseDTO release, String relativePath, out String filePath)
        {
            var releaseDirectory = Path.GetFullPath(Path.Combine(binariesPath, release.ReleaseID.ToString()));
            filePath = Path.GetFullPath(Path.Combine(releaseDirectory, relativePath));
            var releasePrefix = Path.TrimEndingDirectorySeparator(releaseDirectory) + Path.DirectorySeparatorChar;
            return filePath.StartsWith(releasePrefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns true at the first matching file that is out of bounds, missing, of the wrong
        /// recorded size, or has a different MD5; a release with no matching files needs nothing.
        /// </summary>
        private static Boolean DownloadNeeded(String binariesPath, ReleaseDTO release, String filter = null)
        {
            Boolean bytesMatch = false;
            foreach (var file in release.Contents)
            {
                if (string.IsNullOrEmpty(filter) || (!string.IsNullOrEmpty(filter) && file.Path.Contains(filter)))
                {
                    if (!TryGetReleaseFilePath(binariesPath, release, file.Path, out var filePath))
                    {
                        return true;
                    }

                    if (!File.Exists(filePath))
                    {
                        return true;
                    }

                    // A recorded size of zero means unknown, so the length check is skipped for
                    // it.
                    if(file.SizeInBytes > 0 && new FileInfo(filePath).Length != file.SizeInBytes)
                    {
                        return true;
                    }

                    if (!string.IsNullOrEmpty(file.Hash))
                    {
                        FileStream src = null;
                        try
                        {
                            // An IOException while opening, such as the file being locked, skips
                            // that file's hash check and moves to the next one instead of forcing
                            // a download.
                            src = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite);
                            src.Seek(0, SeekOrigin.Begin);

                            bytesMatch = VerifyMD5Hex(src, file.Hash);
                            if (bytesMatch == false)
                            {
                                return true;
                            }
                        }
                        catch (IOException)
                        {
                            continue;

                        }
                        finally
                        {
                            src?.Dispose();
                        }

                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Downloads each matching file to a "temp"-suffixed path, checks size and hash, then
        /// renames it into place; returns false on any failure or cancel, and true when nothing
        /// needed downloading.
        /// </summary>
        private static Boolean DownloadReleaseContents(ReleaseDTO release, String filter = null, IProgress<ProgressStatusInfo> progress = null)
        {
            CancelRequested = false;
            String tempFilePath = null;
            String fileTag = "temp";
            try
            {
                if (DownloadNeeded(BinariesDirectory, release, filter))
                {
                    // A fresh record is fetched because the stored one may hold expired download
                    // tokens; these new tokens last fifteen minutes.
                    release = SparkAccountClient.SharedSparkClient.GetDownloadToken(release.ReleaseID, DateTime.Now.AddMinutes(15), false);

                    long total = 0;
                    // When no file lists its size, the release total is used for progress;
                    // otherwise only the filtered files' sizes are summed.
                    if (release.Contents.All(x => x.SizeInBytes == 0))
                    {
                        total = release.SizeInBytes;
                    }
                    else
                    {
                        foreach (var file in release.Contents)
                        {
                            if (string.IsNullOrEmpty(filter) || (!string.IsNullOrEmpty(filter) && file.Path.Contains(filter)))
                            {
                                total += file.SizeInBytes;
                            }
                        }

                    }

                    var downloader = new System.Net.WebClient();
                    Int32 currentTotal = 0;

                    foreach (var file in release.Contents)
                    {
                        if (CancelRequested)
                        {
                            break;
                        }

                        if (string.IsNullOrEmpty(filter) || (!string.IsNullOrEmpty(filter) && file.Path.Contains(filter)))
                        {

                            if (!TryGetReleaseFilePath(BinariesDirectory, release, file.Path, out var targetFilePath))
                            {
                                return false;
                            }

                            tempFilePath = targetFilePath;
                            // The existing target is deleted before downloading, so a failed
                            // download leaves no stale copy that DownloadNeeded would accept.
                            if (File.Exists(tempFilePath))
                            {
                                File.Delete(tempFilePath);
                            }
                            tempFilePath = targetFilePath + fileTag;
                            if (File.Exists(tempFilePath))
                            {
                                File.Delete(tempFilePath);
                            }
                            using var fileStream = downloader.OpenRead(file.DownloadToken);

                            var ii = 0;
                            Directory.CreateDirectory(Path.GetDirectoryName(tempFilePath));
                            using (var target = new FileStream(tempFilePath, FileMode.Create))
                            {
                                Int32 bytesRead = 0;
                                var buffer = new Byte[65536];

                                while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    if (CancelRequested)
                                    {
                                        return false;
                                    }

                                    target.Write(buffer, 0, bytesRead);
                                    currentTotal += bytesRead;

                                    // Percent is cumulative across all files; for example 65536
                                    // bytes read of a 200000 byte total gives 32, and a report is
                                    // sent only when the value changes.
                                    Int32 percent = (Int32)((Single)currentTotal / (Single)total * 100);
                                    if (percent != ii)
                                    {
                                        var desc = "Downloading " + release.ChannelName + "...";
                                        // The slice drops the trailing "..." before appending the
                                        // percentage.
                                        progress?.Report(new ProgressStatusInfo() { Description = $"{desc[..^3]}: {percent}% Complete", Percent = percent });
                                    }
                                    ii = percent;
                                }

                                // Size and hash are checked on the temp file before it is renamed,
                                // so a bad download never reaches the final path.
                                if (file.SizeInBytes > 0 && file.SizeInBytes != target.Length)
                                {
                                    return false;
                                }

                                if (!string.IsNullOrEmpty(file.Hash))
                                {
                                    target.Seek(0, SeekOrigin.Begin);
                                    if (!VerifyMD5Hex(target, file.Hash))
                                    {
                                        return false;
                                    }
                                }
                            }

                            var source = tempFilePath;
                            // Removes the "temp" suffix to give the final file name, for example
                            // "fw.bintemp" becomes "fw.bin".
                            File.Move(source, source[..^fileTag.Length]);
                        }
                    }

                    if (!string.IsNullOrEmpty(tempFilePath) && tempFilePath.Contains(fileTag))
                    {
                        File.Delete(tempFilePath);
                    }
                }

                return !CancelRequested;
            }
            catch
            {
                // On an exception, the final file of every matching content entry is deleted,
                // including files finished earlier in this call.
                if (release != null)
                {
                    foreach (var file in release.Contents)
                    {
                        if (string.IsNullOrEmpty(filter) || (!string.IsNullOrEmpty(filter) && file.Path.Contains(filter)))
                        {
                            if (!TryGetReleaseFilePath(BinariesDirectory, release, file.Path, out var targetFilePath))
                            {
                                continue;
                            }

                            tempFilePath = targetFilePath;
                            if (File.Exists(tempFilePath))
                            {
                                File.Delete(tempFilePath);
                            }
                        }
                    }
                }

                return false;
            }
            finally
            {
                // Removes a leftover temp file after an early return or exception; after a
                // successful rename the file is already gone and File.Delete does nothing.
                if (!string.IsNullOrEmpty(tempFilePath) && tempFilePath.Contains(fileTag))
                {
                    File.Delete(tempFilePath);
                }
            }
        }


        public static void LoginToSpark(string sparkURL, string sparkLogin, string sparkPassword)
        {
            // Always logs in against the production endpoint as a user account.
            SparkProvisioningClient.SharedSparkClient.LoginToSpark(sparkURL, SparkEndPointType.Production, SecurityGroopType.User, sparkLogin, sparkPassword.ToSecureString());
        }

        public static void ProvisionDevice(DeviceDTO dto, string sparkURL, string sparkLogin, string sparkPassword)
        {
            // The login must come first, since provisioning goes through the same shared
            // provisioning client.
            LoginToSpark(sparkURL, sparkLogin, sparkPassword);
            SparkProvisioningClient.SharedSparkClient.ProvisionDevice(dto);
        }
    }

    /// <summary>
    /// Returns a wrapper around a named CNG RSA key, creating a 2048-bit key under that name on
    /// first use and reusing it after.
    /// </summary>
    public class RsaFactory : IRsaFactory
    {
        public RsaCngW CreateRsaW(string keyName)
        {
            if (!CngKey.Exists(keyName))
            {
                _ = RsaCngW.GenerateNewKey(keyName, 2048);
            }

            var rsa = CngKey.Open(keyName);

            CngKeyBlobFormat cng = CngKeyBlobFormat.GenericPrivateBlob;    // for RSAW

            // The key is exported as a generic private blob and passed to the wrapper as Base64
            // text.
            return new RsaCngW(Convert.ToBase64String(rsa.Export(cng)));
        }
    }

}
