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
        private volatile NetworkStream stream;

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
            stream = null;
        }

        /// <summary>
        /// When the camera closes the connection or it fails, the client disconnects, so that
        /// IsConnected is false and the next Connect makes a new one.
        /// </summary>
        private void ReadLoop(object state)
        {
            NetworkStream from = (NetworkStream)state;
            byte[] buffer = new byte[1024];
            string error = "connection closed";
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
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            // After Disconnect or a new Connect this reader's connection is no longer the client's.
            if (stream != from)
                return;
            Disconnect();
            RaiseError(error);
        }

        private void RaiseError(string message)
        {
            if (OnErrorMessage != null)
                OnErrorMessage(message);
        }
    }
}
