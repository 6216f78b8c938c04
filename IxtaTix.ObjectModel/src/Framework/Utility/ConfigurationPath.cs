using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace IxtaTix.ObjectModel.Framework.Utility
{
	public static class ConfigurationPath
	{
        /// <summary>
        /// Determines where the Configurations are loaded from.
        /// Things like Languages, Attribute Definitions, and Configuration files
        /// are all stored here.
        /// 
        /// In Windows, this is located in the registry at KEY (HKEY_CURRENT_USER:Software\Classes\ZaldarenConfiguration.IxtaTix).
        /// 
        /// If KEY or SUBKEY are not present, defaults to MyDocuments\IxtaTix folder
        /// </summary>
        private const string KEY = @"Software\Classes\ZaldarenConfiguration.IxtaTix";
		private const string SUBKEY = @"ZaldarenPath";
		private static readonly string BaseDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + Path.DirectorySeparatorChar + "IxtaTix";

		/// <summary>
		/// Function returns the path to the temporary files folder.
		/// </summary>
		public static string TempFolder
		{
			get
			{
				string tempFolder = Path.GetTempPath();
				tempFolder = Path.Combine(tempFolder, "~ECTempFiles");

				if (!Directory.Exists(tempFolder))
					Directory.CreateDirectory(tempFolder);

				return tempFolder;
			}
		}

        /// <summary>
        /// Function gets a temp file name.
        /// </summary>
        /// <returns></returns>
        public static string GetTempFileName()
		{
			// Path.GetTempFileName creates an empty file in the system temp folder; only its name
			// is reused under TempFolder, and that file is left where it is.
			string tempFile = Path.GetTempFileName() + ".ixtaTixScratch";
			return Path.Combine(TempFolder, Path.GetFileName(tempFile));
		}

        /// <summary>
        /// Gets the directory to use for Project Packages.
        /// </summary>
        /// <param name="configurationName">Name of the configuration</param>
        /// <returns></returns>
        public static string GetPackageDirectory(string configurationName)
		{
			// ConfigPackageDirectory ends with a backslash; Path.Combine still joins correctly.
			string path = Path.Combine(ConfigPackageDirectory, configurationName);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}

		/// <summary>
		/// Gets/Sets the path to the content data folder
		/// N.B.  Only supported in Windows via the Registry
		/// </summary>
		public static string IxtaTixRoot
		{
			get
			{
				if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					// The key is opened writable; a missing key or SUBKEY falls back to the
					// documents folder.
					RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY, true);
					if (key != null && key.GetSubKeyNames().Contains(SUBKEY))
					{
						// The path is stored as the default (unnamed) value of SUBKEY; it is used
						// only if that directory exists.
						var data = key.OpenSubKey(SUBKEY).GetValue("");
						if (data != null && Directory.Exists(data.ToString()))
						{
							return data.ToString();
						}
					}
				}

				Directory.CreateDirectory(BaseDirectory);

				return BaseDirectory;
			}

			set
			{
				// Setting the default folder removes the registry entry, so the getter's default
				// applies.
				if (System.Environment.OSVersion.Platform == PlatformID.Win32NT && value == BaseDirectory)
				{
					DeleteZaldarenPathSubkey();
				}
				else if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					using (RegistryKey reg = Registry.CurrentUser.CreateSubKey(KEY))
					using (RegistryKey key = reg.CreateSubKey(SUBKEY))
					{
						//By default the first subkey is the default value within a Registry key
						//if a registry value is empty or it doesn't "Exist" it only because that value hasn't
						//been assigned yet.
						key.SetValue("", value);
					}
				}
			}
		}

        /// <summary>
        /// Method removes the designated path subkey from the registry
        /// </summary>
        public static void DeleteZaldarenPathSubkey()
		{
			if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				//This key should always exist if we're in this branch.  Should be removed.
				RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY, true);
				// OpenSubKey returns null when KEY is absent, in which case there is nothing to remove.
				if (key != null && key.GetSubKeyNames().Contains(SUBKEY))
				{
					//If this key is there, removed it.
					key.DeleteSubKey(SUBKEY);
				}
			}
		}

        /// <summary>
        /// The folder that contains the Db/Packages folders and works together with the Content folder.
        /// Defaults to MyDocuments\IxtaTix on Windows, but this can be set to something else by setting
        /// the root in ConfigurationPath.IxtaTixRoot (which in return is stored in the registry
        /// at KEY (HKEY_CURRENT_USER:Software\Classes\ZaldarenConfiguration.IxtaTix) SUBKEY)
        /// </summary>
        public static string ConfigurationRootFolder
		{
			get
			{
				// Each ConfigurationLoader.VersionDirectory gets its own subfolder, so
				// configurations for different versions are kept apart.
				var root = Path.Combine(IxtaTixRoot, ConfigurationLoader.VersionDirectory);
				Directory.CreateDirectory(root);
				return root;
			}
		}

        /// <summary>
        /// The current directory for all available .db4 configurations
        /// The root designated in ConfigurationPath.IxtaTixRoot
        /// </summary>
        public static string ConfigDirectory
		{
			get
			{
				var dbDir = Path.Combine(ConfigurationRootFolder, "DBs");

				if (!Directory.Exists(dbDir))
					Directory.CreateDirectory(dbDir);

				return dbDir + Path.DirectorySeparatorChar;
			}
		}

        /// <summary>
        /// The current directory for all Package folders
        /// The root is designated in ConfigurationPath.IxtaTixRoot
        /// </summary>
        public static string ConfigPackageDirectory
		{
			get
			{
				var packageDir = Path.Combine(ConfigurationRootFolder, "Packages");

				if (!Directory.Exists(packageDir))
					Directory.CreateDirectory(packageDir);

				return packageDir + Path.DirectorySeparatorChar;
			}
		}

		/// <summary>
		/// The Expanded configuration root folder.  This is the root folder for 
		/// content referenced from within a configuration that can only be found
		/// within the ~Configuration folder (i.e. images).  This is used in combination
		/// with the "GetExpandedConfgurationPath()" function.
		/// </summary>
		public static string ExpandedConfigurationRoot
		{
			get
			{
				//this is the filename of the Configuration object and it not the same as what is in FileName of Database which is used for temporary compilation
				return Path.GetDirectoryName(ConfigurationService.CurrentConfiguration.FileName);
			}
		}

        /// <summary>
        /// Function returns the fully expanded path for consumption by content from the current design/runtime configuration
        /// where forward slashes are replaced with back slashes, and the ExpandedConfigurationRootFolder is the root folder (i.e. \ receding slash removed)
        /// </summary>
        /// <param name="path">A relative path as written in design time</param>
        /// <returns>An absolute path useful for file system operations</returns>
		public static string GetExpandedConfigurationPath(string path)
		{
			// Leading separators are trimmed because Path.Combine would otherwise discard the root
			// for a rooted second argument: "/img/a.png" gives root\img\a.png.
			return Path.Combine(ExpandedConfigurationRoot, path.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar));
		}

		/// <summary>
		/// Deletes the temp folder and the Packages folder
		/// </summary>
		public static void DeleteTempFiles()
		{
			string tempDir = TempFolder;
			try
			{
				// Deletion failures, such as files in use, are ignored on purpose so cleanup goes
				// on.
				Directory.Delete(tempDir, true);
			}
			catch { }

			tempDir = ConfigPackageDirectory;
			try
			{
				Directory.Delete(tempDir, true);
			}
			catch { }

		}
	}
}
