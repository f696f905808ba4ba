using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Solrovan.ManCamSystem.Objects.Driver;

namespace Tests.Camera
{
    public static class CameraTestRig
    {
        public static int FreePort()
        {
            // Port 0 lets the operating system choose a free port, which is released again before
            // returning.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static VideoDevice Device(string id, int port)
        {
            return new VideoDevice { Id = id, Name = "Camera " + id, ProtocolType = CameraProtocolType.Visca, ConnectionType = CameraConnectionType.Tcp, IpAddress = "127.0.0.1", Port = port.ToString(), ScheduleId = "0" };
        }
    }
}
