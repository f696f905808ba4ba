// SQL Server stand-in (for MediaPlanner's System.Data.SqlClient connection): the program.
// SqlServer.exe PORT DATABASE-FILE [SCHEMA.sql ...] listens on 127.0.0.1:PORT; a new database file
// gets the schema scripts applied first.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    public class Server : IDisposable
    {
        readonly TcpListener listener;
        readonly string dbPath;

        /// <summary>Opens the database (a new file gets the scripts applied) and listens on the loopback port (0: a free one).</summary>
        public Server(int port, string dbPath, params string[] scripts)
        {
            this.dbPath = Path.GetFullPath(dbPath);
            if (!File.Exists(this.dbPath))
                using (var engine = new Engine(this.dbPath, null))
                    foreach (var script in scripts) engine.Apply(File.ReadAllText(script));
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    client.NoDelay = true; // else each small reply waits for the client's delayed ACK
                    new Thread(() => new TdsSession(client, dbPath).Run()) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        public void Dispose() { listener.Stop(); }

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SqlServer.exe PORT DATABASE-FILE [SCHEMA.sql ...]");
                return 2;
            }
            var scripts = new string[args.Length - 2];
            Array.Copy(args, 2, scripts, 0, scripts.Length);
            var server = new Server(int.Parse(args[0]), args[1], scripts);
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + server.Port + ", database " + args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
