/*
 * Talks to a telnet host over one TcpClient opened in the constructor and held until Dispose.
 * Login, Read and ReadUntil all take incoming bytes through ParseTelnet, which answers option
 * negotiation as it reads and keeps only the text. Waits are bounded by a Stopwatch the caller
 * passes in, so several reads share one time limit. Write and WriteLine send ASCII and do nothing
 * once the connection is gone.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace IxtaTix.ObjectModel.Framework.Utility
{
    /// <summary>
    /// A plain telnet client for the display's shell: connects on construction, answers option
    /// negotiation (accepting only suppress-go-ahead) and exchanges text lines.
    /// </summary>
    public class TelnetConnection : IDisposable
    {
        private TcpClient tcpSocket;

        public TelnetConnection(string hostname, int port)
        {
            this.tcpSocket = new TcpClient(hostname, port);
        }

        /// <summary>
        /// False once the host has closed the connection (readable with nothing to read), so a
        /// dropped session ends the waits.
        /// </summary>
        public bool IsConnected
        {
            // A socket that polls readable with no bytes available has been closed by the host:
            // Poll returns true, Available is 0, and this reads false.
            get { return this.tcpSocket != null && this.tcpSocket.Connected && !(this.tcpSocket.Client.Poll(0, SelectMode.SelectRead) && this.tcpSocket.Available == 0); }
        }

        /// <summary>
        /// Answers the login and password prompts and returns everything the host sent; throws
        /// when the host closed the connection instead.
        /// </summary>
        public string Login(string username, string password, int loginTimeoutMs)
        {
            // One timer spans all the reads, so the whole login takes about loginTimeoutMs at
            // most, not that much per prompt.
            var timer = Stopwatch.StartNew();
            string text = this.ReadUntil(":", timer, loginTimeoutMs);
            this.WriteLine(username);

            string prompt = this.ReadUntil(":", timer, loginTimeoutMs);
            text += prompt;
            // The password is sent only when a second prompt ending in a colon arrived; otherwise
            // the host asked for none or the time ran out.
            if (prompt.TrimEnd().EndsWith(":", StringComparison.Ordinal))
            {
                this.WriteLine(password);
                text += this.Read(timer, loginTimeoutMs, 100);
            }

            if (!this.IsConnected)
                throw new IOException("The host closed the connection during login: " + text);
            return text;
        }

        public void WriteLine(string cmd)
        {
            this.Write(cmd + "\n");
        }

        public void Write(string cmd)
        {
            if (!this.IsConnected)
                return;

            // ASCII encoding turns each non-ASCII character into '?'.
            byte[] buffer = Encoding.ASCII.GetBytes(cmd);
            this.tcpSocket.GetStream().Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Waits up to the timeout (counted on the given timer) for text, then returns what
        /// arrived, waiting readDelayMs between reads while more keeps coming.
        /// </summary>
        public string Read(Stopwatch timer, int timeoutMs, int readDelayMs)
        {
            if (!this.IsConnected)
                return null;

            var text = new StringBuilder();
            // A timeout of zero or less waits without limit until data arrives or the connection
            // drops.
            while (this.tcpSocket.Available == 0 && this.IsConnected && (timeoutMs <= 0 || timer.ElapsedMilliseconds < timeoutMs))
                Thread.Sleep(10);

            // Runs at least once, so a timed-out wait returns an empty string; it then keeps
            // reading while bytes arrive within each readDelayMs pause, gathering a burst of
            // output into one result.
            do
            {
                this.ParseTelnet(text);
                Thread.Sleep(readDelayMs);
            }
            while (this.IsConnected && this.tcpSocket.Available > 0);

            return text.ToString();
        }

        private string ReadUntil(string ending, Stopwatch timer, int timeoutMs)
        {
            var text = new StringBuilder();
            // Stops at the ending (trailing whitespace ignored), at the timeout or on disconnect,
            // so the result may not end with the ending.
            while (this.IsConnected && timer.ElapsedMilliseconds < timeoutMs && !text.ToString().TrimEnd().EndsWith(ending, StringComparison.Ordinal))
                text.Append(this.Read(timer, timeoutMs, 50));

            return text.ToString();
        }

        private void ParseTelnet(StringBuilder text)
        {
            NetworkStream stream = this.tcpSocket.GetStream();
            while (this.tcpSocket.Available > 0)
            {
                int input = stream.ReadByte();
                switch (input)
                {
                    case -1:
                        return;
                    // An IAC byte starts a command and is never added to the text; a doubled IAC
                    // stands for the IAC byte as data.
                    case (int)Verbs.IAC:
                        int verb = stream.ReadByte();
                        if (verb == -1)
                            return;

                        switch (verb)
                        {
                            case (int)Verbs.IAC:
                                text.Append((char)verb);
                                break;
                            case (int)Verbs.DO:
                            case (int)Verbs.DONT:
                            case (int)Verbs.WILL:
                            case (int)Verbs.WONT:
                                // Answered at once: for suppress-go-ahead, DO gets WILL and the
                                // other three verbs get DO; any other option gets WONT for DO and
                                // DONT otherwise.
                                int option = stream.ReadByte();
                                if (option == -1)
                                    return;

                                stream.WriteByte((byte)Verbs.IAC);
                                if (option == (int)Options.SGA)
                                    stream.WriteByte(verb == (int)Verbs.DO ? (byte)Verbs.WILL : (byte)Verbs.DO);
                                else
                                    stream.WriteByte(verb == (int)Verbs.DO ? (byte)Verbs.WONT : (byte)Verbs.DONT);
                                stream.WriteByte((byte)option);
                                break;
                        }

                        break;
                    default:
                        text.Append((char)input);
                        break;
                }
            }
        }

        public void Dispose()
        {
            this.tcpSocket?.Close();
            // Nulling the client makes IsConnected false, so later reads and writes do nothing.
            this.tcpSocket = null;
            GC.SuppressFinalize(this);
        }
    }
}
