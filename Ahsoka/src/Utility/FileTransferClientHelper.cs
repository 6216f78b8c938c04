/*
 * Uploads a stream to a device through SystemServiceClient with three message kinds: a
 * LoadApplication request whose reply gives an upload id and chunk size, LoadApplicationData
 * messages carrying each chunk, and LoadApplicationCancelled when the upload does not finish.
 * CancelTransfer, called from another thread, sets the token that the send loop checks between
 * chunks. finalResult holds the last reply status and is what LoadFile returns.
 */
using Ahsoka.Installer;
using Ahsoka.Services.System;
using Ahsoka.System;

namespace Ahsoka.Utility;

internal class FileTransferClientHelper
{
  readonly int defaultTimeout = 5000;
  private readonly SystemServiceClient client;

  public FileTransferClientHelper(SystemServiceClient client)
  {
    this.client = client;
  }

  CancellationTokenSource? cancellationTokenSource;
  private MessageReplyStatus finalResult = MessageReplyStatus.Timeout;

  /// <summary>
  /// LoadFile will load a memory stream onto the device and launch it If told to do so
  /// </summary>
  /// <exception cref="TimeoutException"></exception>
  public MessageReplyStatus LoadFile(Stream stream, bool autoload, IProgress<FileTransmitProgressInfo> progress)
  {
    bool cleanupSent = false;
    cancellationTokenSource = new CancellationTokenSource();

    var fileTransmit = new LoadApplication
    {
      Autoload = autoload,
      FileName = "autoload" + PackageType.opvEncrypted.GetFileExtension(true),
      TimeoutInMs = defaultTimeout,
      FileSize = (int)stream.Length
    };
    progress.Report(new FileTransmitProgressInfo { Message = "Starting File Transfer for " + fileTransmit.FileName + "\n", PercentComplete = 0 });

    // Waits int.MaxValue milliseconds for the reply; its MaxBytesPerMessage sets the chunk buffer
    // size.
    var result = client.SendMessageWithResponse<LoadApplicationReply>(SystemMessageTypes.Ids.LoadApplication, fileTransmit, int.MaxValue);
    try
    {
      var byteArray = new byte[result.MaxBytesPerMessage];
      int previousPercentComplete = 0;

      if(result.ReplyStatus == MessageReplyStatus.Success)
      {
        while (stream.Position < stream.Length && !cancellationTokenSource.Token.IsCancellationRequested)
        {
          int bytesRead = stream.Read(byteArray, 0, byteArray.Length);
          if (bytesRead > 0)
          {
            if (byteArray.Length > bytesRead)
            {
              // A short read shrinks the buffer so the message carries only the bytes read, and
              // later reads use that smaller size.
              Array.Resize(ref byteArray, bytesRead);
            }

            var fileTransferData = new LoadApplicationData
            {
              UploadId = result.UploadId,
              MessageData = byteArray
            };
            
            var transferResponse = client.SendMessageWithResponse<LoadApplicationDataReply>(SystemMessageTypes.Ids.LoadApplicationData, fileTransferData, 10000);
            // A missing reply or a Timeout, Error or Cancelled status stores that status, if there
            // is one, and throws TimeoutException. The catch below reports it and rethrows it
            // after the finally block sends the cancel message.
            if (transferResponse == null || transferResponse.ReplyStatus is MessageReplyStatus.Timeout or MessageReplyStatus.Error or MessageReplyStatus.Cancelled)
            {
              if (transferResponse != null)
              {
                finalResult = transferResponse.ReplyStatus;
              }

              throw new TimeoutException();
            }
            finalResult = transferResponse.ReplyStatus;
          }

          var percentComplete = (int)(((float)(stream.Position) / (float)stream.Length) * 100f);

          // Reports only when the percentage lands exactly on a new multiple of 5: 50 of 200 bytes
          // gives 25, five dots and "25% Uploaded", while a jump from 23 to 27 reports nothing.
          if(previousPercentComplete != percentComplete && percentComplete % 5 == 0)
          {
            var dots = new string('.', percentComplete / 5);
            progress.Report(new FileTransmitProgressInfo { PercentComplete = previousPercentComplete, Message = $"\n{dots} {percentComplete}% Uploaded" });
            previousPercentComplete = percentComplete;
          }
        }

        // Turns a cancel seen by the loop into OperationCanceledException, which is caught below
        // as Cancelled.
        cancellationTokenSource.Token.ThrowIfCancellationRequested();

        // if we get here without exceptions then we can assume the load was successful
        cleanupSent = true;
      }
    }
    catch (OperationCanceledException)
    {
      finalResult = MessageReplyStatus.Cancelled;
    }
    catch (TimeoutException)
    {
      progress.Report(new FileTransmitProgressInfo { Message = "Timed out sending Application Data to Target", PercentComplete = 99 });
      throw;
    }
    finally
    {
      // Runs after a cancel, a timeout or a non-Success first reply. In the last case no chunk was
      // sent, and finalResult keeps its earlier value, which is Timeout on a new helper.
      if (!cleanupSent)
      {
        var cancelMesage = new LoadApplicationCancelled { UploadId = result.UploadId };
        client.SendMessageWithResponse<LoadApplicationDataReply>(SystemMessageTypes.Ids.LoadApplicationCancelled, cancelMesage, 1000);
      }

      progress.Report(new FileTransmitProgressInfo { Message = $"\nFinished File Transfer for File:{fileTransmit.FileName} with Result:{finalResult}\n", PercentComplete = 100 });

    }

    return finalResult;
  }

  public void CancelTransfer()
  {
    cancellationTokenSource?.Cancel();
  }

}
