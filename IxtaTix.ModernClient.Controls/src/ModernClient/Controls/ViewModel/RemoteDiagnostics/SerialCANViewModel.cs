using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using System.Windows;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework.Utility.ECOM;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager;
using LanbeTro.Core;

namespace IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics
{
    /// <summary>
    /// The Serial/CAN tab: a text terminal over CAN through the ECOM adapter chosen in the ECOM settings.
    /// Typed text goes out as extended frames of up to 8 bytes (terminal PGN, destination = CAN address);
    /// the data bytes of received frames are shown as text lines. A carriage return makes the next text
    /// replace the current line, until CancelReplace. The adapter is open while the tab is visible.
    /// </summary>
    public class SerialCANViewModel : ViewModelBase<ConfigurationRoot, RemoteDiagnosticsViewModel>
    {
        /// <summary>The proprietary PGN the conduit filters on (0xFFF0); the destination address goes in bits 8-15.</summary>
        private const uint TerminalPGN = 0xFFF0;

        /// <summary>The driver's "no message waiting" code.</summary>
        private const byte NoMessage = 136;

        private readonly StringBuilder currentLine = new StringBuilder();
        private UIntPtr handle = UIntPtr.Zero;
        private Thread receiver;
        private volatile bool receiving;
        private bool replacePending;
        private bool visible;

        public SerialCANViewModel(RemoteDiagnosticsViewModel remoteDiagnosticsViewModel)
            : base(null, remoteDiagnosticsViewModel)
        {
        }

        /// <summary>Received text, one entry per line; the last entry is the line being received.</summary>
        public ObservableCollection<string> Buffer { get; } = new ObservableCollection<string>();

        public bool IsScrollable { get; set; } = true;

        public bool IsVisible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (visible)
                    OpenCAN();
                else
                    CloseCAN();
            }
        }

        public void OpenCAN()
        {
            if (handle != UIntPtr.Zero)
                return;

            var settings = new ECOMCommunicationSettings();
            try
            {
                byte error = 0;
                handle = ECOMLibrary.CANOpen(Convert.ToUInt32(settings.SerialNumber), settings.GetBaudrateEnum(), ref error);
                if (handle == UIntPtr.Zero)
                {
                    var sb = new StringBuilder(400);
                    ECOMLibrary.GetFriendlyErrorMessage(error, sb, 400);
                    AddText("Unable to open the ECOM adapter: " + sb + "\n");
                    return;
                }
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException || e is FormatException || e is OverflowException)
            {
                AddText("Unable to open the ECOM adapter: " + e.Message + "\n");
                return;
            }

            receiving = true;
            receiver = new Thread(ReceiveLoop) { IsBackground = true, Name = "Serial/CAN receive" };
            receiver.Start();
        }

        public void CloseCAN()
        {
            receiving = false;
            receiver?.Join(500);
            receiver = null;

            if (handle != UIntPtr.Zero)
            {
                ECOMLibrary.CloseDevice(handle);
                handle = UIntPtr.Zero;
            }
        }

        /// <summary>Sends the text as ASCII in frames of up to 8 bytes; nothing is sent while the adapter is closed.</summary>
        public void SendData(string data)
        {
            if (handle == UIntPtr.Zero || string.IsNullOrEmpty(data))
                return;

            var settings = new ECOMCommunicationSettings();
            uint.TryParse(settings.CANAddress, out uint destination);
            byte[] bytes = Encoding.ASCII.GetBytes(data);

            for (int offset = 0; offset < bytes.Length; offset += 8)
            {
                var frame = ToFrame(bytes, offset, destination);
                ECOMLibrary.CANTransmitMessageEx(handle, ref frame);
            }
        }

        public void ClearBuffer()
        {
            Buffer.Clear();
            currentLine.Clear();
            replacePending = false;
        }

        public void CopyBuffer()
        {
            Clipboard.SetText(string.Join(Environment.NewLine, Buffer));
        }

        /// <summary>Stops a pending carriage-return replace, so the next text is appended.</summary>
        public void CancelReplace()
        {
            replacePending = false;
        }

        /// <summary>Builds one extended frame from up to 8 bytes at offset.</summary>
        public static EFFMessage ToFrame(byte[] bytes, int offset, uint destination)
        {
            var data = new byte[8];
            int length = Math.Min(8, bytes.Length - offset);
            Array.Copy(bytes, offset, data, 0, length);

            return new EFFMessage
            {
                ID = (TerminalPGN << 8) | ((destination & 0xFF) << 8),
                data1 = data[0], data2 = data[1], data3 = data[2], data4 = data[3],
                data5 = data[4], data6 = data[5], data7 = data[6], data8 = data[7],
                DataLength = (byte)length
            };
        }

        /// <summary>Adds received text: '\n' ends the line, '\r' makes the next text replace it.</summary>
        public void AddText(string text)
        {
            foreach (char c in text)
            {
                if (c == '\n')
                {
                    SetLastLine();
                    Buffer.Add(string.Empty);
                    currentLine.Clear();
                    replacePending = false;
                }
                else if (c == '\r')
                {
                    replacePending = true;
                }
                else
                {
                    if (replacePending)
                    {
                        currentLine.Clear();
                        replacePending = false;
                    }

                    currentLine.Append(c);
                }
            }

            SetLastLine();
        }

        private void SetLastLine()
        {
            if (Buffer.Count == 0)
                Buffer.Add(currentLine.ToString());
            else
                Buffer[Buffer.Count - 1] = currentLine.ToString();
        }

        private void ReceiveLoop()
        {
            var frame = new EFFMessage();
            while (receiving)
            {
                byte result = ECOMLibrary.CANReceiveMessageEx(handle, ref frame);
                if (result == NoMessage)
                {
                    Thread.Sleep(1);
                    continue;
                }

                if (result != (byte)ECOMError.ECOM_ERR_NONE)
                    continue;

                var data = new[] { frame.data1, frame.data2, frame.data3, frame.data4, frame.data5, frame.data6, frame.data7, frame.data8 };
                string text = Encoding.ASCII.GetString(data, 0, Math.Min((int)frame.DataLength, 8));
                ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(() => AddText(text), false);
            }
        }
    }
}
