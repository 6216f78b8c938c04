using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;

namespace IxtaTix.Core.Framework
{
    /// <summary>
    /// Reads and writes the gzip-compressed tar archives of configurations and firmware packages,
    /// keyed by entry path. The caller's stream is never closed.
    /// </summary>
    public static class TarUtilities
    {
        /// <summary>
        /// Every file entry of a .tar.gz stream, read from its current position; null when the
        /// stream is not a gzip-compressed tar archive.
        /// </summary>
        public static Dictionary<string, byte[]> ExtractTARGZFileToDictionary(Stream stream, CancellationTokenSource cancellationTokenSource = null)
        {
            var files = new Dictionary<string, byte[]>();
            try
            {
                using var gzipStream = new GZipInputStream(stream) { IsStreamOwner = false };
                using var tarStream = new TarInputStream(gzipStream, Encoding.UTF8) { IsStreamOwner = false };
                TarEntry entry;
                while ((entry = tarStream.GetNextEntry()) != null)
                {
                    cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                    if (entry.IsDirectory)
                    {
                        continue;
                    }
                    var data = new MemoryStream();
                    tarStream.CopyEntryContents(data);
                    files[entry.Name] = data.ToArray();
                }
            }
            catch (SharpZipBaseException)
            {
                return null;
            }
            return files;
        }

        /// <summary>
        /// Writes the files as a .tar.gz archive (mode 0777, as TarFileGenerator writes them) to the
        /// stream, which is left open at its end.
        /// </summary>
        public static void PackTarFile(Stream outputStream, Dictionary<string, byte[]> files, CancellationTokenSource cancellationTokenSource = null)
        {
            using var gzipStream = new GZipOutputStream(outputStream) { IsStreamOwner = false };
            using var tarStream = new TarOutputStream(gzipStream, Encoding.UTF8) { IsStreamOwner = false };
            foreach (var file in files)
            {
                cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                var entry = TarEntry.CreateTarEntry(file.Key);
                entry.TarHeader.Mode = 511;
                entry.Size = file.Value.Length;
                tarStream.PutNextEntry(entry);
                tarStream.Write(file.Value, 0, file.Value.Length);
                tarStream.CloseEntry();
            }
        }
    }
}
