using System.Collections.Generic;
using System.Linq;

namespace Solrovan.ManCamSystem.Driver.Objects
{
    /// <summary>
    /// A camera on the VISCA bus: requests go out with 0x80|address, replies come back with
    /// (address+8)&lt;&lt;4 (0x90 for camera 1).
    /// </summary>
    public class VISCACamera
    {
        public int address = 1;

        public int GetStartPackReceiveByte()
        {
            return (address + 8) << 4;
        }
    }

    /// <summary>
    /// A request: the message bytes between the header and the terminating FF. Command is the
    /// byte that names the request (0x47 in 01 04 47 ..).
    /// </summary>
    public class VISCAPacket
    {
        private readonly byte[] message;

        public VISCAPacket(params byte[] message)
        {
            this.message = message;
            Bytes = new byte[0];
        }

        public byte Command
        {
            get { return message.Length > 2 ? message[2] : (byte)0; }
        }

        public byte[] Bytes { get; private set; }

        public int Length
        {
            get { return Bytes.Length; }
        }

        public void Prepare(VISCACamera camera)
        {
            List<byte> bytes = new List<byte> { (byte)(0x80 | camera.address) };
            bytes.AddRange(message);
            bytes.Add(0xFF);
            Bytes = bytes.ToArray();
        }
    }

    /// <summary>
    /// A reply from the camera, header to FF: y0 4z FF ack, y0 5z .. FF completion (an inquiry's
    /// answer carries its data), y0 6z ee FF error.
    /// </summary>
    public class VISCAReceivePacket
    {
        public VISCAReceivePacket(IEnumerable<byte> packet)
        {
            Packet = new List<byte>(packet);
        }

        public List<byte> Packet { get; private set; }

        public bool IsCompletion
        {
            get { return Packet.Count >= 3 && (Packet[1] & 0xF0) == 0x50; }
        }

        public bool IsError
        {
            get { return Packet.Count >= 4 && (Packet[1] & 0xF0) == 0x60; }
        }
    }

    /// <summary>
    /// Splits the bytes read from the camera into replies (data may arrive in any pieces) and keeps
    /// the last completion and the last error since Clear.
    /// </summary>
    public class VISCAReceivePacketAggregator
    {
        private readonly byte replyHeader;
        private readonly List<byte> pending = new List<byte>();
        private VISCAReceivePacket lastCompleted;
        private VISCAReceivePacket lastError;

        public VISCAReceivePacketAggregator(byte replyHeader)
        {
            this.replyHeader = replyHeader;
        }

        public void Clear()
        {
            lock (pending)
            {
                pending.Clear();
                lastCompleted = null;
                lastError = null;
            }
        }

        public void Aggregate(byte[] data)
        {
            lock (pending)
            {
                foreach (byte b in data)
                {
                    // A reply starts at the camera's header byte; bytes before one are noise.
                    if (pending.Count == 0 && b != replyHeader)
                        continue;
                    pending.Add(b);
                    if (b != 0xFF)
                        continue;
                    VISCAReceivePacket packet = new VISCAReceivePacket(pending);
                    pending.Clear();
                    if (packet.IsCompletion)
                        lastCompleted = packet;
                    else if (packet.IsError)
                        lastError = packet;
                }
            }
        }

        public VISCAReceivePacket GetLastCompleted()
        {
            lock (pending) return lastCompleted;
        }

        public VISCAReceivePacket GetLastError()
        {
            lock (pending) return lastError;
        }
    }
}
