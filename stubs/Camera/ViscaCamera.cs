// Stands in for a Sony VISCA PTZ camera (a device) that is reached over TCP with raw VISCA: it
// keeps pan, tilt, zoom, focus and iris, acknowledges and completes commands, answers inquiries
// from its state and answers what it does not know with an error.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CameraStandIn
{
    public static class Program
    {
        /// <summary>
        /// Camera.exe PORT [ADDRESS]: listens on 127.0.0.1:PORT as camera ADDRESS (1 by default)
        /// until Enter is pressed or the input ends.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Camera.exe PORT [ADDRESS]");
                return 2;
            }
            var camera = new ViscaCamera(args.Length > 1 ? int.Parse(args[1]) : 1);
            camera.Start(int.Parse(args[0]));
            Console.WriteLine("VISCA camera {0} listening on 127.0.0.1:{1}", camera.Address, camera.Port);
            Console.ReadLine();
            camera.Stop();
            return 0;
        }
    }

    public class ViscaCamera
    {
        public const int PanMin = -2400, PanMax = 2400, TiltMin = -1200, TiltMax = 1200;
        public const int ZoomMax = 0x4000, FocusMin = 0x1000, FocusMax = 0xC000, IrisMax = 0x11;
        public const byte PanSpeedMax = 0x18, TiltSpeedMax = 0x14;

        private readonly object sync = new object();
        private TcpListener listener;
        private volatile bool running;
        private int panDrive, tiltDrive, panSpeed, tiltSpeed, zoomDrive, zoomSpeed, focusDrive, focusSpeed;

        public ViscaCamera(int address)
        {
            Address = address;
            Focus = FocusMin;
            FocusAuto = IrisAuto = true;
        }

        public int Address { get; private set; }
        public int Port { get; private set; }
        public int Pan { get; private set; }
        public int Tilt { get; private set; }
        public int Zoom { get; private set; }
        public int Focus { get; private set; }
        public int Iris { get; private set; }
        public bool FocusAuto { get; private set; }
        public bool IrisAuto { get; private set; }

        /// <summary>
        /// Listens on 127.0.0.1:port (0 picks a free port, see Port).
        /// </summary>
        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            new Thread(DriveLoop) { IsBackground = true, Name = "VISCA camera drive" }.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "VISCA camera accept" }.Start();
        }

        public void Stop()
        {
            running = false;
            listener.Stop();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true, Name = "VISCA camera client" }.Start();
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
                var request = new List<byte>();
                byte[] buffer = new byte[256];
                int read;
                try
                {
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                        for (int i = 0; i < read; i++)
                        {
                            request.Add(buffer[i]);
                            if (buffer[i] != 0xFF)
                                continue;
                            byte[] reply = Answer(request.ToArray());
                            request.Clear();
                            if (reply != null)
                                stream.Write(reply, 0, reply.Length);
                        }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The camera's replies to one request 8x .. FF, or null when the request is not for it.
        /// </summary>
        public byte[] Answer(byte[] request)
        {
            if (request.Length < 3 || (request[0] & 0xF0) != 0x80 || ((request[0] & 0x0F) != Address && (request[0] & 0x0F) != 8))
                return null;
            byte header = (byte)((Address + 8) << 4);
            byte[] message = new byte[request.Length - 2];
            Array.Copy(request, 1, message, 0, message.Length);
            lock (sync)
            {
                if (message[0] == 0x01 && Execute(message))
                {
                    Console.WriteLine("{0} -> pan {1} tilt {2} zoom {3} focus {4} iris {5}", BitConverter.ToString(request).Replace("-", " "), Pan, Tilt, Zoom, Focus, Iris);
                    // The acknowledgement and the completion go out together at once, whereas a
                    // real VISCA camera sends the completion only when the command has finished,
                    // for example when a zoom direct reaches its position.
                    return new byte[] { header, 0x41, 0xFF, header, 0x51, 0xFF };
                }
                byte[] data = message[0] == 0x09 ? Inquire(message) : null;
                if (data == null)
                    return new byte[] { header, 0x60, 0x02, 0xFF };
                byte[] reply = new byte[data.Length + 3];
                reply[0] = header;
                reply[1] = 0x50;
                data.CopyTo(reply, 2);
                reply[reply.Length - 1] = 0xFF;
                return reply;
            }
        }

        private bool Execute(byte[] m)
        {
            string command = m.Length > 2 ? m[1].ToString("X2") + m[2].ToString("X2") : "";
            int length = m.Length;
            switch (command)
            {
                case "0438" when length == 4 && (m[3] == 2 || m[3] == 3):
                    FocusAuto = m[3] == 2;
                    return true;
                case "0408" when length == 4:
                    focusDrive = Drive(m[3], out focusSpeed);
                    return true;
                // Only exposure modes 00, 03 and 0B are accepted; a real camera also takes shutter
                // priority and bright, which get the error reply here.
                case "0439" when length == 4 && (m[3] == 0 || m[3] == 3 || m[3] == 0x0B):
                    IrisAuto = m[3] == 0;
                    return true;
                case "040B" when length == 4 && (m[3] == 2 || m[3] == 3):
                    Iris = Clamp(Iris + (m[3] == 2 ? 1 : -1), 0, IrisMax);
                    return true;
                case "0407" when length == 4:
                    zoomDrive = Drive(m[3], out zoomSpeed);
                    return true;
                case "0447" when length == 7:
                    // Zoom jumps at once to the new position, whereas a real camera drives the
                    // lens there over time.
                    Zoom = Clamp(Value(m, 3, 4), 0, ZoomMax);
                    return true;
                case "0448" when length == 7:
                    Focus = Clamp(Value(m, 3, 4), FocusMin, FocusMax);
                    return true;
                case "044B" when length == 7:
                    Iris = Clamp(Value(m, 5, 2), 0, IrisMax);
                    return true;
                case "0601" when length == 7 && m[5] >= 1 && m[5] <= 3 && m[6] >= 1 && m[6] <= 3:
                    panSpeed = Clamp(m[3], 1, PanSpeedMax);
                    tiltSpeed = Clamp(m[4], 1, TiltSpeedMax);
                    panDrive = m[5] == 1 ? -1 : m[5] == 2 ? 1 : 0;
                    tiltDrive = m[6] == 1 ? 1 : m[6] == 2 ? -1 : 0;
                    return true;
                // Pan and tilt jump straight to the position and the two speed bytes are ignored,
                // whereas a real camera moves there at those speeds.
                case "0602" when length == 13:
                    Pan = Clamp((short)Value(m, 5, 4), PanMin, PanMax);
                    Tilt = Clamp((short)Value(m, 9, 4), TiltMin, TiltMax);
                    return true;
                case "0604" when length == 3:
                    Pan = Tilt = 0;
                    panDrive = tiltDrive = 0;
                    return true;
            }
            return false;
        }

        private byte[] Inquire(byte[] m)
        {
            string inquiry = m.Length == 3 ? m[1].ToString("X2") + m[2].ToString("X2") : "";
            switch (inquiry)
            {
                case "0447": return Nibbles(Zoom, 4);
                case "0448": return Nibbles(Focus, 4);
                case "044B": return new byte[] { 0, 0, (byte)(Iris >> 4), (byte)(Iris & 0x0F) };
                case "0612":
                    byte[] data = new byte[8];
                    Nibbles(Pan, 4).CopyTo(data, 0);
                    Nibbles(Tilt, 4).CopyTo(data, 4);
                    return data;
                case "0611": return new byte[] { PanSpeedMax, TiltSpeedMax };
            }
            return null;
        }

        // Moves the driven axes by their speed for every 20 ms that passed.
        private void DriveLoop()
        {
            DateTime last = DateTime.Now;
            while (running)
            {
                Thread.Sleep(20);
                DateTime now = DateTime.Now;
                int steps = (int)((now - last).TotalMilliseconds / 20);
                if (steps == 0)
                    continue;
                last = last.AddMilliseconds(steps * 20);
                lock (sync)
                {
                    Pan = Clamp(Pan + steps * panDrive * panSpeed, PanMin, PanMax);
                    Tilt = Clamp(Tilt + steps * tiltDrive * tiltSpeed, TiltMin, TiltMax);
                    Zoom = Clamp(Zoom + steps * zoomDrive * (zoomSpeed + 1) * 16, 0, ZoomMax);
                    if (!FocusAuto)
                        Focus = Clamp(Focus + steps * focusDrive * (focusSpeed + 1) * 16, FocusMin, FocusMax);
                }
            }
        }

        // 00 stop, 02 / 2p one way (tele, far), 03 / 3p the other; p is the speed 0-7.
        private static int Drive(byte code, out int speed)
        {
            speed = (code & 0xF0) == 0 ? 3 : code & 0x07;
            int kind = (code & 0xF0) == 0 ? code : code >> 4;
            return kind == 2 ? 1 : kind == 3 ? -1 : 0;
        }

        private static int Value(byte[] m, int start, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
                value = (value << 4) | (m[start + i] & 0x0F);
            return value;
        }

        private static byte[] Nibbles(int value, int count)
        {
            byte[] result = new byte[count];
            for (int i = 0; i < count; i++)
                result[i] = (byte)((value >> (4 * (count - 1 - i))) & 0x0F);
            return result;
        }

        private static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }
}
