/*
 * Copies a directory's files into a destination directory, overwriting files of the same name, and
 * repeats this for each subdirectory when recursive is set.
 */
using Ahsoka.ServiceFramework;

namespace Ahsoka.Utility;

public class FileUtilities
{
  public static void CopyDirectory(string sourceDir, string destinationDir, bool recursive, IProgress<string> progressInfo, string root = "")
  {
    var dir = new DirectoryInfo(sourceDir);
    if (!dir.Exists)
    {
      throw new DirectoryNotFoundException("Source directory not found: " + dir.FullName);
    }

    DirectoryInfo[] directories = dir.GetDirectories();

    // create the destination directory
    progressInfo?.Report("Creating Directory " + root);
    // Creates the destination and any missing parents; an existing directory is kept.
    Directory.CreateDirectory(destinationDir);

    // copy the files 
    var files = dir.GetFiles();
    foreach (var file in files)
    {
      string temppath = Path.Combine(destinationDir, file.Name);
      progressInfo?.Report("  Copying " + file.Name);
      file.CopyTo(temppath, true);
    }

    //copy the subdirectories and their contents
    if (recursive)
    {
      foreach (var subdir in directories)
      {
        // root only builds the relative path shown in progress messages: from "" a subdirectory
        // bin gives "/bin" where the separator is '/'.
        var subRoot = root + Path.DirectorySeparatorChar + subdir.Name;
        string temppath = Path.Combine(destinationDir, subdir.Name);
        CopyDirectory(subdir.FullName, temppath, true, progressInfo, subRoot);
      }
    }
  }
}
