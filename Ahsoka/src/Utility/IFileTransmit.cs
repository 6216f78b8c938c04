/*
 * Declares the message shapes for an upload sent in pieces: a request with file name, size and
 * timeout; a reply giving an upload id, the most bytes per message and a status; data messages
 * with that id, a byte payload and a CRC-32; a status reply per data message; and a cancel by
 * upload id.
 */
using LanbeTro.Core;
using ProtoBuf;

namespace Ahsoka.Utility
{
    internal interface IFileTransmit
    {
        string FileName { get; set; }
        int FileSize { get; set; }
        int TimeoutInMs { get; set; }
    }
    internal interface IFileTransmitData
    {
        int UploadId { get; set; }
        byte[] MessageData { get; set; }
        int Crc32 { get; set; }
    }
    internal interface IFileTransmitDataReply
    {
        int UploadId { get; set; }
        System.MessageReplyStatus ReplyStatus { get; set; }
    }
    internal interface IFileTransmitReply
    {
        int UploadId { get; set; }
        string FileName { get; set; }
        int MaxBytesPerMessage { get; set; }
        System.MessageReplyStatus ReplyStatus { get; set; }
    }
    internal interface IFileTransmitCancelled
    {
        int UploadId { get; set; }
    }
}
