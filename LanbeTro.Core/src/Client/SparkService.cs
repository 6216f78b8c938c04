using System;
using System.IO;
using System.Reflection;
using LanbeTro.Core.Framework;
using LanbeTro.Core.DataTransferObjects;
using System.Collections.Generic;
using System.Linq;
using LanbeTro.Core.Security;
using Newtonsoft.Json;
using System.Net;
using LanbeTro.Core.Client;

namespace LanbeTro.Core.Client
{
    /// <summary>
    /// SparkService contains static methods to abstarct the loading of all downloadable dependencies for Spark.
    /// Such dependencies include Firmware, Fonts, Graphics, and Color Template Configurations.
    /// </summary>
    public static class SparkService
    {
        #region Constants
        /// <summary>
        /// The name of the Font resource that must be downloaded.
        /// </summary>
        public const string FontsReleaseName = "FontResources";
        public const string M2FirmwareReleaseName = "M2Resources";
        public const string MxFirmwareReleaseName = "iMXResources";
        public const string ColorTemplateConfigsReleaseName = "Color Template Configs";
        #endregion

        #region Fields
        #endregion

        #region Properties
        public static bool CancelRequested { get; set;} = false;

        public static ReleaseDTO TemplateConfigsReleaseDto { get; set; }

        /// <summary>
        /// Gets the download list for the current Spark environment.
        /// </summary>
        /// <value>The download list.</value>
        public static List<DownloadItem> DownloadList { get; } = new List<DownloadItem>();
        /// <summary>
        /// Gets the release dependencies for the current Spark environment.
        /// </summary>
        /// <value>The release dependencies.</value>
        public static Dictionary<string, ReleaseDTO> ReleaseDependencies { get; } = new Dictionary<string, ReleaseDTO>();

        /// <summary>
        /// Gets the root folder path for all Spark related files. Applicable only to the Spark client environment.
        /// </summary>
        /// <value>The root folder.</value>
        public static string SparkRootFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Programs", "DortabexControls");
            }            
        }

        /// <summary>
        /// Gets or sets the path to the binaries directory where all Spark dependencies are saved.
        /// </summary>
        /// <value>The binaries directory.</value>
        public static string BinariesDirectory { get; set; }

        /// <summary>
        /// Gets the containing base folder of this executing assembly.
        /// </summary>
        /// <value>The base folder.</value>
        public static string BaseFolder
        {
            get
            {
                string dir = Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().GetName().CodeBase).Path);

                // When the assembly path contains "Cloud", the per-user Spark root folder is used
                // instead of the assembly location.
                if (dir.Contains("Cloud"))
                {
                    return SparkRootFolder;
                }
                else
                {
                    return Path.GetDirectoryName(dir);
                }
            }
        }
#endregion

        #region Methods

        /// <summary>
        /// Loads the Spark dependencies lookup table for easy tracking of dependent releases.
        /// </summary>
        /// <param name="releaseID">The Spark release ID.</param>
        public static void LoadDependenciesLookup(Guid releaseID)
        {
            // Only DownloadList is cleared; ReleaseDependencies keeps earlier entries and is
            // overwritten by release name.
            DownloadList.Clear();

            try
            {
                // Get the list of dependencies from the back-end server
                foreach (var releaseDto in GetDownloadToken(releaseID, DateTime.Now.AddMinutes(15)).Dependencies)
                {
                    // BinariesDirectory must be set before this call; a null path throws and sends
                    // control to the cache fallback.
                    Directory.CreateDirectory(BinariesDirectory);

                    //Load from local cache
                    var releaseToken = CombineInsideFolder(BinariesDirectory, $"{releaseDto.ReleaseName}.release.json");
                    // A release name holding path parts that escape the binaries folder is refused
                    // here, and the throw also falls through to the local cache.
                    if (releaseToken == null)
                    {
                        throw new InvalidDataException($"Release name '{releaseDto.ReleaseName}' is not a valid file name.");
                    }

                    ReleaseDTO localDto = File.Exists(releaseToken) ? JsonConvert.DeserializeObject<ReleaseDTO>(File.ReadAllText(releaseToken)) : null;

                    var item = new DownloadItem();

                    // A matching cached ReleaseID means the local copy is kept as is; otherwise
                    // the server copy overwrites the cache file.
                    if (localDto?.ReleaseID == releaseDto.ReleaseID)
                    {
                        ReleaseDependencies[localDto.ReleaseName] = localDto;
                        item.ReleaseType = GetDependencyReleaseType(localDto);
                    }
                    else
                    {
                        File.WriteAllText(releaseToken, JsonConvert.SerializeObject(releaseDto));
                        ReleaseDependencies[releaseDto.ReleaseName] = releaseDto;
                        item.ReleaseType = GetDependencyReleaseType(releaseDto);
                    }                   
                    
                    // Every dependency starts as not downloaded; NeedsDownload decides later
                    // whether files are really missing.
                    item.IsDownloaded = false;
                    DownloadList.Add(item);
                }
            }
            catch
            {
                //If we are unable to retrieve the release info from the back end, fallback to local cache
                try
                {
                    // Offline path: every cached *.release.json is loaded, so releases no longer
                    // listed by the server are included too.
                    foreach(var file in Directory.GetFiles(BinariesDirectory, "*.release.json"))
                    {
                        try
                        {
                            var releaseDto = JsonConvert.DeserializeObject<ReleaseDTO>(File.ReadAllText(file));
                            // A file whose JSON is null makes releaseDto null, and the resulting
                            // exception skips just that file.
                            ReleaseDependencies[releaseDto.ReleaseName] = releaseDto;
                            var item = new DownloadItem { ReleaseType = GetDependencyReleaseType(releaseDto), IsDownloaded = false };
                            DownloadList.Add(item);
                        }
                        catch
                        {
                            //If something is wrong with this release file, just ignore it and move on
                        }
                    }
                }
                catch
                {
                   //if there is nothing in our local cache, it gets handled more graceful downstream so just ignore the error and move on
                }
            }
        }

        /// <summary>
        /// Determines whether a download is needed for a dependency.
        /// </summary>
        /// <returns><c>true</c> if download is needed for the specified type; otherwise, <c>false</c>.</returns>
        /// <param name="type">The dependency file type.</param>
        public static bool NeedsDownload (SparkDependencyReleaseType type)
        {
            var release = GetDependencyRelease(type);

            // GetDependencyRelease returns an empty ReleaseDTO when the type is absent, so a null
            // Contents check is what yields false here.
            return (release != null && release.Contents != null && ReleaseFilesNeeded(BinariesDirectory, release));
        }        

        /// <summary>
        /// Downloads the selected dependencies for the current Spark environment.
        /// </summary>
        /// <returns><c>true</c> if all selected dependencies were downloaded; otherwise, <c>false</c>.</returns>
        /// <param name="itemList">The item list to download.</param>
        /// <param name="progress">The progress status as the download progresses.</param>
        public static bool DownloadSelectedDependencies(List<DownloadItem> itemList, IProgress<ProgressStatusInfo> progress)
        {
            CancelRequested = false;
            
            var result = true;

            // Colour template items use TemplateConfigsReleaseDto, set from outside, rather than
            // the entry in ReleaseDependencies, and they are the only type that passes
            // item.Filter.
            var releaseType = TemplateConfigsReleaseDto;
            progress.Report (new ProgressStatusInfo () { Description = "Preparing to Download..." });
            
            try { 
                
                foreach (var item in itemList)
                {
                    // Stops before later items; items already marked downloaded are skipped, so
                    // calling again resumes with the rest.
                    if (CancelRequested) break;

                    if (item.IsDownloaded) continue;

                    switch (item.ReleaseType) {
                        case SparkDependencyReleaseType.ColorTemplateConfigs:
                            item.IsDownloaded = DownloadReleaseContents(releaseType, item.Filter, progress);
                            result &= item.IsDownloaded;
                            break;
                        case SparkDependencyReleaseType.MxFirmware:
                            // The indexer throws KeyNotFoundException if the release was never
                            // loaded; the catch below then returns false for the whole list.
                            item.IsDownloaded = DownloadReleaseContents(ReleaseDependencies[GetDependencyReleaseName(item.ReleaseType)], null, progress);
                            result &= item.IsDownloaded;
                            break;
                        case SparkDependencyReleaseType.M2Firmware:
                            item.IsDownloaded = DownloadReleaseContents(ReleaseDependencies[GetDependencyReleaseName(item.ReleaseType)], null, progress);
                            result &= item.IsDownloaded;
                            break;
                        
                    }
                }
            }
            catch
            {
                return false;
            }

            return result;
        }

        /// <summary>
        /// Downloads the contents of a release needed for the current Spark environment.
        /// </summary>
        /// <returns><c>true</c>, if the contents were downloaded with success, <c>false</c> otherwise.</returns>
        /// <param name="release">The release object.</param>
        /// <param name="filter">An optional filter to match with the path of files.</param>
        /// <param name="progress">The progress status as the download progresses.</param>
        public static bool DownloadReleaseContents(ReleaseDTO release, string filter = null, IProgress<ProgressStatusInfo> progress = null)
        {            
            // Clears any earlier cancel request, so a cancel set before this call has no effect;
            // DownloadSelectedDependencies resets it as well.
            CancelRequested = false;
            string currentFilePath = null;
            string tempSuffix = "temp";
            try
            {
                if (ReleaseFilesNeeded(BinariesDirectory, release, filter))
                {                    
                    // The fresh token replaces the passed release so that each file carries a
                    // current DownloadToken; it is valid for fifteen minutes from now.
                    release = GetDownloadToken(release.ReleaseID, DateTime.Now.AddMinutes(15));
                    // Determine the size of the download
                    long totalSizeInBytes = 0;
                    // When no file lists a size, the release-wide size is used as the progress
                    // total, and the filter is not applied to it.
                    if (release.Contents.All(x => x.SizeInBytes == 0))
                    {
                        totalSizeInBytes = release.SizeInBytes;                        
                    }
                    else
                    {
                        foreach (var file in release.Contents)
                        {
                            if (string.IsNullOrEmpty(filter) || (!string.IsNullOrEmpty(filter) && file.Path.Contains(filter)))
                            {
                                totalSizeInBytes += file.SizeInBytes;
                            }
                        }
                    }

                    var webClient = new WebClient();
                    var totalBytesRead = 0;     
                    foreach (var file in release.Contents)
                    {
                        // Cancelling between files leaves the files already moved in place and
                        // returns false.
                        if (CancelRequested) return false;
                        if (string.IsNullOrEmpty(filter) || (!string.IsNullOrEmpty(filter) && file.Path.Contains(filter)))
                        {
                            var releaseFilePath = CombineInsideFolder(Path.Combine(BinariesDirectory, release.ReleaseID.ToString()), file.Path);
                            if (releaseFilePath == null)
                            {
                                throw new InvalidDataException($"Release file path '{file.Path}' is outside the release folder.");
                            }

                            // delete the old file if it exists
                            currentFilePath = releaseFilePath;
                            if (File.Exists(currentFilePath))
                            {
                                File.Delete(currentFilePath);
                            }                            

                            // delete the old temp file if it exists
                            currentFilePath = releaseFilePath + tempSuffix;
                            if (File.Exists(currentFilePath))
                            {
                                File.Delete(currentFilePath);
                            }

                            // download the response stream to a file
                            var oldPercent = 0;
                            // write out as we download so we can support hash validation later
                            Directory.CreateDirectory(Path.GetDirectoryName(currentFilePath));
                            using (Stream releaseStream = webClient.OpenRead(file.DownloadToken))
                            using (var fileStream = new FileStream(currentFilePath, FileMode.Create))
                            {
                                int count = 0;
                                byte[] buffer = new byte[65536];
                                while ((count = releaseStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    // Cancelling mid-file returns false; the finally block
                                    // deletes the short temp file.
                                    if (CancelRequested) return false;
                                    fileStream.Write(buffer, 0, count);
                                    totalBytesRead += count;
                                    // Percent is measured against the total for all files in this
                                    // release, not the current file; when the total is 0 the float
                                    // division gives infinity or NaN, and the int cast of that is
                                    // undefined in value.
                                    var percent = (int)((float)totalBytesRead / (float)totalSizeInBytes * 100f);
                                    if (percent != oldPercent)
                                    {
                                        var description = string.Format("Downloading {0}...", GetDependencyReleaseType(release).GetDescription());
                                        // Substring drops the last three characters of the
                                        // description, which are the "..." added by the format
                                        // above, before appending the percent.
                                        progress?.Report(new ProgressStatusInfo() { Description = $"{description.Substring(0, description.Length - 3)}: {percent}% Complete", Percent = percent });
                                    }
                                    oldPercent = percent;
                                }

                                // A size of 0 in the release means "unknown", so only a positive
                                // declared size is compared with the written length.
                                if (file.SizeInBytes > 0 && file.SizeInBytes != fileStream.Length)
                                {
                                    return false;
                                }
                                if (!string.IsNullOrEmpty(file.Hash))
                                {
                                    // The hash is computed over the file just written, so the
                                    // stream must be rewound to the start first; returning false
                                    // here leaves the temp file for the finally block to delete.
                                    fileStream.Seek(0, SeekOrigin.Begin);
                                    if (!SecurityUtilities.VerifyMD5Hex(fileStream, file.Hash))
                                    {                                        
                                        return false;
                                    }
                                }
                            }

                            // rename the temporary file to the real file
                            var destFileName = currentFilePath.Substring(0, currentFilePath.Length - tempSuffix.Length);
                            // Move fails if the destination exists; the old file was deleted
                            // earlier in this iteration so the target is free.
                            File.Move(currentFilePath, destFileName);
                        }
                    }

                    // After a completed move currentFilePath is the temp name that no longer
                    // exists; File.Delete does not throw for a missing file.
                    if (!string.IsNullOrEmpty(currentFilePath) && currentFilePath.Contains(tempSuffix))
                    {
                        File.Delete(currentFilePath);
                    }
                }

                return true;
            }
            catch
            {
                // release was swapped for the fresh token before downloading, so cleanup walks the
                // same content list that was being fetched; this deletes finished files too, not
                // only the one in progress.
                if (release != null)
                {
                    // if we've thrown an exception clean up anything we've downloaded since we know we will 
                    // not pass validation.
                    foreach (var file in release.Contents)
                    {
                        if (string.IsNullOrEmpty(filter) || (!string.IsNullOrEmpty(filter) && file.Path.Contains(filter)))
                        {
                            // delete the old file if it exists
                            currentFilePath = CombineInsideFolder(Path.Combine(BinariesDirectory, release.ReleaseID.ToString()), file.Path);
                            if (currentFilePath != null && File.Exists(currentFilePath))
                            {
                                File.Delete(currentFilePath);
                            }
                        }
                    }
                }                                

                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns on size or hash mismatch, so a
                // partial or rejected temp file is removed; any path holding "temp" anywhere also
                // matches.
                if (!string.IsNullOrEmpty(currentFilePath) && currentFilePath.Contains(tempSuffix))
                {
                    File.Delete(currentFilePath);
                }
            }
        }

        /// <summary>
        /// Gets the release dependency for the specified type.
        /// </summary>
        /// <returns>The dependency release.</returns>
        /// <param name="type">The dependency release type.</param>
        public static ReleaseDTO GetDependencyRelease(SparkDependencyReleaseType type)
        {
            foreach(var dependency in ReleaseDependencies)
            {
                if(GetDependencyReleaseType(dependency.Value) == type)
                {
                    return dependency.Value;
                }
            }

            // Returns an empty object rather than null when no dependency of this type is loaded.
            return new ReleaseDTO();
        }

        /// <summary>
        /// Gets the type of the dependency release given the release object.
        /// </summary>
        /// <returns>The dependency release type.</returns>
        /// <param name="release">The release object.</param>
        public static SparkDependencyReleaseType GetDependencyReleaseType(ReleaseDTO release)
        {
            switch(release.ReleaseName)
            {
                case M2FirmwareReleaseName:
                    return SparkDependencyReleaseType.M2Firmware;
                case MxFirmwareReleaseName:
                    return SparkDependencyReleaseType.MxFirmware;
                case ColorTemplateConfigsReleaseName:
                    return SparkDependencyReleaseType.ColorTemplateConfigs;
                default:
                    return SparkDependencyReleaseType.Unknown;
            }
        }

        public static string GetDependencyReleaseName(SparkDependencyReleaseType releaseType)
        {
            switch (releaseType)
            {
                case SparkDependencyReleaseType.M2Firmware:
                    return M2FirmwareReleaseName;
                case SparkDependencyReleaseType.MxFirmware:
                    return MxFirmwareReleaseName;
                case SparkDependencyReleaseType.ColorTemplateConfigs:
                    return ColorTemplateConfigsReleaseName;
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Determines if a release is needed for the client by checking local hashes against the remote
        /// release hashes.
        /// </summary>
        /// <returns><c>true</c>, if files are needed, <c>false</c> otherwise.</returns>
        /// <param name="binariesPath">The local path to the folder that will contain the release content.</param>
        /// <param name="release">The release object.</param>
        /// <param name="filter">An optional filter to match with the path of files. Included files will end up in the download.</param>
        public static bool ReleaseFilesNeeded(string binariesPath, ReleaseDTO release, string filter = null)
        {
            foreach (var file in release.Contents)
            {
                if (string.IsNullOrEmpty(filter) || (!string.IsNullOrEmpty(filter) && file.Path.Contains(filter)))
                {
                    string localFilePath = CombineInsideFolder(Path.Combine(binariesPath, release.ReleaseID.ToString()), file.Path);
                    // A path outside the release folder, a missing file, or a size mismatch counts
                    // as needed without hashing.
                    if (localFilePath == null || !File.Exists(localFilePath))
                    {
                        return true;
                    }
                    else if (file.SizeInBytes > 0) 
                    {
                        long fileSize = -1;

                        fileSize = new FileInfo(localFilePath).Length;

                        if (fileSize != file.SizeInBytes)
                        {
                            return true;
                        }
                    }
                    if (!string.IsNullOrEmpty(file.Hash))
                    {
                        FileStream stream = null;
                        try
                        {
                            // Opening for ReadWrite fails with IOException when another process
                            // holds the file; that file is then treated as present and valid.
                            stream = new FileStream(localFilePath, FileMode.Open, FileAccess.ReadWrite);
                            stream.Seek(0, SeekOrigin.Begin);
                            if (!SecurityUtilities.VerifyMD5Hex(stream, file.Hash))
                            {
                                return true;
                            }
                        }
                        catch (IOException)
                        {
                            // file locked by something else, presumably in-use, skip this file
                        }
                        finally
                        {
                            stream?.Dispose();
                        }
                    }
                }
            }
            // Also false when no file matches the filter or Contents is empty.
            return false;
        }





        /// <summary>
        /// Gets the download token for the specified ReleaseId.
        /// </summary>
        /// <returns>The download token given a release Id.</returns>
        /// <param name="releaseId">The release Id.</param>
        /// <param name="expiration">The expiration time of the download token.</param>
        private static ReleaseDTO GetDownloadToken (Guid releaseId, DateTime expiration) {
            // An empty release ID is refused before any server call is made.
            if (releaseId == Guid.Empty)
            {
                throw new Exception();
            }

            return SparkAccountClient.SharedSparkClient.GetDownloadToken(releaseId, expiration, false);
        }

        /// <summary>
        /// Combines a folder with a relative path and returns the full path, or null if it lies outside the folder.
        /// </summary>
        private static string CombineInsideFolder(string folder, string relativePath)
        {
            var folderPath = Path.GetFullPath(folder);
            // Combine discards the folder when relativePath is rooted, so GetFullPath of an
            // absolute path is what the prefix check then rejects.
            var fullPath = Path.GetFullPath(Path.Combine(folderPath, relativePath));
            var prefix = folderPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folderPath : folderPath + Path.DirectorySeparatorChar;
            // Ordinal prefix test with a trailing separator, so a sibling such as "bin2" never
            // matches folder "bin", and a relative path like "../x" or a rooted path resolves
            // outside and yields null.
            return fullPath.StartsWith(prefix, StringComparison.Ordinal) ? fullPath : null;
        }

#endregion
    }
}
