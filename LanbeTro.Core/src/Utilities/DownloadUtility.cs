/*
 * Streams one HTTP GET into a file in 64 KiB blocks. StartDownload waits only for the headers,
 * creates the target's folder, then copies the body block by block, raising ProgressChanged after
 * each write with the running byte count. The HttpClient it creates is kept in a field so that
 * Dispose can release it, which the caller does after the await completes. The client's timeout
 * and the given token source both bound the whole transfer.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace LanbeTro.Core.Utilities
{
    /// <summary>
    /// Downloads one address (e.g. a release file's download token) to a file, reporting progress.
    /// </summary>
    public class DownloadUtility : IDisposable
    {
        /// <summary>
        /// totalFileSize and progressPercentage are null when the server sends no length.
        /// </summary>
        public delegate void ProgressChangedHandler(long? totalFileSize, long totalBytesDownloaded, double? progressPercentage);

        public event ProgressChangedHandler ProgressChanged;

        private readonly string downloadUrl;
        private readonly string destinationFilePath;
        private HttpClient httpClient;

        public DownloadUtility(string downloadUrl, string destinationFilePath)
        {
            this.downloadUrl = downloadUrl;
            this.destinationFilePath = destinationFilePath;
        }

        public async Task StartDownload(TimeSpan timeout, CancellationTokenSource source)
        {
            httpClient = new HttpClient { Timeout = timeout };

            // ResponseHeadersRead returns before the body arrives, so a large file is not buffered
            // in memory and progress can be reported while it is read.
            using (var response = await httpClient.GetAsync(downloadUrl, HttpCompletionOption.ResponseHeadersRead, source.Token))
            {
                // A non-success status throws here, before the folder is made or the file is
                // created or truncated.
                response.EnsureSuccessStatusCode();
                var totalBytes = response.Content.Headers.ContentLength;

                var folder = Path.GetDirectoryName(Path.GetFullPath(destinationFilePath));
                Directory.CreateDirectory(folder);

                using (var contentStream = await response.Content.ReadAsStreamAsync(source.Token))
                using (var fileStream = new FileStream(destinationFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    var buffer = new byte[65536];
                    long totalBytesRead = 0;
                    int bytesRead;
                    // ReadAsync returns 0 only at the end of the body, which ends the loop; a
                    // cancelled token throws instead.
                    while ((bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length, source.Token)) > 0)
                    {
                        await fileStream.WriteAsync(buffer, 0, bytesRead, source.Token);
                        totalBytesRead += bytesRead;

                        // Example: 32768 of 131072 bytes gives 25; when the length is missing or
                        // 0, this gives null instead of dividing by zero.
                        double? percentage = totalBytes.HasValue && totalBytes.Value > 0 ? Math.Round((double)totalBytesRead / totalBytes.Value * 100, 2) : null;
                        ProgressChanged?.Invoke(totalBytes, totalBytesRead, percentage);
                    }
                }
            }
        }

        public void Dispose()
        {
            httpClient?.Dispose();
        }
    }
}
