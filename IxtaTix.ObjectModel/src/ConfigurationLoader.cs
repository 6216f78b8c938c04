/*
 * Lists, loads, saves and deletes configurations. A configuration is stored either as one zip
 * package with the "zaldarenConfig" extension or as a project folder of loose files.
 * LoadConfigurationInfo opens a package through OpenConnection, or reads the project file
 * directly. It reads ConfigurationInfo.xml through RetrieveFileData, which runs UpgradeEngine on
 * the bytes, and wraps the result in a ConfigurationRoot. SaveConfig serializes each section in
 * turn, either into a ".partial" package that replaces the target file once everything is written,
 * or as loose files whose ".temp" backups are restored if saving fails. Recent-file lists persist
 * through application settings.
 */
using IxtaTix.ObjectModel.CANbusInformation;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace IxtaTix.ObjectModel
{
  internal static class ConfigurationLoader
  {
    /// <summary>
    /// Entry name inside a package, and path relative to the configuration root for a project; the
    /// loader reads it and SaveConfig writes it last.
    /// </summary>
    internal const string ConfigInfoPath = "ConfigurationInfo/ConfigurationInfo.xml";
    internal const string ResourcesPrefix = "Resources/";
    internal const string FileExtension = "zaldarenConfig";
    public const string ProjectFileExtension = ".pvproject";
    /// <summary>
    /// Suffix for a backup made by the loose-file StoreFile before it overwrites a file; SaveConfig
    /// deletes these backups on success or moves them back on failure.
    /// </summary>
    private const string SaveFileExtension = ".temp";
    /// <summary>
    /// Suffix of a package while it is being written; paths containing it are left out of the
    /// recent list, and every such file is deleted before the next save.
    /// </summary>
    internal const string PartialExtension = ".partial";

    public static string VersionDirectory
    {
      // Built from the executing assembly's major version only, so version 3.2 gives "Version 3".
      get { return string.Format("Version {0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major); }
    }

    /// <summary>
    /// Keeps the order stored in settings and skips paths that no longer exist or contain
    /// ".partial" anywhere in the path.
    /// </summary>
    internal static List<ConfigurationItem> GetConfigurationRecentNames()
    {
      List<ConfigurationItem> configurationList = new List<ConfigurationItem>();

      foreach (string recentItem in Properties.Settings.Default.RecentConfigurations)
      {
        if (File.Exists(recentItem) && !recentItem.Contains(PartialExtension))
        {
          configurationList.Add(new ConfigurationItem { Name = Path.GetFileNameWithoutExtension(recentItem), Path = recentItem });
        }
      }
      return configurationList;
    }

    internal static List<ConfigurationItem> GetConfigurationNames()
    {
      List<ConfigurationItem> configurationList = new List<ConfigurationItem>();

      var configDir = new DirectoryInfo(Framework.Utility.ConfigurationPath.ConfigDirectory);
      foreach (var item in configDir.GetFiles("*." + FileExtension))
      {
        configurationList.Add(new ConfigurationItem { Name = Path.GetFileNameWithoutExtension(item.Name), Path = item.FullName });
      }

      // Sorted by full path, not display name, unlike the template list below.
      configurationList.Sort((item1, item2) => item1.Path.CompareTo(item2.Path));

      return configurationList;
    }

    /// <summary>
    /// Builds one item per HardwareDefinitionBase.ConfigFiles entry: Path holds the dictionary key,
    /// and FilePath holds the on-disk file of the baseline object. An entry counts as custom when
    /// its exact runtime type is not HardwareBaseline, so a subclass of HardwareBaseline also
    /// counts as custom.
    /// </summary>
    internal static List<ConfigurationItem> GetConfigurationTemplateNames()
    {
      List<ConfigurationItem> templateList = new List<ConfigurationItem>();

      foreach (var item in HardwareDefinitionBase.ConfigFiles)
      {
        templateList.Add(new ConfigurationItem
        {
          Name = Path.GetFileNameWithoutExtension(item.Key),
          IsTemplateConfig = true,
          Path = item.Key,
          IsCustomTemplateConfig = item.Value.GetType() != typeof(HardwareBaseline),
          FilePath = item.Value.FilePath
        });
      }

      templateList.Sort((item1, item2) => item1.Name.CompareTo(item2.Name));

      return templateList;
    }

    /// <summary>
    /// Exceptions go to ExceptionHandler and are not rethrown, so the caller gets null if loading
    /// fails before deserialization, or a partly set-up root if it fails later. The package opened
    /// here is always disposed in the finally block.
    /// </summary>
    internal static ConfigurationRoot LoadConfigurationInfo(ConfigurationItem configItem)
    {
      ConfigurationRoot root = null;
      ConfigurationPackage config = null;

      try
      {
        // For templates, the baseline whose key matches the file name of FilePath gets its bytes
        // refreshed from disk, so OpenConnection below reads current data. If the file is missing
        // and no bytes are cached, an empty root carrying only the name is built and
        // deserialization is skipped.
        if (configItem.IsTemplateConfig)
        {
          foreach (var item in HardwareDefinitionBase.ConfigFiles)
          {
            if (item.Key == Path.GetFileName(configItem.FilePath))
            {
              if (File.Exists(configItem.FilePath))
              {
                item.Value.FileData = File.ReadAllBytes(configItem.FilePath);
                break;
              }
              else if (item.Value.FileData == null)
              {
                root = new ConfigurationRoot(new ConfigurationInfo { ConfigurationName = Path.GetFileNameWithoutExtension(item.Key) });
                break;
              }
            }
          }
        }

        if (root == null)
        {
          byte[] fileData = null;
          // The root file of a project is the ConfigurationInfo copy that SaveConfig writes to
          // FileName, so it is deserialized as it is, without RetrieveFileData and so without
          // upgrades.
          if (configItem.IsProjectConfiguration)
          {
            fileData = File.ReadAllBytes(configItem.Path);
          }
          else
          {
            config = OpenConnection(configItem);

            // OpenConnection returns null only after a FileFormatException; any other opening
            // error reaches the catch below.
            if (config == null)
            {
              throw new FileFormatException(string.Format("File format error: {0}", configItem));
            }

            // A non-null package makes RetrieveFileData read the archive entry, not a loose file.
            fileData = RetrieveFileData(ConfigInfoPath, config);
          }
          if (fileData != null)
          {
            using (var stream = new MemoryStream(fileData))
            {
              var serializer = new EntityDataSerializer(SerializerFormats.ConfigToolFormat);              
              root = new ConfigurationRoot(serializer.DeserializeEntity<ConfigurationInfo>(stream));
            }
          }
        }
        // Templates and read-only items are marked BASELINE and linked to the hardware baseline
        // kept under their path; all other configurations are EDITABLE.
        if (configItem.IsTemplateConfig || configItem.IsReadOnly)
        {
          // Matches on Path, which for template items is the dictionary key; a read-only item
          // whose path equals no key stays BASELINE but has no LoadedFromBaseline.
          foreach (var item in HardwareDefinitionBase.ConfigFiles)
          {
            if (item.Key == configItem.Path)
            {
              root.LoadedFromBaseline = item.Value;
            }
          }
          root.ConfigStatus = ConfigurationStatus.BASELINE;
        }
        else
        {
          root.ConfigStatus = ConfigurationStatus.EDITABLE;
        }

        // For templates this is the key name, not a disk path.
        root.ConfigurationInformation.FileName = configItem.Path;
      }
      catch (Exception ex)
      {
        Framework.Utility.ExceptionHandler.HandleException(ex);
      }
      finally
      {
        if (config != null)
        {
          config.Dispose();
        }
      }

      return root;
    }

    /// <summary>
    /// A template whose Path is a ConfigFiles key is read from its cached FileData in memory.
    /// Anything else is opened from disk after its read-only attribute is cleared. FileMode.Open
    /// throws if the file is missing, and only FileFormatException is turned into null.
    /// </summary>
    internal static ConfigurationPackage OpenConnection(ConfigurationItem config)
    {
      try
      {
        var configPackage = new ConfigurationPackage();
        foreach (var item in HardwareDefinitionBase.ConfigFiles)
        {
          if (item.Key == config.Path && config.IsTemplateConfig)
          {
            configPackage.Stream = new MemoryStream(item.Value.FileData);
            configPackage.Archive = new ZipArchive(configPackage.Stream, ZipArchiveMode.Read);
            return configPackage;
          }
        }

        var path = config.Path;
        if (File.Exists(path))
          File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);

        configPackage.Stream = new FileStream(path, FileMode.Open);
        configPackage.Archive = new ZipArchive(configPackage.Stream, ZipArchiveMode.Read);
        return configPackage;
      }
      catch (FileFormatException)
      {
        return null;
      }
    }

    /// <summary>
    /// Used by SaveConfig on the ".partial" path. The file is created if absent and opened for a
    /// fresh zip archive in Create mode, after any read-only attribute is cleared.
    /// </summary>
    internal static ConfigurationPackage CreateConnection(ConfigurationItem config)
    {
      try
      {
        var configPackage = new ConfigurationPackage();
        var path = config.Path;
        if (File.Exists(path))
          File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);

        configPackage.Stream = new FileStream(path, FileMode.OpenOrCreate);
        configPackage.Archive = new ZipArchive(configPackage.Stream, ZipArchiveMode.Create);
        return configPackage;
      }
      catch (FileFormatException)
      {
        return null;
      }
    }

    /// <summary>
    /// Reads a file from the package or the project folder and applies any version upgrades to it.
    /// </summary>
    /// <param name="path">filename of config to read</param>
    /// <param name="package">container of the config data</param>
    /// <returns>Upgraded file data</returns>
    public static byte[] RetrieveFileData(string path, ConfigurationPackage package)
    {
      byte[] data = null;

      // A null package is accepted only when the current configuration is a project; the path is
      // then expanded against the project folder. For a package configuration, a null package
      // fails on the Archive access below.
      if (package == null && ConfigurationService.CurrentConfiguration.ConfigurationInformation.IsProjectConfiguration)
      {
        data = File.ReadAllBytes(Framework.Utility.ConfigurationPath.GetExpandedConfigurationPath(path));
      }
      else
      {
        var fileEntry = package.Archive.GetEntry(path);
        if (fileEntry != null)
        {
          using (Stream stream = fileEntry.Open())
          {
            // Reads exactly the entry's uncompressed length, cast to int.
            data = new BinaryReader(stream).ReadBytes((int)fileEntry.Length);
          }
        }
        else
        {
          // A missing entry gives an empty array, which is still passed through UpgradeEngine.
          data = new byte[0];
        }
      }

      return UpgradeEngine.ExecuteUpgrade(path, data);
    }

    /// <summary>
    /// Each call adds a new entry. A Create-mode ZipArchive allows only one open entry stream at a
    /// time, so the using block closes this one before the next call.
    /// </summary>
    public static void StoreFile(string path, byte[] data, ConfigurationPackage package)
    {
      using (var compressionStream = package.Archive.CreateEntry(path).Open())
      {
        compressionStream.Write(data, 0, data.Length);
      }
    }

    /// <summary>
    /// Writes one loose project file and keeps a backup. For example, an existing
    /// "Gauge/GaugeApp.xml" is first moved to "Gauge/GaugeApp.xml.temp", replacing any older
    /// backup. The new bytes are written, and the backup path is recorded in tempFiles for
    /// SaveConfig to delete or restore.
    /// </summary>
    public static void StoreFile(string path, byte[] data, List<string> tempFiles)
    {
      if (data == null)
      {
        throw new ArgumentNullException("data");
      }

      var saveFilePath = path + SaveFileExtension;
      if (File.Exists(path))
      {
        if (File.Exists(saveFilePath))
        {
          File.Delete(saveFilePath);
        }

        File.Move(path, saveFilePath);
      }

      // Creates missing parent folders so that new sections and resources can be written into a
      // fresh project folder.
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      File.WriteAllBytes(path, data);

      // Only a backup that was actually made is recorded; a brand-new file adds nothing.
      if (File.Exists(saveFilePath))
      {
        tempFiles.Add(saveFilePath);
      }
    }

    /// <summary>
    /// Section order is binary resources, culture, CAN, gauge, device, programming and finally
    /// ConfigurationInfo. Each section is timed to the console. On failure the cleanup in the catch
    /// block runs and the exception is rethrown, so HasChanged stays set.
    /// </summary>
    public static void SaveConfig(ConfigurationRoot configuration)
    {
      var sw = new System.Diagnostics.Stopwatch();
      sw.Start();
      List<string> tempFiles = new List<string>();

      // Deletes every ".partial" file in the target's folder, not only the one for this
      // configuration.
      RemoveLingeringPartialFiles(configuration.ConfigurationInformation.FileName);

      ConfigurationPackage config = null;
      try
      {
        // A new identifier on every save: 128 bytes, of which the first 16 come from a new GUID
        // and the rest stay zero.
        configuration.ConfigurationInformation.UniqueIdentifier = new byte[128];
        var guid = Guid.NewGuid();
        guid.ToByteArray().CopyTo(configuration.ConfigurationInformation.UniqueIdentifier, 0);

        if (configuration.ConfigurationInformation.IsProjectConfiguration)
        {
          // Every existing resource file is listed first. Resources rewritten below are taken off
          // the list, so the ones left over are deleted after a successful save.
          var resourcePath = Framework.Utility.ConfigurationPath.GetExpandedConfigurationPath("Resources");
          if (Directory.Exists(resourcePath))
          {
            tempFiles.AddRange(Directory.GetFiles(resourcePath));
          }
        }
        else
        {
          // The package is written beside the target as "<FileName>.partial"; the real file is
          // untouched until MoveToFinalFileName.
          config = CreateConnection(new ConfigurationItem { Path = (configuration.ConfigurationInformation.FileName + PartialExtension) });
        }

        // Save Binary data.
        var stopwatch = new System.Diagnostics.Stopwatch();
        stopwatch.Start();
        foreach (var item in BinaryFileManager.Current.GetSaveFilesList())
        {
          if (configuration.ConfigurationInformation.IsProjectConfiguration)
          {
            var path = Framework.Utility.ConfigurationPath.GetExpandedConfigurationPath(Path.Combine("Resources", item.PathWithExtension));
            // Taken off the delete list before StoreFile, which may then add this file's own
            // ".temp" backup.
            tempFiles.Remove(path);
            StoreFile(path, item.Data, tempFiles);
          }
          else
          {
            // Inside a package the entry uses item.Path under "Resources/", while the project
            // branch uses item.PathWithExtension.
            StoreFile(ResourcesPrefix + (item).Path, item.Data, config);
          }
        }
        stopwatch.Stop();
        Console.WriteLine("Save Binary Cache " + stopwatch.ElapsedMilliseconds);

        // Save the Culture Data
        stopwatch.Restart();
        using (var stream = new EntityDataSerializer(SerializerFormats.ConfigToolFormat).SerializeEntity(configuration.CultureConfiguration))
        {
          if (configuration.ConfigurationInformation.IsProjectConfiguration)
          {
            StoreFile(Framework.Utility.ConfigurationPath.GetExpandedConfigurationPath("CultureConfiguration/CultureConfiguration.xml"), stream.ToArray(), tempFiles);
          }
          else
          {
            StoreFile("CultureConfiguration/CultureConfiguration.xml", stream.ToArray(), config);
          }
        }
        stopwatch.Stop();
        Console.WriteLine("Save Culture Configuration " + stopwatch.ElapsedMilliseconds);

        // Save the CAN Data
        stopwatch.Restart();
        using (var stream = new EntityDataSerializer(SerializerFormats.ConfigToolFormat).SerializeEntity(configuration.CANConfiguration))
        {
          if (configuration.ConfigurationInformation.IsProjectConfiguration)
          {
            StoreFile(Framework.Utility.ConfigurationPath.GetExpandedConfigurationPath(CANConfiguration.CANConfigFilePath), stream.ToArray(), tempFiles);
          }
          else
          {
            StoreFile(CANConfiguration.CANConfigFilePath, stream.ToArray(), config);
          }
        }
        stopwatch.Stop();
        Console.WriteLine("Save Device Configuration " + stopwatch.ElapsedMilliseconds);

        //  Save the Gauge data
        stopwatch.Restart();
        using (var stream = new EntityDataSerializer(SerializerFormats.ConfigToolFormat).SerializeEntity(configuration.GaugeAppConfiguration))
        {
          if (configuration.ConfigurationInformation.IsProjectConfiguration)
          {
            StoreFile(Framework.Utility.ConfigurationPath.GetExpandedConfigurationPath("GaugeAppConfiguration/GaugeApp.xml"), stream.ToArray(), tempFiles);
          }
          else
          {
            StoreFile("GaugeAppConfiguration/GaugeApp.xml", stream.ToArray(), config);
          }
        }
        stopwatch.Stop();
        Console.WriteLine("Save Gauge Configuration Data " + stopwatch.ElapsedMilliseconds);

        // Save the Device data
        stopwatch.Restart();
        using (var stream = new EntityDataSerializer(SerializerFormats.ConfigToolFormat).SerializeEntity(configuration.DeviceConfiguration))
        {
          if (configuration.ConfigurationInformation.IsProjectConfiguration)
          {
            StoreFile(Framework.Utility.ConfigurationPath.GetExpandedConfigurationPath(DeviceConfiguration.DeviceConfigurationPath), stream.ToArray(), tempFiles);
          }
          else
          {
            StoreFile(DeviceConfiguration.DeviceConfigurationPath, stream.ToArray(), config);
          }
        }
        stopwatch.Stop();
        Console.WriteLine("Save Device Configuration " + stopwatch.ElapsedMilliseconds);

        // Save the Programming data
        stopwatch.Restart();
        using (var stream = new EntityDataSerializer(SerializerFormats.ConfigToolFormat).SerializeEntity(configuration.ProgrammingConfiguration))
        {
          if (configuration.ConfigurationInformation.IsProjectConfiguration)
          {
            StoreFile(Framework.Utility.ConfigurationPath.GetExpandedConfigurationPath("ProgrammingConfiguration/ProgrammingConfiguration.xml"), stream.ToArray(), tempFiles);
          }
          else
          {
            StoreFile("ProgrammingConfiguration/ProgrammingConfiguration.xml", stream.ToArray(), config);
          }
        }
        stopwatch.Stop();
        Console.WriteLine("Save Programming Configuration " + stopwatch.ElapsedMilliseconds);

        // Save configuration info
        stopwatch.Restart();
        // Written last so that the root file of a project or package appears only after the other
        // sections. In a package, the extra entry is named after the file plus ".pvproject", e.g.
        // "C:\Cfg\Truck.zaldarenConfig" gives "Truck.pvproject".
        using (var stream = new EntityDataSerializer(SerializerFormats.ConfigToolFormat).SerializeEntity(configuration.ConfigurationInformation))
        {
          if (configuration.ConfigurationInformation.IsProjectConfiguration)
          {
            // Save a copy at the root of the project.
            StoreFile(configuration.FileName, stream.ToArray(), tempFiles);
            StoreFile(Framework.Utility.ConfigurationPath.GetExpandedConfigurationPath(ConfigInfoPath), stream.ToArray(), tempFiles);
          }
          else
          {
            StoreFile(Path.GetFileNameWithoutExtension(configuration.FileName) + ProjectFileExtension, stream.ToArray(), config);
            StoreFile(ConfigInfoPath, stream.ToArray(), config);
          }
        }
        stopwatch.Stop();
        Console.WriteLine("Save Configuration Info " + stopwatch.ElapsedMilliseconds);

        // Disposing the Create-mode archive writes the zip directory and releases the file handle,
        // which the move to the final name needs.
        if (config != null)
          config.Dispose();

        // Records the final name, never the ".partial" one.
        AddRecent(configuration.ConfigurationInformation.FileName);

        // Once we are successful remove the partial extension.
        if (!configuration.ConfigurationInformation.IsProjectConfiguration)
        {
          MoveToFinalFileName(configuration.ConfigurationInformation.FileName + PartialExtension);
        }
      }
      catch (Exception)
      {
        if (config != null)
        {
          config.Dispose();
          // The user's file is only replaced by MoveToFinalFileName, so on failure it is kept and
          // just the unfinished ".partial" file goes.
          string partialPath = configuration.ConfigurationInformation.FileName + PartialExtension;
          if (File.Exists(partialPath))
          {
            File.Delete(partialPath);
          }
        }
        else if (configuration.ConfigurationInformation.IsProjectConfiguration)
        {
          // On a failed project save, each ".temp" backup is moved back over its original, for
          // example "GaugeApp.xml.temp" back to "GaugeApp.xml". Old resources that were listed but
          // never backed up are also in this list; they are still in place and are left as they are.
          foreach (var file in tempFiles.Where(f => f.EndsWith(SaveFileExtension)))
          {
            var originalFile = file.Replace(SaveFileExtension, "");
            if (File.Exists(originalFile))
            {
              File.Delete(originalFile);
            }
            File.Move(file, originalFile);
          }
        }
        // Rethrows the original exception after cleanup, so callers still see the failure.
        throw;
      }
      // Reached only on success: removes the ".temp" backups and the old resource files that were
      // not rewritten.
      foreach (var file in tempFiles)
      {
        File.Delete(file);
      }

      EntityBase.HasChanged = false;
      sw.Stop();
      Console.WriteLine("Save Configuration " + sw.ElapsedMilliseconds);
    }

    /// <summary>
    /// Removes all ".partial" files in the folder of fileName, including leftovers from other
    /// configurations.
    /// </summary>
    private static void RemoveLingeringPartialFiles(string fileName)
    {
      var lingeringPartials = Directory.GetFiles(Path.GetDirectoryName(fileName), "*" + PartialExtension);
      foreach(var parial in lingeringPartials)
      {
        File.Delete(parial);
      }
    }

    /// <summary>
    /// Names without ".partial" are left as they are.
    /// </summary>
    private static void MoveToFinalFileName(string filePathWithPartial)
    {
      if (filePathWithPartial.Contains(PartialExtension))
      {
        // ChangeExtension with null strips only the last extension, so "A.zaldarenConfig.partial"
        // becomes "A.zaldarenConfig". An existing file at that name is replaced.
        string path = Path.ChangeExtension(filePathWithPartial, null);
        if (File.Exists(path))
        {
          File.Delete(path);
        }
        File.Move(filePathWithPartial, path);
      }
    }

    [Obsolete]
    private static void ManageBackupFile(string pathToTempFile, string fileToCopy)
    {
      if (File.Exists(pathToTempFile))
      {
        FileInfo backupFile = new FileInfo(pathToTempFile);
        if (backupFile.IsReadOnly)
        {
          backupFile.IsReadOnly = false;
        }
        File.Delete(pathToTempFile);
      }
      if (File.Exists(fileToCopy))
      {
        File.Move(fileToCopy, pathToTempFile);
      }
    }

    /// <summary>
    /// The path is plain concatenation, so "Truck" becomes ConfigDirectory + "Truck.zaldarenConfig"
    /// with no separator added. A missing file is ignored, and the read-only flag is cleared first
    /// because File.Delete refuses read-only files.
    /// </summary>
    public static void DeleteConfig(string configuration)
    {
      if (configuration == null)
      {
        throw new ArgumentNullException("configuration");
      }
      string path = Framework.Utility.ConfigurationPath.ConfigDirectory + configuration + "." + FileExtension;

      if (File.Exists(path))
      {
        FileInfo configFile = new FileInfo(path);
        if (configFile.IsReadOnly)
        {
          configFile.IsReadOnly = false;
        }
        File.Delete(path);
      }
    }


    internal static void SaveAsConfiguration(ConfigurationRoot configurationRoot, string newName)
    {
      // FileName and ConfigurationName are changed before the folder check, so they keep the new
      // values even when the exception below is thrown.
      configurationRoot.ConfigurationInformation.FileName = newName;
      configurationRoot.ConfigurationInformation.ConfigurationName = configurationRoot.FileNameWithoutExtension;

      // Check if we are saving a project if so does the folder empty.
      if (configurationRoot.ConfigurationInformation.IsProjectConfiguration)
      {
        var dirInfo = new DirectoryInfo(Path.GetDirectoryName(newName));
        // Any file or subfolder in the target's folder stops a project save before anything is
        // written.
        if (dirInfo.EnumerateFiles().Count() > 0 || dirInfo.EnumerateDirectories().Count() > 0)
        {
          throw new ApplicationException("Saving a IxtaTix Project to a new location requires an empty folder, please select or create a new folder to hold this project.");
        }
      }

      SaveConfig(configurationRoot);
    }

    /// <summary>
    /// Empties the stored recent list and persists it at once.
    /// </summary>
    internal static void ClearRecentItems()
    {
      Properties.Settings.Default.RecentConfigurations.Clear();
      Properties.Settings.Default.Save();
    }

    /// <summary>
    /// Removes only the first exact match, then leaves the loop, since changing the collection
    /// during foreach would break the enumeration; settings are saved even when nothing matched.
    /// </summary>
    internal static void ClearRecentItem(ConfigurationItem item)
    {
      foreach (string filenameItem in Properties.Settings.Default.RecentConfigurations)
      {
        if (filenameItem == item.Path)
        {
          Properties.Settings.Default.RecentConfigurations.Remove(filenameItem);
          break;
        }
      }
      Properties.Settings.Default.Save();
    }

    /// <summary>
    /// Moves fileName to the front without duplicates; nothing in this method limits the list's
    /// length.
    /// </summary>
    internal static void AddRecent(string fileName)
    {
      if (Properties.Settings.Default.RecentConfigurations.Contains(fileName))
      {
        Properties.Settings.Default.RecentConfigurations.Remove(fileName);
      }

      Properties.Settings.Default.RecentConfigurations.Insert(0, fileName); 
      Properties.Settings.Default.Save();
    }
  }

  /// <summary>
  /// Holds a zip archive together with the stream it reads or writes, so a single Dispose releases
  /// both.
  /// </summary>
  public class ConfigurationPackage : IDisposable
  {
    #region Properties ---------------------------------

    public ZipArchive Archive { get; set; }

    public Stream Stream { get; set; }

    #endregion

    #region "Functions - Methods"

    /// <summary>
    /// The archive is disposed before its stream so that a Create-mode archive can finish writing;
    /// both properties are then nulled, so a second call does nothing.
    /// </summary>
    public void Dispose()
    {
      if (Archive != null)
      {
        Archive.Dispose();
        Archive = null;
      }

      if (Stream != null)
      {
        Stream.Close();
        Stream.Dispose();
        Stream = null;
      }
    }

    #endregion
  }
}
