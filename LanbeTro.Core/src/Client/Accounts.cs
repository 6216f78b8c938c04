using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using LanbeTro.Core.Security;
using System.Linq;

namespace LanbeTro.Core.Client
{
	/// <summary>
	/// Used to configure dependencies on cloud client for Spark
	/// </summary>
	public static class SparkDependencyServiceClient
	{
		/// <summary>
		/// These names are matched exactly against ReleaseName, so they must equal the server's
		/// release names character for character.
		/// </summary>
		private const string FontsReleaseName = "FontResources";
		private const string M2FirmwareReleaseName = "M2Resources";
		private const string MxFirmwareReleaseName = "iMXResources";
		private const string ColorTemplateConfigsReleaseName = "Color Template Configs";

		/// <summary>
		/// Indicates a user has cancelled the action being taken
		/// </summary>
		public static bool CancelRequested { get; set; }

		/// <summary>
		/// Collection of name to release DTOs
		/// </summary>
		private static Dictionary<string, DataTransferObjects.ReleaseDTO> ReleaseDependencies { get; } = new Dictionary<string, DataTransferObjects.ReleaseDTO>();

		/// <summary>
		/// The release DTO for colors
		/// </summary>
		private static DataTransferObjects.ReleaseDTO TemplateConfigsReleaseDto
		{
			get
			{
				return GetDependencyRelease(SparkDependencyReleaseType.ColorTemplateConfigs);
			}
		}

		/// <summary>
		/// Returns a list of downloadable items and their status
		/// </summary>
		public static List<DownloadItem> DownloadList { get; } = new List<DownloadItem>();

		/// <summary>
		/// Loads the dependencies from file list <see cref="DownloadSelectedDependencies"/> and <see cref="DownloadList"/>
		/// </summary>
		public static void LoadDependenciesLookup(Guid releaseID, string pathToIxtaTix)
		{
			// Dependency metadata lives in {pathToIxtaTix}\Binaries, one
			// "<ReleaseName>.release.json" file per dependency.
			var pathTo = System.IO.Path.Combine(pathToIxtaTix, "Binaries");
			// The list is rebuilt from scratch on every call, but ReleaseDependencies is not
			// cleared, so entries from earlier calls remain.
			DownloadList.Clear();
			try
			{
				// The token lasts 15 minutes from local time; DownloadReleaseContents requests a
				// fresh one before downloading.
				var release = SparkAccountClient.SharedSparkClient.GetDownloadToken(releaseID, DateTime.Now.AddMinutes(15));
				foreach (var item in release.Dependencies)
				{
					System.IO.Directory.CreateDirectory(pathTo);

					var path = GetPathWithinFolder(pathTo, item.ReleaseName + ".release.json");
					// A release name that would resolve outside the Binaries folder is skipped
					// rather than written.
					if (path == null) continue;
					var existingVersion = System.IO.File.Exists(path) ? Newtonsoft.Json.JsonConvert.DeserializeObject<DataTransferObjects.ReleaseDTO>(System.IO.File.ReadAllText(path)) : null;

					var downloadItem = new DownloadItem();
					// A cached file with the same ReleaseID is reused as is; any other ID, or no
					// file, replaces the cache with the server's copy.
					if (existingVersion?.ReleaseID == item.ReleaseID)
					{
						ReleaseDependencies[existingVersion.ReleaseName] = existingVersion;
						downloadItem.ReleaseType = GetDependencyReleaseType(existingVersion);
					}
					else
					{
						System.IO.File.WriteAllText(path, Newtonsoft.Json.JsonConvert.SerializeObject(item));
						ReleaseDependencies[item.ReleaseName] = item;
						downloadItem.ReleaseType = GetDependencyReleaseType(item);
					}

					downloadItem.IsDownloaded = false;
					DownloadList.Add(downloadItem);
				}
			}
			catch
			{
				// When the server call or a local write fails, the cached *.release.json files are
				// the fallback, so the list can still be filled offline.
				try
				{
					var filesUsed = System.IO.Directory.GetFiles(pathTo, "*.release.json");
					foreach (var file in filesUsed)
					{
						// An unreadable or malformed cache file is skipped so the other files
						// still load.
						try
						{
							var release = Newtonsoft.Json.JsonConvert.DeserializeObject<DataTransferObjects.ReleaseDTO>(System.IO.File.ReadAllText(file));
							ReleaseDependencies[release.ReleaseName] = release;

							var downloadItem = new DownloadItem { ReleaseType = GetDependencyReleaseType(release), IsDownloaded = false };
							DownloadList.Add(downloadItem);
						}
						catch
						{ }
					}
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Downloads dependencies to the selected folder, see <see cref="LoadDependenciesLookup(Guid, string)"/> to setup the dependencies
		/// </summary>
		/// <param name="pathToIxtaTix">The local folder to download to (The Root of IxtaTix)</param>
		/// <returns>Whether or not the download completed</returns>
		public static bool DownloadSelectedDependencies(string pathToIxtaTix, List<DownloadItem> itemList, IProgress<Framework.ProgressStatusInfo> progress)
		{
			// Resets any earlier cancel so a new run starts; DownloadReleaseContents resets it
			// again for each item.
			CancelRequested = false;
			bool success = true;

			// Get release information
			var fontsRelease = TemplateConfigsReleaseDto;

			// Get our path to check for release information
			var pathTo = System.IO.Path.Combine(pathToIxtaTix, "Binaries");

			// Provide basic progress change
			progress.Report(new Framework.ProgressStatusInfo() { Description = "Preparing to Download..." });

			// Any exception from a single item ends the whole run with false, even if earlier
			// items finished.
			try
			{
				// Iterate each file to download
				foreach (var item in itemList)
				{
					// Respect cancel calls
					if (CancelRequested) break;

					// Only update files which are not updated
					if (!item.IsDownloaded)
					{
						// Only ColorTemplateConfigs and M2Firmware are handled; other types are
						// left with IsDownloaded false while success stays unchanged.
						switch (item.ReleaseType)
						{
							case SparkDependencyReleaseType.ColorTemplateConfigs:
								// The template release comes from the lookup by type, which yields
								// an empty ReleaseDTO when none was loaded.
								item.IsDownloaded = DownloadReleaseContents(pathTo, fontsRelease, item.Filter, progress);
								success &= item.IsDownloaded; // If already false, keep it, if not true, mark as false
								break;
							case SparkDependencyReleaseType.M2Firmware:
								// Throws KeyNotFoundException if LoadDependenciesLookup never
								// stored this release name, which the outer catch turns into
								// false.
								item.IsDownloaded = DownloadReleaseContents(pathTo, ReleaseDependencies[GetDependencyReleaseName(item.ReleaseType)], null, progress);
								success &= item.IsDownloaded; // If already false, keep it, if not true, mark as false
								break;
						}
					}
				}
			}
			catch
			{
				return false;
			}

			return success;
		}

		/// <summary>
		/// Downloads a release's contents to the selected folders
		/// </summary>
		/// <param name="pathToBinaries">The path to where we are downloading, this is normally {pvRoot}/Binaries/</param>
		/// <param name="release">The release being downloaded</param>
		/// <param name="filter">A filter to use to narrow down what to download</param>
		/// <param name="progress">A container for general progress</param>
		/// <returns>Whether or not the download succeeded</returns>
		private static bool DownloadReleaseContents(string pathToBinaries, DataTransferObjects.ReleaseDTO release, string filter = null, IProgress<Framework.ProgressStatusInfo> progress = null)
		{
			CancelRequested = false;
			string uniqueTempFile = null;
			string uniqueTempSuffix = "temp";
			try
			{
				// See if we need to refresh our token
				release = SparkAccountClient.SharedSparkClient.GetDownloadToken(release.ReleaseID, DateTime.Now.AddMinutes(15));

				// Calculate our size to download
				long totalSize = 0;
				// If every entry reports zero size, the release total is used and the filter is
				// ignored, so percentages may never reach 100.
				if (release.Contents.All(x => x.SizeInBytes == 0))
				{
					// No file sizes have been provided so we cannot accurately calculate the download, use the release total size instead
					totalSize = release.SizeInBytes;
				}
				else
				{
					foreach (var item in release.Contents)
					{
						// A content entry with a null Path throws here once a filter is set.
						if (string.IsNullOrEmpty(filter) || (!string.IsNullOrEmpty(filter) && item.Path.Contains(filter)))
						{
							totalSize += item.SizeInBytes;
						}
					}
				}

				// Create our reusable client
				var client = new System.Net.WebClient();

				// Iterate each download item
				var bytesRead = 0;
				foreach (var item in release.Contents)
				{
					// Monitor for cancel requests
					if (CancelRequested) return false;

					// Same filter as the size loop, so bytesRead and totalSize count the same
					// files.
					if (string.IsNullOrEmpty(filter) || !String.IsNullOrEmpty(filter) && item.Path.Contains(filter))
					{
						// Determine the file we are going to be writing to
						var targetFile = GetPathWithinFolder(Path.Combine(pathToBinaries, release.ReleaseID.ToString()), item.Path);
						// A content path leading out of {Binaries}\{ReleaseID} aborts the release;
						// the catch then removes files already written.
						if (targetFile == null)
						{
							throw new InvalidDataException("Release content path is outside of the release folder.");
						}
						// The final file is deleted before downloading, so a failed or cancelled
						// download leaves no stale copy under the final name.
						uniqueTempFile = targetFile;
						if (File.Exists(uniqueTempFile))
						{
							File.Delete(uniqueTempFile);
						}

						// Determine the file we are going to be writing to
						uniqueTempFile = targetFile + uniqueTempSuffix;
						if (File.Exists(uniqueTempFile))
						{
							File.Delete(uniqueTempFile);
						}

						// Open stream and actual file we will write
						var stream = client.OpenRead(item.DownloadToken);
						// Reset per file, but bytesRead runs across the whole release, so progress
						// is overall rather than per file.
						var percentageAmount = 0;

						// Ensure our folder structure is setup, this is being called each time to ensure the application is interaction is safe
						Directory.CreateDirectory(Path.GetDirectoryName(uniqueTempFile));

						// Begin writing files
						using (stream)
						using (var file = new System.IO.FileStream(uniqueTempFile, System.IO.FileMode.Create))
						{
							var count = 0;
							// The buffer is 64 KB, so progress updates at most once per 65536
							// bytes read.
							var read = new byte[1024 * 64]; // Hardcoded to 64k chunk read/writes

							// Read in the entire stream of data and commit it out to the specfied file
							while ((count = stream.Read(read, 0, read.Length)) > 0)
							{
								// Respect cancel calls
								if (CancelRequested) return false;

								// bytesRead is an int, so it overflows once a release passes about
								// 2 GB in total.
								file.Write(read, 0, count);
								bytesRead += count;

								// Report our data progress
								var percentage = (int)(((float)bytesRead / totalSize) * 100);
								if (percentage != percentageAmount)
								{
									string description = $"Downloading {GetDependencyReleaseType(release)}...";
									if (progress != null)
									{
										// The Substring removes the last three characters, turning
										// "Downloading X..." into "Downloading X: 25% Complete".
										progress.Report(new Framework.ProgressStatusInfo() { Description = $"{description.Substring(0, description.Length - 3)}: {percentage}% Complete", Percent = percentage });
									}
								}
								percentageAmount = percentage;
							}

							// Ensure our size meets our incoming item
							if (item.SizeInBytes > 0 && item.SizeInBytes != file.Length)
							{
								// A size mismatch catches a read cut short; the finally block
								// deletes the temp file.
								return false;
							}

							// Verify our hash since our size matches
							if (!string.IsNullOrEmpty(item.Hash))
							{
								// Return the reader to the start of the file for verification
								file.Seek(0, SeekOrigin.Begin);

								// Ensure our hash matches
								if (!SecurityUtilities.VerifyMD5Hex(file, item.Hash))
								{
									return false;
								}
							}
						}

						// Move the temp file to its final name
						string tempOutputName = uniqueTempFile.Substring(0, uniqueTempFile.Length - uniqueTempSuffix.Length);
						System.IO.File.Move(uniqueTempFile, tempOutputName);
					}
				}
				// After the last Move uniqueTempFile still ends in "temp" but no longer exists;
				// File.Delete does not throw for a missing file.
				if (!string.IsNullOrEmpty(uniqueTempFile) && uniqueTempFile.Contains(uniqueTempSuffix))
				{
					File.Delete(uniqueTempFile);
				}

			}
			catch
			{
				// Attempt cleanup on any and all errors
				if (release != null)
				{
					// Removes every final file matching the filter, including ones fully
					// downloaded before the failure.
					foreach (var item in release.Contents)
					{
						if (string.IsNullOrEmpty(filter) || (!String.IsNullOrEmpty(filter) && item.Path.Contains(filter)))
						{
							// Determine the file we are going to be writing to
							uniqueTempFile = GetPathWithinFolder(Path.Combine(pathToBinaries, release.ReleaseID.ToString()), item.Path);
							if (uniqueTempFile != null && File.Exists(uniqueTempFile))
							{
								File.Delete(uniqueTempFile);
							}
						}
					}
				}

				// Return our false result
				return false;
			}
			finally
			{
				// Ensure the temp file is cleaned up
				if (!string.IsNullOrEmpty(uniqueTempFile) && uniqueTempFile.Contains(uniqueTempSuffix))
				{
					File.Delete(uniqueTempFile);
				}
			}

			// Return our successful result
			return true;
		}

		/// <summary>
		/// Combines a folder with a relative path, returning null when the result would lie outside of the folder
		/// </summary>
		/// <param name="folder">The folder the path must stay within</param>
		/// <param name="relativePath">The relative path to combine</param>
		/// <returns>The combined path, or null if it is outside of the folder</returns>
		private static string GetPathWithinFolder(string folder, string relativePath)
		{
			// Null means "reject"; callers skip the entry or treat it as a path outside the
			// folder.
			if (relativePath == null) return null;
			var combined = Path.Combine(folder, relativePath);
			// The trailing separator stops a sibling such as "Binaries2" from passing a prefix
			// check against "Binaries".
			var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			var full = Path.GetFullPath(combined);
			// Returns the combined path unresolved, not the full path; the comparison ignores
			// case, as Windows paths do.
			return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? combined : null;
		}

		/// <summary>
		/// Get the dependency item for the selected release type
		/// </summary>
		/// <param name="type">The type of release being requested</param>
		/// <returns>The release DTO</returns>
		private static DataTransferObjects.ReleaseDTO GetDependencyRelease(SparkDependencyReleaseType type)
		{
			foreach (var item in ReleaseDependencies)
			{
				if (GetDependencyReleaseType(item.Value) == type)
				{
					return item.Value;
				}
			}
			// Never null: when no match is found, callers get an empty ReleaseDTO with an empty
			// ReleaseID.
			return new DataTransferObjects.ReleaseDTO();
		}

		/// <summary>
		/// Gets the release type from the selected release
		/// </summary>
		/// <param name="release">The release being requested</param>
		/// <returns>The release type based on the release name passed</returns>
		private static SparkDependencyReleaseType GetDependencyReleaseType(DataTransferObjects.ReleaseDTO release)
		{
			// Fonts and iMX names are not mapped here and come back as Unknown.
			switch (release.ReleaseName)
			{
				case M2FirmwareReleaseName:
					return SparkDependencyReleaseType.M2Firmware;
				case ColorTemplateConfigsReleaseName:
					return SparkDependencyReleaseType.ColorTemplateConfigs;
				default:
					return SparkDependencyReleaseType.Unknown;
			}
		}

		/// <summary>
		/// Gets the proper release's name from the release type
		/// </summary>
		/// <param name="releaseType">The release type being requested</param>
		/// <returns>The release name based on the type passed</returns>
		private static string GetDependencyReleaseName(SparkDependencyReleaseType releaseType)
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
	}
	/// <summary>
	/// An item being downloaded
	/// </summary>
	public class DownloadItem
    {
		/// <summary>
		/// The type of release being downloaded
		/// </summary>
		public SparkDependencyReleaseType ReleaseType { get; set; }

		/// <summary>
		/// A filter for files being downloaded
		/// </summary>
		public string Filter { get; set; }

		/// <summary>
		/// Indicates whether this item has been downloaded
		/// </summary>
		public bool IsDownloaded { get; set; }
	}
}
