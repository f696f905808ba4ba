using System;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.CompilerServices;
using SqlServerStandIn;

namespace Tests.SqlServer
{
    // A SQL Server stand-in on a free loopback port over a new database file, with the shipped
    // scripts; disposing stops it and deletes the file.
    public sealed class StandInDatabase : IDisposable
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(Folder(), "..", ".."));
        readonly string dbFile = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N") + ".db");
        readonly Server server;

        public StandInDatabase()
        {
            server = new Server(0, dbFile, Path.Combine(Root, "stubs", "SqlServer", "host-schema.sql"), Path.Combine(Root, "005_MediaPlanner", "sql", "mediaplanner.sql"));
            ConnectionString = "Data Source=127.0.0.1," + server.Port + ";Initial Catalog=mdb;User ID=sa;Password=sa";
        }

        public string ConnectionString { get; }

        public void Dispose()
        {
            server.Dispose();
            SqlConnection.ClearAllPools();
            foreach (var f in new[] { dbFile, dbFile + "-journal" })
                if (File.Exists(f)) File.Delete(f);
        }

        static string Folder([CallerFilePath] string file = "") { return Path.GetDirectoryName(file); }
    }
}
