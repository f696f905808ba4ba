/*
 * Builds the VISCA command and inquiry messages that drive a camera's focus, iris, zoom and
 * pan-tilt head. Every command goes through Packet, which puts 01 and the category and command
 * bytes ahead of its arguments; inquiries go through Inquiry and start with 09 instead. Nibbles
 * splits position values into one nibble per byte, most significant first, as VISCA carries them.
 * The methods keep no state, so they may be called in any order.
 */
using Solrovan.ManCamSystem.Objects.Driver;

namespace Solrovan.ManCamSystem.Driver.Objects
{
    /// <summary>
    /// Builds the Sony VISCA requests the driver sends (the message between header and FF).
    /// </summary>
    public static class VISCAPacketHelper
    {
        /// <summary>
        /// Splits the low 4*count bits of value into count bytes: 0x1A2B with count 4 gives 01 0A
        /// 02 0B, and -2400 gives its two's-complement bits 0F 06 0A 00. Higher bits are dropped,
        /// so 0x12345 gives 02 03 04 05.
        /// </summary>
        private static byte[] Nibbles(int value, int count)
        {
            byte[] result = new byte[count];
            for (int i = 0; i < count; i++)
                result[i] = (byte)((value >> (4 * (count - 1 - i))) & 0x0F);
            return result;
        }

        /// <summary>
        /// The leading 01 marks a VISCA command, as against 09 for an inquiry; the arguments follow
        /// in the order given.
        /// </summary>
        private static VISCAPacket Packet(byte category, byte command, byte[] args)
        {
            byte[] message = new byte[3 + args.Length];
            message[0] = 0x01;
            message[1] = category;
            message[2] = command;
            args.CopyTo(message, 3);
            return new VISCAPacket(message);
        }

        private static VISCAPacket Inquiry(byte category, byte command)
        {
            return new VISCAPacket(0x09, category, command);
        }

        public static VISCAPacket PrepareFocusPacket(CameraFocusType focusType)
        {
            // Auto and Manual set the focus mode with 04 38 02 and 03, and Up and Down drive far
            // and near at the standard speed with 04 08 02 and 03. Stop and any other value stop
            // the drive with 04 08 00.
            switch (focusType)
            {
                case CameraFocusType.Auto: return Packet(0x04, 0x38, new byte[] { 0x02 });
                case CameraFocusType.Manual: return Packet(0x04, 0x38, new byte[] { 0x03 });
                case CameraFocusType.Up: return Packet(0x04, 0x08, new byte[] { 0x02 });
                case CameraFocusType.Down: return Packet(0x04, 0x08, new byte[] { 0x03 });
                default: return Packet(0x04, 0x08, new byte[] { 0x00 });
            }
        }

        public static VISCAPacket PrepareIrisPacket(CameraIrisType irisType)
        {
            // Auto selects full-auto exposure and Manual manual exposure. Up opens the iris one
            // step with 04 0B 02, while Down, like any other value, closes it one step with 04 0B
            // 03.
            switch (irisType)
            {
                case CameraIrisType.Auto: return Packet(0x04, 0x39, new byte[] { 0x00 });
                case CameraIrisType.Manual: return Packet(0x04, 0x39, new byte[] { 0x03 });
                case CameraIrisType.Up: return Packet(0x04, 0x0B, new byte[] { 0x02 });
                default: return Packet(0x04, 0x0B, new byte[] { 0x03 });
            }
        }

        public static VISCAPacket PrepareGetApertureValuePacket() { return Inquiry(0x04, 0x42); }
        public static VISCAPacket PrepareGetIrisValuePacket() { return Inquiry(0x04, 0x4B); }
        public static VISCAPacket PrepareGetFocusValuePacket() { return Inquiry(0x04, 0x48); }
        public static VISCAPacket PrepareGetZoomValuePacket() { return Inquiry(0x04, 0x47); }
        public static VISCAPacket PrepareGetPanTiltPacket() { return Inquiry(0x06, 0x12); }
        public static VISCAPacket PrepareGetPanTiltMaxSpeedPacket() { return Inquiry(0x06, 0x11); }

        /// <summary>
        /// The low three bits of speed go under the 2 of the far drive, so speed 5 gives 25; speed
        /// 9 is masked to 1 and gives 21, and -1 gives 27.
        /// </summary>
        public static VISCAPacket PrepareFocusFarSpeedPacket(int speed)
        {
            return Packet(0x04, 0x08, new byte[] { (byte)(0x20 | (speed & 0x07)) });
        }

        public static VISCAPacket PrepareFocusNearSpeedPacket(int speed)
        {
            return Packet(0x04, 0x08, new byte[] { (byte)(0x30 | (speed & 0x07)) });
        }

        /// <summary>
        /// The zoom drive 04 07 takes 2p for tele and 3p for wide, with p masked to 0-7 as in the
        /// focus drive; 04 07 00 stops it.
        /// </summary>
        public static VISCAPacket PrepareZomeTeleSpeedPacket(int speed)
        {
            return Packet(0x04, 0x07, new byte[] { (byte)(0x20 | (speed & 0x07)) });
        }

        public static VISCAPacket PrepareZomeWideSpeedPacket(int speed)
        {
            return Packet(0x04, 0x07, new byte[] { (byte)(0x30 | (speed & 0x07)) });
        }

        public static VISCAPacket PrepareZomeStopPacket()
        {
            return Packet(0x04, 0x07, new byte[] { 0x00 });
        }

        public static VISCAPacket PrepareZomePacket(int position)
        {
            return Packet(0x04, 0x47, Nibbles(position, 4));
        }

        public static VISCAPacket PrepareFocusValuePacket(int position)
        {
            return Packet(0x04, 0x48, Nibbles(position, 4));
        }

        /// <summary>
        /// Two zero bytes come first, then the low byte of position as two nibbles: 0x11 goes out
        /// as 00 00 01 01, and bits above 0xFF are lost.
        /// </summary>
        public static VISCAPacket PrepareIrisValuePacket(int position)
        {
            byte[] value = Nibbles(position, 2);
            return Packet(0x04, 0x4B, new byte[] { 0, 0, value[0], value[1] });
        }

        /// <summary>
        /// Pan-tilt drive 01 06 01 VV WW hh vv: hh 01 left, 02 right, 03 stop; vv 01 up, 02 down,
        /// 03 stop. Home is 01 06 04.
        /// </summary>
        public static VISCAPacket PrepareMovePacket(CameraMoveType moveType, int panSpeed, int tiltSpeed)
        {
            if (moveType == CameraMoveType.Home)
                return new VISCAPacket(0x01, 0x06, 0x04);

            // Both axes start at 03, which stops them, so Stop and any value the tests below don't
            // name send a drive that holds still. Each diagonal sets one pan and one tilt code;
            // for example, DownRight gives 02 and 02.
            byte pan = 0x03, tilt = 0x03;
            if (moveType == CameraMoveType.Left || moveType == CameraMoveType.UpLeft || moveType == CameraMoveType.DownLeft)
                pan = 0x01;
            if (moveType == CameraMoveType.Right || moveType == CameraMoveType.UpRight || moveType == CameraMoveType.DownRight)
                pan = 0x02;
            if (moveType == CameraMoveType.Up || moveType == CameraMoveType.UpLeft || moveType == CameraMoveType.UpRight)
                tilt = 0x01;
            if (moveType == CameraMoveType.Down || moveType == CameraMoveType.DownLeft || moveType == CameraMoveType.DownRight)
                tilt = 0x02;
            // The byte casts keep only the low 8 bits of each speed, so 0x118 is sent as 0x18.
            return Packet(0x06, 0x01, new byte[] { (byte)panSpeed, (byte)tiltSpeed, pan, tilt });
        }

        public static VISCAPacket PrepareSetPanTiltPacket(int panSpeed, int tiltSpeed, int panPosition, int tiltPosition)
        {
            // The ten argument bytes are pan speed, tilt speed, then four nibbles each of pan and
            // tilt position, so a pan of -1 is sent as 0F 0F 0F 0F.
            byte[] args = new byte[10];
            args[0] = (byte)panSpeed;
            args[1] = (byte)tiltSpeed;
            Nibbles(panPosition, 4).CopyTo(args, 2);
            Nibbles(tiltPosition, 4).CopyTo(args, 6);
            return Packet(0x06, 0x02, args);
        }
    }
}
