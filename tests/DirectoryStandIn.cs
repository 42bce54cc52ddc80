using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;

// Starts the Active Directory stand-in (stubs/ActiveDirectory: slapd) on a free port with a fresh directory for the domain
// of this machine (Environment.UserDomainName), points the code at it through the settings EllaVanLib's AD_Utils reads
// (HKLM\SOFTWARE\EllaVan\Domains\<domain>: Server, DN; HKLM lives under MONO_REGISTRY_PATH, set here to a folder of the
// tests' own unless it is set already), and stops it on Dispose.
public class DirectoryStandIn : IDisposable
{
	public readonly string Domain = Environment.UserDomainName;
	public readonly string DN;
	public readonly int Port;
	readonly string dataFolder = Path.Combine(Path.GetTempPath(), "slapd-" + Guid.NewGuid().ToString("N"));
	const string DomainsKey = @"SOFTWARE\EllaVan\Domains\";

	public DirectoryStandIn()
	{
		DN = "DC=" + Domain + ",DC=local";
		// Port 0 gets a free port from the system. The listener is released so slapd can bind it.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ActiveDirectory", "start.sh");
		var start = new ProcessStartInfo("sh", "\"" + script + "\" " + Port + " \"" + dataFolder + "\" \"" + Domain + "\"") { UseShellExecute = false };
		using (Process sh = Process.Start(start))
		{
			// start.sh must finish before the port is used. Dispose reads slapd.pid from
			// dataFolder, so the script has to leave that file there.
			sh.WaitForExit();
			if (sh.ExitCode != 0)
				throw new InvalidOperationException("The Active Directory stand-in did not start: " + script);
		}
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH")))
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid().ToString("N")));
		using (RegistryKey key = Registry.LocalMachine.CreateSubKey(DomainsKey + Domain))
		{
			key.SetValue("Server", "127.0.0.1:" + Port);
			key.SetValue("DN", DN);
		}
	}

	public void Dispose()
	{
		// Passing false means a missing key does not throw.
		Registry.LocalMachine.DeleteSubKeyTree(DomainsKey + Domain, false);
		using (Process slapd = Process.GetProcessById(int.Parse(File.ReadAllText(Path.Combine(dataFolder, "slapd.pid")).Trim())))
		{
			slapd.Kill();
			// Waiting for slapd to exit lets its data folder be deleted.
			slapd.WaitForExit();
		}
		Directory.Delete(dataFolder, true);
	}
}
