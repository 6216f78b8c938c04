using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Ahsoka.Installer;
using Ahsoka.Services.Install;
using Ahsoka.System;
using Ahsoka.Utility;

namespace Ahsoka.Installer
{
    public class PackagingUtility
    {


        /// <summary>
        /// Create an Open.PV.Package at the destination path (end with .opv)
        /// </summary>
        /// <param name="pathToPackage">Path to the package directory</param>
        /// <param name="outputFile">Fully qualified output filename</param>
        /// <param name="family">The platform family that is being targeted</param>
        /// <param name="progress">Progress reporting object to keep a user informed</param>
        public static void CreateZipPackage(string pathToPackage, string outputFile, PlatformFamily family, IProgress<InstallProgressInfo> progress = null, Dictionary<string, byte[]> additions = null)
        {
            CreateZipPackage(new[] { pathToPackage }, outputFile, family, progress, additions);
        }
        /// <summary>
        /// Create an Open.PV.Package at the destination path (end with .opv)
        /// </summary>
        /// <param name="packageLocations">List of package directories to encapsulate</param>
        /// <param name="outputFile">Fully qualified output filename</param>
        /// <param name="family">The platform family that is being targeted</param>
        /// <param name="progress">Progress reporting object to keep a user informed</param>
        public static void CreateZipPackage(string[] packageLocations, string outputFile, PlatformFamily family, IProgress<InstallProgressInfo> progress = null, Dictionary<string, byte[]> additions = null)
        {
            //Zap the file
            if (File.Exists(outputFile))
                File.Delete(outputFile);

            //Create and append a file to the archive
            using (ZipArchive archive = ZipFile.Open(outputFile, ZipArchiveMode.Create))
            {
                //Open all files in the directory and add them to the archive
                foreach (var packageLocation in packageLocations)
                {
                    var files = Directory.GetFiles(packageLocation, "*", SearchOption.AllDirectories);
                    foreach (var file in files)
                    {
                        //Skip files that are not related to the architecture to reduce installed package size
                        if (file.Contains("runtimes"))
                            if (!file.Contains($"runtimes{Path.DirectorySeparatorChar}{family.GetRuntimeId()}"))
                                continue;

                        var relativePath = Path.GetRelativePath(packageLocation, file).Replace("\\", "/");
                        archive.CreateEntryFromFile(file, relativePath);

                        //Log where in the process we are
                        if (progress != null) progress.Report(new InstallProgressInfo() { Message = $" Adding {relativePath}" });
                    }
                }

                //Add any non files
                if (additions != null)
                {
                    foreach (var item in additions)
                    {
                        var entry = archive.CreateEntry(item.Key);
                        using (var stream = entry.Open())
                            stream.Write(item.Value);
                    }
                }

            }
        }


        /// <summary>
        /// Extract the contents of a package file to the specified directory with progress and logging
        /// </summary>
        /// <param name="path">OPV package</param>
        /// <param name="outputPath">Path to put files</param>
        /// <param name="progress">Percentage based reporter for overall package</param>
        /// <param name="log">Report on the progress of each file being written</param>
        public static void ExtractPackage(string path, string outputPath, IProgress<InstallProgressInfo> progress, IProgress<InstallLogInfo> log)
        {
            //Get archive stats
            FileInfo info = new FileInfo(path);
            long uncompressedSize = info.Length;
            long currentPosition = 0;

            //Open the archive
            using ZipArchive zipArchive = ZipFile.Open(path, ZipArchiveMode.Read);

            foreach (var entry in zipArchive.Entries)
            {
                //Only extract files - not directories
                if (!string.IsNullOrEmpty(entry.Name))
                {

                    //Track the position in the archive
                    currentPosition += entry.CompressedLength;

                    //Config the destination for extraction
                    var rootPath = Path.GetFullPath(outputPath);
                    if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        rootPath += Path.DirectorySeparatorChar;
                    var destinationFile = Path.GetFullPath(Path.Combine(rootPath, entry.FullName));
                    if (!destinationFile.StartsWith(rootPath, StringComparison.Ordinal))
                        throw new InvalidDataException($"Package entry {entry.FullName} is outside the output directory");
                    var destinationDirectory = Path.GetDirectoryName(destinationFile);

                    //Create directory if it doesn't already exist
                    if (!Directory.Exists(destinationDirectory))
                        Directory.CreateDirectory(destinationDirectory);

                    //Extract the file
                    entry.ExtractToFile(destinationFile, true);

                    //This is used to ensure that the file is properly overwritten when packages are upgraded using the same files as the latest versions
                    File.SetLastWriteTime(destinationFile, DateTime.Now);

                    //Log where in the process we are
                    var percentComplete = (int)((currentPosition / (float)uncompressedSize) * 100);
                    if (log != null) log.Report(new InstallLogInfo() { LogMessage = $"   Extracted {entry.FullName}", LogMessageType = LogMessageType.Information });
                    if (progress != null) progress.Report(new InstallProgressInfo() { UpdatePercentOnly = true, PercentComplete = percentComplete });

                }
            }

        }

    }
}
