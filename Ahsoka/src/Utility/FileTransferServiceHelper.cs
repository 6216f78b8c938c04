/*
 * Receives a file sent in chunks and writes it into the installer watch folder. Active transfers
 * live in a static dictionary keyed by a 32-bit hash of the file name. A transfer is created,
 * answered with a load reply, then fed data messages until the file size is reached. Completion,
 * client cancellation or the timeout timer each close the stream and rename the temp file to its
 * final name.
 */
using System.Timers;
using Ahsoka.System.Hardware;
using static Ahsoka.System.SystemInfo;
using Ahsoka.System;

namespace Ahsoka.Utility
{
  internal class FileTransferServiceHelper
  {
    /// <summary>
    /// Holds at most one transfer per file-name hash, so a second request for the same name gets
    /// null until the first ends.
    /// </summary>
    private static readonly Dictionary<int, FileTransferServiceHelper> transfersInProgress = new Dictionary<int, FileTransferServiceHelper>();
    private readonly IFileTransmit transmitInfo;
    public IFileTransmit TransmitInfo => transmitInfo;
    private readonly int uploadId;

    private readonly FileStream fileStream;

    const string tempExtension = ".temp";

    /// <summary>
    /// Sent to the client in the load reply as the chunk size; it is not checked when data arrives.
    /// </summary>
    readonly int maxBytesPerMessage = 131072;

    readonly global::System.Timers.Timer timer = new();

    private FileTransferServiceHelper(int uploadId, IFileTransmit transmitInfo)
    {
      this.transmitInfo = transmitInfo;
      this.uploadId = uploadId;
      var watchFolder = SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.WatchFolder, true);
      if(!Directory.Exists(watchFolder))
      {
        Directory.CreateDirectory(watchFolder);
      }
      
      var filePath = Path.Combine(watchFolder, transmitInfo.FileName + tempExtension);
      // Chunks go to "<name>.temp" and the final name appears only when the transfer ends.
      fileStream = new FileStream(filePath, FileMode.Create);

      timer.Interval = transmitInfo.TimeoutInMs;
      timer.Enabled = true;
      // One-shot timeout: with AutoReset false it fires once after TimeoutInMs unless stopped or
      // restarted.
      timer.AutoReset = false;
      timer.Elapsed += Timer_Elapsed;
    }

    public static FileTransferServiceHelper? CreateFileTransferHelper(IFileTransmit transmitInfo)
    {
      var watchFolder = SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.WatchFolder, true);
      if (!IsInsideFolder(watchFolder, transmitInfo.FileName))
      {
        return null;
      }

      int hashCode = HashCode32.GetHashCode32(transmitInfo.FileName);
      if (!transfersInProgress.ContainsKey(hashCode))
      {
        FileTransferServiceHelper transfer = new FileTransferServiceHelper(hashCode, transmitInfo);
        transfersInProgress.Add(hashCode, transfer);
        return transfer;
      }

      return null;
    }

    private static bool IsInsideFolder(string folder, string fileName)
    {
      var basePath = Path.GetFullPath(folder);
      var fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
      // The trailing separator stops "/watchX" from matching "/watch"; "/watch" with "../x"
      // resolves to "/x", fails the prefix and returns false.
      var prefix = Path.EndsInDirectorySeparator(basePath) ? basePath : basePath + Path.DirectorySeparatorChar;
      return fullPath.StartsWith(prefix, StringComparison.Ordinal);
    }

    internal static bool TryGetFileTransferHelper(int uploadID, out FileTransferServiceHelper? transferHelper)
    {
      return transfersInProgress.TryGetValue(uploadID, out transferHelper);
    }

    internal T GetLoadReply<T>() where T : IFileTransmitReply, new()
    {
      timer.Start();
      var response = new T
      {
        FileName = TransmitInfo.FileName,
        UploadId = uploadId,
        MaxBytesPerMessage = maxBytesPerMessage,
        ReplyStatus = MessageReplyStatus.Success
      };

      return response;
    }

    internal T? HandleData<T>(IFileTransmitData message) where T : class, IFileTransmitDataReply, new()
    {
      if (message.UploadId != uploadId)
      {
        return null;
      }

      // Stopped during the write so the timeout cannot end the transfer mid-write; every path
      // except completion restarts it.
      timer.Stop();
      var response = new T();

      try
      {
        fileStream.Write(message.MessageData, 0, message.MessageData.Length);
      }
      catch
      {
        timer.Start();
        response.ReplyStatus = MessageReplyStatus.Error;
        return response;
      }

      // With FileSize 300000 and 131072-byte chunks, the third chunk brings the length to 300000
      // and finishes the transfer.
      if (fileStream.Length >= TransmitInfo.FileSize)
      {
        EndTransfer();
        response.ReplyStatus = MessageReplyStatus.Success;

        return response;
      }


      timer.Start();
      response.ReplyStatus = MessageReplyStatus.Continue;
      return response;
    }

    internal T? HandleClientCancellation<T>(IFileTransmitCancelled message) where T : class, IFileTransmitDataReply, new()
    {
      timer.Stop();
      // Ends the same way as completion, so the partly written temp file is still renamed.
      EndTransfer();
      var response = new T();
      response.ReplyStatus = MessageReplyStatus.Cancelled;
      return response;
    }

    private void Timer_Elapsed(object? sender, ElapsedEventArgs e)
    {
      EndTransfer();
    }

    private void EndTransfer()
    {
      // Disposes the stream so the temp file is closed before it is moved.
      using(fileStream)
      {
        
      }
      transfersInProgress.Remove(uploadId);
      var fileName = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.WatchFolder, true) , TransmitInfo.FileName);
      // File.Move throws when the destination exists, so an earlier file of that name is deleted
      // first.
      if(File.Exists(fileName))
      {
        File.Delete(fileName);
      }
      
      File.Move(fileName + tempExtension, fileName);
    }
  }
}
