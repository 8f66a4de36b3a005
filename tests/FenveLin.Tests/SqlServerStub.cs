using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace FenveLin.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer) with Data/schema.sql on the port of the
    /// DataConnString setting, and stops it after the tests of the "Database" collection.
    /// </summary>
    public class SqlServerStub : IDisposable
    {
        readonly Process process;

        public static string RepositoryRoot()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "FenveLin.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }

        public SqlServerStub()
        {
            string dataSource = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["DataConnString"].ConnectionString).DataSource;
            string root = RepositoryRoot();
            string dll = Directory.GetFiles(Path.Combine(root, "stubs", "SqlServer", "bin"), "SqlServerStub.dll", SearchOption.AllDirectories)[0];
            process = StartListening("dotnet", "\"" + dll + "\" --port " + dataSource.Split(',')[1]
                + " --init \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "schema.sql") + "\"", "SQL Server stand-in");
        }

        /// <summary>
        /// Starts a server process and waits for the "listening" line it prints once it is ready.
        /// </summary>
        public static Process StartListening(string fileName, string arguments, string name)
        {
            ProcessStartInfo info = new ProcessStartInfo(fileName, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            Process process = Process.Start(info);
            string line = process.StandardOutput.ReadLine();
            Assert.True(line != null && line.Contains("listening"), name + " did not start");
            return process;
        }

        public void Dispose()
        {
            SqlConnection.ClearAllPools();
            process.Kill();
            process.WaitForExit();
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<SqlServerStub>
    {
    }
}
