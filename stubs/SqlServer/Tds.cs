// Stand-in for Microsoft SQL Server, the database server MediaPlanner (005) reaches through
// System.Data.SqlClient. This file is the wire side: the TDS packets that Mono's managed SqlClient
// sends (PRELOGIN, LOGIN7, SQL batches, RPC sp_executesql, transaction-manager requests) and the
// tokens it reads back (LOGINACK, ENVCHANGE, COLMETADATA, ROW, DONE, ERROR). Batches are run by
// Engine.cs on SQLite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>One client connection: reads requests and writes the answers.</summary>
    class TdsSession : IResultSink
    {
        readonly NetworkStream net;
        readonly Engine engine;
        MemoryStream outBuf = new MemoryStream();
        int packetSize = 4096;
        bool inRpc;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        public TdsSession(TcpClient client, string dbPath)
        {
            net = client.GetStream();
            engine = new Engine(dbPath, this);
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] msg;
                while ((msg = ReadMessage(out type)) != null)
                {
                    try
                    {
                        switch (type)
                        {
                            case 0x12: PreLogin(); break;
                            case 0x10: Login(msg); break;
                            case 0x01: Batch(msg); break;
                            case 0x03: Rpc(msg); break;
                            case 0x0E: Transaction(msg); break;
                            case 0x06: Done(0x20, 0, 0, true); Flush(); break;
                            default: throw new SqlError(4002, "Unsupported request type " + type);
                        }
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        outBuf = new MemoryStream();
                        Error(e as SqlError ?? new SqlError(50000, e.Message));
                        Done(0x02, 0, 0, true);
                        Flush();
                    }
                }
            }
            catch (IOException) { }
            finally { engine.Dispose(); net.Dispose(); }
        }

        byte[] ReadMessage(out byte type)
        {
            var body = new MemoryStream();
            var head = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFull(head, 8)) return null;
                type = head[0];
                // A pooled connection handed out again: the session starts afresh (RESETCONNECTION).
                if (body.Length == 0 && (head[1] & 0x18) != 0) engine.Reset();
                int len = (head[2] << 8) | head[3];
                var data = new byte[len - 8];
                if (!ReadFull(data, data.Length)) return null;
                body.Write(data, 0, data.Length);
                if ((head[1] & 1) != 0) return body.ToArray();
            }
        }

        bool ReadFull(byte[] buf, int count)
        {
            int off = 0;
            while (off < count)
            {
                int n = net.Read(buf, off, count - off);
                if (n <= 0) return false;
                off += n;
            }
            return true;
        }

        void Flush(byte type = 0x04)
        {
            var data = outBuf.ToArray();
            outBuf = new MemoryStream();
            int chunk = packetSize - 8, off = 0, id = 1;
            do
            {
                int n = Math.Min(chunk, data.Length - off);
                bool last = off + n >= data.Length;
                var head = new byte[] { type, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, (byte)id++, 0 };
                net.Write(head, 0, 8);
                net.Write(data, off, n);
                off += n;
            } while (off < data.Length);
            net.Flush();
        }

        void PreLogin()
        {
            // VERSION, ENCRYPTION = not supported (the exchange stays in clear), INSTOPT, THREADID, MARS.
            byte[][] opts = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int off = opts.Length * 5 + 1;
            for (int i = 0; i < opts.Length; i++)
            {
                outBuf.WriteByte((byte)i);
                U16BE(off); U16BE(opts[i].Length);
                off += opts[i].Length;
            }
            outBuf.WriteByte(0xFF);
            foreach (var o in opts) outBuf.Write(o, 0, o.Length);
            Flush();
        }

        void Login(byte[] msg)
        {
            // Any login succeeds in this stub, because the user name, password and other LOGIN7
            // fields are never read. SQL Server checks the credentials and answers a failed login
            // with an error instead of a LOGINACK.
            packetSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(msg, 8)));
            string db = Encoding.Unicode.GetString(msg, BitConverter.ToUInt16(msg, 68), BitConverter.ToUInt16(msg, 70) * 2);
            // The requested database is reported as the current one without any check that it
            // exists, whereas SQL Server rejects a login to a database it does not have.
            EnvChange(1, Str(db == "" ? "master" : db), Str("master"));
            EnvChange(7, Bytes(Collation), new byte[] { 0 });
            EnvChange(4, Str(packetSize.ToString()), Str("4096"));
            var ack = new MemoryStream();
            ack.WriteByte(1);
            // The LOGINACK always carries the same fixed TDS and server version bytes, whatever
            // version the client offered. SQL Server answers with the version it negotiates and
            // the version it runs.
            ack.Write(new byte[] { 0x74, 0, 0, 4 }, 0, 4);
            var name = Str("Microsoft SQL Server");
            ack.Write(name, 0, name.Length);
            ack.Write(new byte[] { 16, 0, 0, 0 }, 0, 4);
            outBuf.WriteByte(0xAD); U16((int)ack.Length); ack.WriteTo(outBuf);
            Done(0, 0, 0, true);
            Flush();
        }

        static byte[] Str(string s)
        {
            var b = Encoding.Unicode.GetBytes(s);
            var r = new byte[b.Length + 1];
            r[0] = (byte)s.Length;
            b.CopyTo(r, 1);
            return r;
        }

        static byte[] Bytes(byte[] b)
        {
            var r = new byte[b.Length + 1];
            r[0] = (byte)b.Length;
            b.CopyTo(r, 1);
            return r;
        }

        void EnvChange(int type, byte[] newValue, byte[] oldValue)
        {
            outBuf.WriteByte(0xE3);
            U16(1 + newValue.Length + oldValue.Length);
            outBuf.WriteByte((byte)type);
            outBuf.Write(newValue, 0, newValue.Length);
            outBuf.Write(oldValue, 0, oldValue.Length);
        }

        static int SkipHeaders(byte[] msg)
        {
            return msg.Length >= 4 ? BitConverter.ToInt32(msg, 0) : 0;
        }

        void Batch(byte[] msg)
        {
            int off = SkipHeaders(msg);
            Run(Encoding.Unicode.GetString(msg, off, msg.Length - off), new List<Param>());
        }

        void Rpc(byte[] msg)
        {
            var r = new BinaryReader(new MemoryStream(msg));
            r.BaseStream.Position = SkipHeaders(msg);
            int nameLen = r.ReadUInt16();
            string proc = nameLen == 0xFFFF ? "#" + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(nameLen * 2));
            r.ReadUInt16();
            var ps = new List<Param>();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                var p = new Param { Name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2)) };
                r.ReadByte();
                Wire.ReadParam(r, p);
                ps.Add(p);
            }
            // Only sp_executesql, called by name or by its procedure id, is served here, and every
            // other procedure gives error 2812. SQL Server runs any stored procedure that exists.
            if ((proc != "#10" && !proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) || ps.Count == 0)
            {
                Error(new SqlError(2812, "Could not find stored procedure '" + proc + "'."));
                Done(0x02, 0, 0, true);
                Flush();
                return;
            }
            inRpc = true;
            // The second parameter, the parameter declaration list of sp_executesql, is skipped
            // and never checked against the parameters actually sent, so a mismatch raises no
            // error here as it would in SQL Server.
            try { Run((string)ps[0].Value, ps.GetRange(Math.Min(2, ps.Count), Math.Max(0, ps.Count - 2))); }
            finally { inRpc = false; }
        }

        void Run(string sql, List<Param> ps)
        {
            try
            {
                engine.Execute(sql, ps);
                if (inRpc)
                {
                    // The RETURNSTATUS is always zero and no output parameter values are ever sent
                    // back, unlike SQL Server, which returns the procedure's status and the values
                    // of any OUTPUT parameters.
                    outBuf.WriteByte(0x79); I32(0);
                    Done(0, 0, 0, true, 0xFE);
                }
                else
                    Done(0, 0, 0, true);
            }
            catch (Exception e) when (!(e is IOException))
            {
                Error(e as SqlError ?? new SqlError(50000, e.Message));
                Done(0x02, 0, 0, true, inRpc ? (byte)0xFE : (byte)0xFD);
            }
            Flush();
        }

        void Transaction(byte[] msg)
        {
            int off = SkipHeaders(msg);
            int req = BitConverter.ToUInt16(msg, off);
            var descriptor = BitConverter.GetBytes(1L);
            try
            {
                // Only begin, commit and rollback requests do any work. Any other
                // transaction-manager request, such as a savepoint, gets a plain DONE with no
                // action and no error. Every transaction is also given the same descriptor, where
                // SQL Server issues a distinct one per transaction.
                switch (req)
                {
                    case 5:
                        engine.Begin();
                        EnvChange(8, Bytes(descriptor), new byte[] { 0 });
                        break;
                    case 7:
                        engine.Commit();
                        EnvChange(9, new byte[] { 0 }, Bytes(descriptor));
                        break;
                    case 8:
                        engine.Rollback();
                        EnvChange(10, new byte[] { 0 }, Bytes(descriptor));
                        break;
                }
                Done(0, 0, 0, true);
            }
            catch (SqlError e)
            {
                Error(e);
                Done(0x02, 0, 0, true);
            }
            Flush();
        }

        void Error(SqlError e)
        {
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            w.Write(e.Number);
            w.Write((byte)1);
            w.Write((byte)16);
            w.Write((ushort)e.Message.Length);
            w.Write(Encoding.Unicode.GetBytes(e.Message));
            w.Write(Str("localhost"));
            w.Write((byte)0);
            w.Write(1);
            outBuf.WriteByte(0xAA); U16((int)body.Length); body.WriteTo(outBuf);
        }

        void Done(int status, int curCmd, long count, bool last, byte token = 0xFD)
        {
            outBuf.WriteByte(token);
            U16(status | (last ? 0 : 0x01));
            U16(curCmd);
            var b = BitConverter.GetBytes(count);
            outBuf.Write(b, 0, 8);
        }

        public void RowCount(int curCmd, long count)
        {
            Done(0x10, curCmd, count, false, inRpc ? (byte)0xFF : (byte)0xFD);
        }

        public void ResultSet(string[] names, SqlType[] types, List<object[]> rows)
        {
            outBuf.WriteByte(0x81);
            U16(names.Length);
            var w = new BinaryWriter(outBuf);
            for (int i = 0; i < names.Length; i++)
            {
                // Every column is announced as nullable with user type 0. Through WriteTypeInfo,
                // decimals always get precision 38 and text and binary columns are always
                // max-length nvarchar or varbinary. SQL Server describes each column with its
                // declared nullability, type, length and precision.
                w.Write(0); w.Write((ushort)1);
                Wire.WriteTypeInfo(w, types[i], Collation);
                w.Write(Str(names[i]));
            }
            foreach (var row in rows)
            {
                outBuf.WriteByte(0xD1);
                for (int i = 0; i < names.Length; i++)
                    Wire.WriteValue(w, types[i], row[i]);
            }
            w.Flush();
            Done(0x10, 0xC1, rows.Count, false, inRpc ? (byte)0xFF : (byte)0xFD);
        }

        void U16(int v) { outBuf.WriteByte((byte)v); outBuf.WriteByte((byte)(v >> 8)); }
        void U16BE(int v) { outBuf.WriteByte((byte)(v >> 8)); outBuf.WriteByte((byte)v); }
        void I32(int v) { outBuf.Write(BitConverter.GetBytes(v), 0, 4); }
    }

    /// <summary>A parameter of an RPC call: its name, SQL type and value (in the engine's stored form).</summary>
    class Param
    {
        public string Name;
        public SqlType Type;
        public object Value;
    }

    /// <summary>TYPE_INFO and values of the TDS data types the client sends and the stand-in answers with.</summary>
    static class Wire
    {
        static readonly DateTime Base = new DateTime(1900, 1, 1);

        public static void ReadParam(BinaryReader r, Param p)
        {
            byte t = r.ReadByte();
            switch (t)
            {
                case 0x26: // INTN
                    {
                        int max = r.ReadByte();
                        p.Type = SqlType.Of(max == 1 ? "tinyint" : max == 2 ? "smallint" : max == 8 ? "bigint" : "int");
                        int n = r.ReadByte();
                        p.Value = n == 0 ? null : (object)(n == 1 ? r.ReadByte() : n == 2 ? r.ReadInt16() : n == 4 ? r.ReadInt32() : r.ReadInt64());
                        break;
                    }
                case 0x68: // BITN
                    r.ReadByte(); p.Type = SqlType.Of("bit");
                    p.Value = r.ReadByte() == 0 ? null : (object)(r.ReadByte() != 0);
                    break;
                case 0x6D: // FLTN
                    r.ReadByte(); p.Type = SqlType.Of("float");
                    {
                        int n = r.ReadByte();
                        p.Value = n == 0 ? null : n == 4 ? (object)(double)r.ReadSingle() : r.ReadDouble();
                    }
                    break;
                case 0x6F: // DATETIMEN
                    r.ReadByte(); p.Type = SqlType.Of("datetime");
                    {
                        int n = r.ReadByte();
                        if (n == 8) p.Value = Base.AddDays(r.ReadInt32()).AddMilliseconds(r.ReadUInt32() * 10 / 3.0);
                        else if (n == 4) p.Value = Base.AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16());
                    }
                    break;
                case 0x6E: // MONEYN
                    r.ReadByte(); p.Type = SqlType.Of("money");
                    {
                        int n = r.ReadByte();
                        if (n == 8) { long hi = r.ReadInt32(); uint lo = r.ReadUInt32(); p.Value = ((hi << 32) | lo) / 10000m; }
                        else if (n == 4) p.Value = r.ReadInt32() / 10000m;
                    }
                    break;
                case 0x6A: case 0x6C: // DECIMALN, NUMERICN
                    {
                        r.ReadByte(); r.ReadByte(); int scale = r.ReadByte();
                        p.Type = new SqlType("decimal", scale);
                        int n = r.ReadByte();
                        if (n > 0)
                        {
                            bool positive = r.ReadByte() == 1;
                            var mag = r.ReadBytes(n - 1);
                            var bits = new int[4];
                            for (int i = 0; i < Math.Min(12, mag.Length); i++) bits[i / 4] |= mag[i] << (8 * (i % 4));
                            p.Value = new decimal(bits[0], bits[1], bits[2], !positive, (byte)scale);
                        }
                        break;
                    }
                case 0x24: // GUIDTYPE
                    r.ReadByte(); p.Type = SqlType.Of("uniqueidentifier");
                    {
                        int n = r.ReadByte();
                        if (n == 16) p.Value = new Guid(r.ReadBytes(16));
                    }
                    break;
                case 0xE7: case 0xA7: case 0xEF: case 0xAF: // NVARCHAR, VARCHAR, NCHAR, CHAR
                    {
                        int max = r.ReadUInt16(); r.ReadBytes(5);
                        p.Type = SqlType.Of("nvarchar");
                        var b = max == 0xFFFF ? ReadPlp(r) : ReadShortLen(r);
                        if (b != null) p.Value = t == 0xE7 || t == 0xEF ? Encoding.Unicode.GetString(b) : Encoding.Default.GetString(b);
                        break;
                    }
                case 0x63: case 0x23: case 0x22: // NTEXT, TEXT, IMAGE
                    {
                        r.ReadInt32();
                        if (t != 0x22) r.ReadBytes(5);
                        p.Type = SqlType.Of(t == 0x22 ? "varbinary" : "nvarchar");
                        int n = r.ReadInt32();
                        var b = n == -1 ? null : r.ReadBytes(n);
                        if (b != null) p.Value = t == 0x63 ? Encoding.Unicode.GetString(b) : t == 0x23 ? (object)Encoding.Default.GetString(b) : b;
                        break;
                    }
                case 0xA5: case 0xAD: // VARBINARY, BINARY
                    {
                        int max = r.ReadUInt16();
                        p.Type = SqlType.Of("varbinary");
                        p.Value = max == 0xFFFF ? ReadPlp(r) : ReadShortLen(r);
                        break;
                    }
                default:
                    throw new SqlError(8016, "Parameter " + p.Name + " has an unsupported data type 0x" + t.ToString("X2") + ".");
            }
        }

        static byte[] ReadShortLen(BinaryReader r)
        {
            int n = r.ReadUInt16();
            return n == 0xFFFF ? null : r.ReadBytes(n);
        }

        static byte[] ReadPlp(BinaryReader r)
        {
            ulong total = r.ReadUInt64();
            if (total == ulong.MaxValue) return null;
            var m = new MemoryStream();
            int chunk;
            while ((chunk = r.ReadInt32()) != 0) m.Write(r.ReadBytes(chunk), 0, chunk);
            return m.ToArray();
        }

        public static void WriteTypeInfo(BinaryWriter w, SqlType t, byte[] collation)
        {
            switch (t.Name)
            {
                case "tinyint": w.Write((byte)0x26); w.Write((byte)1); break;
                case "smallint": w.Write((byte)0x26); w.Write((byte)2); break;
                case "int": w.Write((byte)0x26); w.Write((byte)4); break;
                case "bigint": w.Write((byte)0x26); w.Write((byte)8); break;
                case "bit": w.Write((byte)0x68); w.Write((byte)1); break;
                case "float": w.Write((byte)0x6D); w.Write((byte)8); break;
                case "datetime": w.Write((byte)0x6F); w.Write((byte)8); break;
                case "decimal": w.Write((byte)0x6A); w.Write((byte)17); w.Write((byte)38); w.Write((byte)t.Scale); break;
                case "uniqueidentifier": w.Write((byte)0x24); w.Write((byte)16); break;
                case "varbinary": w.Write((byte)0xA5); w.Write((ushort)0xFFFF); break;
                default: w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(collation); break;
            }
        }

        public static void WriteValue(BinaryWriter w, SqlType t, object v)
        {
            v = Conv.To(v, t);
            switch (t.Name)
            {
                case "tinyint": case "smallint": case "int": case "bigint":
                    {
                        int n = t.Name == "tinyint" ? 1 : t.Name == "smallint" ? 2 : t.Name == "int" ? 4 : 8;
                        if (v == null) { w.Write((byte)0); break; }
                        w.Write((byte)n);
                        var b = BitConverter.GetBytes((long)v);
                        w.Write(b, 0, n);
                        break;
                    }
                case "bit":
                    if (v == null) w.Write((byte)0); else { w.Write((byte)1); w.Write((byte)((long)v != 0 ? 1 : 0)); }
                    break;
                case "float":
                    if (v == null) w.Write((byte)0); else { w.Write((byte)8); w.Write((double)v); }
                    break;
                case "datetime":
                    if (v == null) { w.Write((byte)0); break; }
                    {
                        var d = Conv.ParseDate((string)v);
                        w.Write((byte)8);
                        w.Write((d.Date - Base).Days);
                        w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                    }
                    break;
                case "decimal":
                    if (v == null) { w.Write((byte)0); break; }
                    {
                        decimal m = Math.Round(Convert.ToDecimal(v), t.Scale);
                        for (int i = 0; i < t.Scale; i++) m *= 10;
                        var bits = decimal.GetBits(decimal.Truncate(m));
                        w.Write((byte)17);
                        w.Write((byte)(m < 0 ? 0 : 1));
                        w.Write(bits[0]); w.Write(bits[1]); w.Write(bits[2]); w.Write(0);
                    }
                    break;
                case "uniqueidentifier":
                    if (v == null) w.Write((byte)0); else { w.Write((byte)16); w.Write(new Guid((string)v).ToByteArray()); }
                    break;
                default:
                    if (v == null) { w.Write(ulong.MaxValue); break; }
                    {
                        var b = v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
                        w.Write((ulong)b.Length);
                        if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
                        w.Write(0);
                    }
                    break;
            }
        }
    }

    /// <summary>An error the client raises as SqlException.</summary>
    class SqlError : Exception
    {
        public readonly int Number;
        public SqlError(int number, string message) : base(message) { Number = number; }
    }

    interface IResultSink
    {
        void ResultSet(string[] names, SqlType[] types, List<object[]> rows);
        void RowCount(int curCmd, long count);
    }
}
