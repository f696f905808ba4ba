// Stands in for an SMTP server: it accepts messages on a loopback port and keeps them in memory
// and, when a folder is given, as .eml files. It speaks only the commands a plain client sends
// (HELO/EHLO, MAIL, RCPT, DATA, RSET, NOOP, QUIT); no TLS, no authentication, no relaying.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpStandIn
{
    public class ReceivedMessage
    {
        public string From;
        public List<string> To = new List<string>();
        /// <summary>
        /// The message as it came after DATA: headers and body, with dot-stuffing undone.
        /// </summary>
        public string Data;
    }

    public class SmtpReceiver : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly string _folder;
        private readonly List<ReceivedMessage> _messages = new List<ReceivedMessage>();

        /// <summary>
        /// Port 0 takes any free port; Port tells which one.
        /// </summary>
        public SmtpReceiver(int port, string folder = null)
        {
            _folder = folder;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "SMTP receiver" }.Start();
        }

        public int Port { get { return ((IPEndPoint) _listener.LocalEndpoint).Port; } }

        public List<ReceivedMessage> Messages
        {
            get { lock (_messages) return new List<ReceivedMessage>(_messages); }
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                writer.WriteLine("220 localhost SMTP receiver");
                var msg = new ReceivedMessage();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string cmd = line.Length < 4 ? line.ToUpperInvariant() : line.Substring(0, 4).ToUpperInvariant();
                    switch (cmd)
                    {
                        case "HELO":
                        case "EHLO":
                            writer.WriteLine("250 localhost");
                            break;
                        case "MAIL":
                            msg = new ReceivedMessage { From = Address(line) };
                            writer.WriteLine("250 OK");
                            break;
                        // RCPT is taken here even before any MAIL, and DATA is taken even with no
                        // recipients; an SMTP server answers such out-of-order commands with 503
                        // instead.
                        case "RCPT":
                            msg.To.Add(Address(line));
                            writer.WriteLine("250 OK");
                            break;
                        case "DATA":
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            // If the client closes before the lone dot, ReadData returns what has
                            // arrived and Keep still stores it; an SMTP server accepts a message
                            // only once the final dot arrives.
                            msg.Data = ReadData(reader);
                            Keep(msg);
                            msg = new ReceivedMessage();
                            writer.WriteLine("250 OK");
                            break;
                        case "RSET":
                            msg = new ReceivedMessage();
                            writer.WriteLine("250 OK");
                            break;
                        case "NOOP":
                            writer.WriteLine("250 OK");
                            break;
                        case "QUIT":
                            writer.WriteLine("221 Bye");
                            return;
                        default:
                            writer.WriteLine("502 Command not implemented");
                            break;
                    }
                }
            }
        }

        private static string Address(string line)
        {
            int start = line.IndexOf('<'), end = line.LastIndexOf('>');
            if (start >= 0 && end > start) return line.Substring(start + 1, end - start - 1);
            return line.Substring(line.IndexOf(':') + 1).Trim();
        }

        private static string ReadData(StreamReader reader)
        {
            var data = new StringBuilder();
            string line;
            while ((line = reader.ReadLine()) != null && line != ".")
                data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
            return data.ToString();
        }

        private void Keep(ReceivedMessage msg)
        {
            lock (_messages)
            {
                _messages.Add(msg);
                if (_folder == null) return;
                Directory.CreateDirectory(_folder);
                string name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + _messages.Count + ".eml";
                File.WriteAllText(Path.Combine(_folder, name), msg.Data, Encoding.ASCII);
            }
            Console.WriteLine("Received mail from {0} to {1}", msg.From, string.Join(", ", msg.To));
        }
    }
}
