using System;
using System.Net.Sockets;
using System.Threading;

namespace Solrovan.ManCamSystem.Driver.Objects
{
    /// <summary>
    /// A TCP client for a camera that speaks raw VISCA: a reader thread raises OnReceiveData with
    /// each piece read, and OnErrorMessage when the connection fails or drops.
    /// </summary>
    public class SocketClient
    {
        private readonly string host;
        private readonly int port;
        private TcpClient client;
        private NetworkStream stream;

        public event Action<byte[]> OnReceiveData;
        public event Action<string> OnErrorMessage;

        public SocketClient(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        public bool IsConnected
        {
            get { return client != null && client.Connected; }
        }

        public bool Connect()
        {
            try
            {
                client = new TcpClient();
                client.Connect(host, port);
                stream = client.GetStream();
                Thread reader = new Thread(ReadLoop) { IsBackground = true, Name = "SocketClient " + host + ":" + port };
                reader.Start(stream);
                return true;
            }
            catch (Exception ex)
            {
                RaiseError(ex.Message);
                return false;
            }
        }

        public bool SendData(byte[] data, int length)
        {
            try
            {
                stream.Write(data, 0, length);
                return true;
            }
            catch (Exception ex)
            {
                RaiseError(ex.Message);
                return false;
            }
        }

        public void Disconnect()
        {
            if (client != null)
                client.Close();
            client = null;
        }

        private void ReadLoop(object state)
        {
            NetworkStream from = (NetworkStream)state;
            byte[] buffer = new byte[1024];
            try
            {
                int read;
                while ((read = from.Read(buffer, 0, buffer.Length)) > 0)
                {
                    byte[] data = new byte[read];
                    Array.Copy(buffer, data, read);
                    if (OnReceiveData != null)
                        OnReceiveData(data);
                }
                RaiseError("connection closed");
            }
            catch (Exception ex)
            {
                if (client != null)
                    RaiseError(ex.Message);
            }
        }

        private void RaiseError(string message)
        {
            if (OnErrorMessage != null)
                OnErrorMessage(message);
        }
    }
}
