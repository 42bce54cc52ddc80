using System;
using System.Diagnostics;
using System.IO;

// Starts the SQL Server stand-in (stubs/SqlServer) under mono on a free port, with a fresh data folder and one SQL login,
// for the tests that need a database (IClassFixture<SqlServerStandIn> or a collection fixture); stops it on Dispose.
public class SqlServerStandIn : IDisposable
{
	public const string User = "pam", Password = "pam-test";
	public readonly int Port;
	public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "sqlserver-" + Guid.NewGuid().ToString("N"));
	readonly Process process;

	public SqlServerStandIn()
	{
		string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServer.exe");
		var start = new ProcessStartInfo("mono", "\"" + exe + "\" 0 \"" + DataFolder + "\" " + User + ":" + Password)
		{
			UseShellExecute = false,
			RedirectStandardOutput = true
		};
		process = Process.Start(start);
		string line = process.StandardOutput.ReadLine(); // "listening on 127.0.0.1:<port>"
		// Null means the process ended before printing anything.
		if (line == null)
			throw new InvalidOperationException("The SQL Server stand-in did not start: " + exe);
		Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
	}

	// The server as a connection string or the setup tool's Server field names it.
	public string Server => "localhost," + Port;

	public string ConnectionString(string database) =>
		"Data Source=" + Server + ";Initial Catalog=" + database + ";User ID=" + User + ";Password=" + Password + ";";

	public void Dispose()
	{
		process.Kill();
		// Waits for the exit before the data folder is deleted.
		process.WaitForExit();
		process.Dispose();
		Directory.Delete(DataFolder, true);
	}
}
