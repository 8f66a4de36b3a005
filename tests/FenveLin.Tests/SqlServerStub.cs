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
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" --port " + dataSource.Split(',')[1]
                + " --init \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "schema.sql") + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            process = Process.Start(info);
            string line = process.StandardOutput.ReadLine();
            Assert.True(line != null && line.Contains("listening"), "SQL Server stand-in did not start");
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
