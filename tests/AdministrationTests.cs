/*
 * Tests the service's administration, report, licence and version operations against
 * ServerFixture. The SMTP test starts a local SMTP server process on a free port, saves the
 * settings and checks the headers of the message the service sends. Service results are written
 * with DataContractSerializer and read back by element name, which is the form a WCF client
 * receives. Tests that change shared settings or database rows put them back in finally blocks,
 * because other tests in the "Server" collection use the same database.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Linq;
using BelveVex;
using Microsoft.Win32;
using QuasaVan;
using QuasaVan.Properties;
using Xunit;

// The service's administration, report, licence and version operations over the SQL Server stand-in.
[Collection("Server")]
public class AdministrationTests
{
    private readonly ServerFixture server;

    public AdministrationTests(ServerFixture server)
    {
        this.server = server;
    }

    [Fact]
    public void SmtpSettingsAreSavedAndATestMessageArrives()
    {
        // Binding to port 0 makes the OS choose a free port. The listener is stopped right away so
        // the SMTP process can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Debian's python3-aiosmtpd: its default handler prints every message it receives.
        var start = new ProcessStartInfo("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:" + port) { UseShellExecute = false, RedirectStandardOutput = true };
        using (Process smtp = Process.Start(start))
        {
            try
            {
                server.Service().SetSMPTsetting("127.0.0.1", "pam@example.local", port);
                PasswordSettings rule;
                new PrivilegedAccountManager(ServerFixture.User, false).Administration.PasswordRules.Add("Administration rule", out rule);
                // What WCF sends the client.
                XElement administration = Serialized(server.Service().GetAdministration());
                Assert.Equal(new[] { "127.0.0.1", "pam@example.local", port.ToString() },
                    new[] { "Server", "SenderAddress", "Port" }.Select(name => Member(administration, "SMTPSettings", name)));
                Assert.Equal(ServerFixture.Database, Member(administration, "DBSettings", "DatabaseName"));
                Assert.Contains(rule.Guid, Member(administration, "PasswordRules", "Rules"));
                rule.Delete();
                // The audit text includes the port, which is new on each run, so rows from earlier
                // runs do not match.
                Assert.Equal(1, Count("SELECT COUNT(*) FROM audit WHERE description = N'" + string.Format(Resources.STR_EMAILSETTINGPORTSAVED, port) + "'"));

                // Waits up to 50 × 100 ms, about 5 s, for the SMTP server to accept connections
                // before the test message is sent.
                for (int i = 0; i < 50 && !Listening(port); i++)
                    System.Threading.Thread.Sleep(100);
                server.Service().VerifyEmail("admin@example.local");
            }
            finally
            {
                // The SMTP process is killed even when an assert fails. Because it has exited, the
                // ReadToEnd that follows reaches the end of the pipe.
                smtp.Kill();
            }
            string received = smtp.StandardOutput.ReadToEnd();
            Assert.Contains("To: admin@example.local", received);
            Assert.Contains("From: pam@example.local", received);
        }
    }

    [Fact]
    public void ReportsAreListedWithTheirDescriptions()
    {
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ServerFixture.Product + @"\DBSettings"))
            key.SetValue("ReportServerURL", "http://127.0.0.1/ReportServer?");

        var reports = server.Service().GetReports().OrderBy(r => r.Name).ToList();

        Assert.Equal(new[] { "Accounts", "AuditTrail", "CheckOuts" }, reports.Select(r => r.Name));
        // After sorting, index 1 is AuditTrail, and its URL is the registry value followed by
        // "%2f", the URL encoding of "/", and the report name.
        Assert.Equal("http://127.0.0.1/ReportServer?%2fAuditTrail", reports[1].URL);
        Assert.StartsWith("Audit trail: who did what and when", reports[1].Description);
        Assert.All(reports, r => Assert.NotEmpty(r.Description));
    }

    [Fact]
    public void LicenceIsReportedAndACodeRefused()
    {
        EllaVanPrivilegedAccountManager service = server.Service();
        XElement licence = Serialized(service.GetLicense());
        Assert.Equal("true", Member(licence, "isFreeware"));
        Assert.Equal("true", Member(licence, "isEval"));

        FaultException refused = Assert.Throws<FaultException>(() => service.ChangeLicense("Example Ltd", 100, "AAAA-BBBB-CCCC"));
        Assert.Equal(Resources.STR_ERROR_LICENSE_CODE, refused.Message);
    }

    [Fact]
    public void OnlyTheLocalAdministratorMayChangeTheLicence()
    {
        // A user other than the fixture's own, in the same domain, is refused before the licence
        // code is checked.
        EllaVanPrivilegedAccountManager service = server.Service(Environment.UserDomainName + @"\bob");
        FaultException refused = Assert.Throws<FaultException>(() => service.ChangeLicense("Example Ltd", 100, "AAAA-BBBB-CCCC"));
        Assert.Equal(Resources.STR_ERROR_ACCESSDENIED, refused.Message);
    }

    [Fact]
    public void GetVersionRefusesADatabaseNewerThanTheService()
    {
        // A database version above the service's own makes GetVersion fail. The finally block puts
        // back 4.0.122 for the other tests.
        server.Execute("UPDATE pam_settings SET setting_value = N'4.0.200' WHERE setting_name = N'PAMVersion'");
        try
        {
            FaultException refused = Assert.Throws<FaultException>(() => server.Service().GetVersion());
            Assert.Equal(Resources.STR_ERROR_DBVERSION_BIG, refused.Message);
        }
        finally
        {
            server.Execute("UPDATE pam_settings SET setting_value = N'4.0.122' WHERE setting_name = N'PAMVersion'");
        }
    }

    /// <summary>
    /// The runtime type is used so the whole object is serialized; the stream is rewound before
    /// Load, which would otherwise read from its end.
    /// </summary>
    static XElement Serialized(object value)
    {
        var stream = new MemoryStream();
        new DataContractSerializer(value.GetType()).WriteObject(stream, value);
        stream.Position = 0;
        return XElement.Load(stream);
    }

    /// <summary>
    /// Walks down the child elements by local name, which ignores the data contract namespace.
    /// Single throws when a step is missing or repeated. For example, ("SMTPSettings", "Port")
    /// gives the port as text.
    /// </summary>
    static string Member(XElement element, params string[] path)
    {
        foreach (string name in path)
            element = element.Elements().Single(e => e.Name.LocalName == name);
        return element.Value;
    }

    /// <summary>
    /// Opens a new connection to the test database and converts the first column of the first row
    /// to an int.
    /// </summary>
    int Count(string sql)
    {
        using (var connection = new SqlConnection(server.Sql.ConnectionString(ServerFixture.Database)))
        {
            connection.Open();
            return Convert.ToInt32(new SqlCommand(sql, connection).ExecuteScalar());
        }
    }

    /// <summary>
    /// A connection that is refused throws SocketException, which means nothing is listening yet. A
    /// connection that succeeds is closed at once by the using block.
    /// </summary>
    static bool Listening(int port)
    {
        try
        {
            using (new TcpClient("127.0.0.1", port))
                return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }
}
