using System.Collections.Concurrent;
using System.Collections.Generic;
using IxtaTix.Core.ProtoConduit;

namespace IxtaTix.StandInDisplay
{
    /// <summary>
    /// One list the display holds: its columns and its rows, each row RowSize bytes.
    /// </summary>
    public class DisplayList
    {
        public int MaxRows { get; set; } = 100;
        public int RowSize { get; set; }
        public List<ColumnInfo> Columns { get; } = new List<ColumnInfo>();
        public List<byte[]> Rows { get; } = new List<byte[]>();
        public int Version { get; set; }
    }

    /// <summary>
    /// Everything the stand-in display answers from, and what it was sent.
    /// </summary>
    public class DisplayState
    {
        /// <summary>Address announced in discovery replies.</summary>
        public string Address { get; set; } = "127.0.0.1";

        /// <summary>Identifier announced after the '|' of a discovery reply.</summary>
        public string Id { get; set; } = "00:11:22:33:44:55";

        /// <summary>Answer to GetDeviceInfo (its Status is set to Success when sent).</summary>
        public GetDeviceInfoMessageReceipt DeviceInfo { get; set; } = new GetDeviceInfoMessageReceipt()
        {
            DeviceName = "StandIn Display",
            DeviceFamily = "M2",
            LoaderVersion = "1.0",
            ConfigurationVersion = "1.0",
            ApplicationVersion = "1.0",
            OSVersion = "1.0",
            PartNumber = "SI-0001",
            SerialNumber = "0001",
            MacAddress = "00:11:22:33:44:55",
        };

        public ConcurrentDictionary<int, double> Variables { get; } = new ConcurrentDictionary<int, double>();
        public ConcurrentDictionary<int, string> Strings { get; } = new ConcurrentDictionary<int, string>();
        public ConcurrentDictionary<ListManagerType, DisplayList> Lists { get; } = new ConcurrentDictionary<ListManagerType, DisplayList>();

        /// <summary>Files by location and name.</summary>
        public ConcurrentDictionary<(FileLocation Location, string Name), byte[]> Files { get; } = new ConcurrentDictionary<(FileLocation, string), byte[]>();

        /// <summary>Events, key presses and touches received, in order.</summary>
        public ConcurrentQueue<SendEventMessage> Events { get; } = new ConcurrentQueue<SendEventMessage>();

        /// <summary>Boots counted: reboot events and the shell's "reboot".</summary>
        public int RebootCount { get; set; }

        /// <summary>The unit's file systems (/tmp, /fs/etfs) as a folder: FTP uploads are stored here (a new temporary folder when not set).</summary>
        public string FileSystemRoot { get; set; }

        /// <summary>The telnet shell's answer to each command, between its echo and the next prompt; other commands get none.</summary>
        public ConcurrentDictionary<string, string> ShellAnswers { get; } = new ConcurrentDictionary<string, string>
        {
            ["mount"] = "/dev/etfs0 on /fs/etfs type etfs\r\n/dev/shmem on / type shmem\r\n",
        };

        /// <summary>Password of the unit's root account (FTP and telnet).</summary>
        public string RootPassword { get; set; } = "DEVICE_PASSWORD";

        /// <summary>Largest block the display sends or takes in block mode.</summary>
        public uint MaxDataBlockSize { get; set; } = 65536;

        /// <summary>When set, the next block-mode transfer is aborted by the display after its first block.</summary>
        public bool AbortNextTransfer { get; set; }

        /// <summary>Body of the answer to an HTTP /ProcessMessage.htm request.</summary>
        public byte[] HttpReceipt { get; set; } = new byte[0];

        /// <summary>Bodies of the HTTP requests received (messages and raw install packages).</summary>
        public ConcurrentQueue<byte[]> HttpRequests { get; } = new ConcurrentQueue<byte[]>();
    }
}
