/*
 * Drives the database wizard through reflection and a Windows Forms timer, then checks what the
 * run returned, the message box texts gathered in messages, the Database registry value and the
 * version stored in the Settings table. RunWizard fills the page and answers the dialogs, and
 * CreateDatabase prepares an existing database with a chosen version. Dispose puts the registry
 * value, the stored password and DataBaseManager's connection back to the fixture's database.
 * xUnit builds a new instance for each test, so messages starts empty each time.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.ConfigureDBWizard;
using EllaVanLib.ConfigureDBWizard.Pages;
using Microsoft.Win32;
using Xunit;

// The setup tool's database page (DatabaseSetupPage) in the configuration wizard that DbWizardRunner.Probe shows
// (the save-reporting-data mode after its registry-permission step), over the server fixture's SQL Server stand-in.
// A timer plays the user: Next on each page, the fields filled once on the database page (Cancel when it comes back),
// Yes (or the given first answer) or OK on each message box, Finish on the finish page.
[Collection("Server")]
public class DatabasePageTests : IDisposable
{
    /// <summary>
    /// The type is found by name in the assembly of EllaVanPrivilegedAccountManager, and its static
    /// methods are called through reflection.
    /// </summary>
    private static readonly Type DataBaseManager = typeof(QuasaVan.EllaVanPrivilegedAccountManager).Assembly.GetType("QuasaVan.DataBaseManager");
    private readonly ServerFixture server;
    private readonly List<string> messages = new List<string>();

    public DatabasePageTests(ServerFixture server)
    {
        this.server = server;
        // Forces the static constructor of SetupToolTests to run before any form is created.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SetupToolTests).TypeHandle); // X display
    }

    /// <summary>
    /// Returns the text of Probe's result, "Ok" or "Cancel" in these tests. firstAnswer is clicked
    /// only on the first message box, later boxes get Yes, and a box with an OK button gets OK.
    /// </summary>
    private string RunWizard(string sqlServer, string database, string user, string password, string firstAnswer = "Yes")
    {
        // Ensures the fields are written only on the first visit to the database page; a second
        // visit means the page was shown again, and the timer then clicks Cancel.
        bool filled = false;
        // A Forms timer raises Tick on the thread running the message loop, so the handler can
        // read and click the open forms directly.
        var timer = new Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            List<Form> forms = Application.OpenForms.Cast<Form>().ToList();
            // An open message box is answered before the wizard behind it, and that tick does
            // nothing else.
            Form box = forms.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
            if (box != null)
            {
                // The exact wording is read from the box form's private msgbox_text field before
                // the box is answered.
                messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.BeginInvoke((Action)box.Controls.OfType<Button>().First(b => b.Text == (messages.Count == 1 ? firstAnswer : "Yes") || b.Text == "OK").PerformClick);
                return;
            }
            Form wizard = forms.OfType<Wizard>().FirstOrDefault();
            if (wizard == null) return;
            // The current page is the first control inside the wizard's first Panel.
            Control page = wizard.Controls.OfType<Panel>().First().Controls[0];
            string button = page is FinishPage ? "Finish" : page is DatabaseSetupPage && filled ? "Cancel" : "Next >";
            if (page is DatabaseSetupPage && !filled)
            {
                filled = true;
                string[] values = { sqlServer, database, user, password };
                string[] fields = { "txtServerName", "txtDatabase", "txtUsernameSQL", "txtPassword" };
                for (int i = 0; i < 4; i++)
                    ((TextBox)typeof(DatabaseSetupPage).GetField(fields[i], BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page)).Text = values[i];
            }
            wizard.BeginInvoke((Action)wizard.Controls.OfType<Button>().First(b => b.Text == button).PerformClick); // a Tick does not run while it runs
        };
        timer.Start();
        try
        {
            // DbWizardRunner is non-public, so it is created with Activator's nonPublic flag and
            // its instance method Probe is invoked.
            Type runner = typeof(DatabaseSetupPage).Assembly.GetType("DbWizardRunner");
            return runner.GetMethod("Probe", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Activator.CreateInstance(runner, true), null).ToString();
        }
        finally
        {
            // Disposing the timer stops it, so no tick can click forms after this run.
            timer.Dispose();
        }
    }

    /// <summary>
    /// Returns the first column of the first row, or null when there is no row; the connection is
    /// closed on return.
    /// </summary>
    private object Scalar(string database, string sql)
    {
        using (SqlConnection connection = new SqlConnection(server.Sql.ConnectionString(database)))
        {
            connection.Open();
            return new SqlCommand(sql, connection).ExecuteScalar();
        }
    }

    private void CreateDatabase(string database, int version)
    {
        Scalar("master", "create database [" + database + "]");
        // Creates a database holding only a Settings row with the given version: 3 for the update
        // test, 5 for the refusal test.
        Scalar(database, "CREATE TABLE [dbo].[Settings] ([version] int NOT NULL)\nINSERT INTO [dbo].[Settings] ([version]) VALUES (" + version + ")");
    }

    private static string Setting(string name)
    {
        return (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + ServerFixture.Product + @"\DBSettings", name, null);
    }

    // The tests share the registry, and DataBaseManager keeps the connection string it made: back to the fixture's database.
    public void Dispose()
    {
        Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + ServerFixture.Product + @"\DBSettings", "Database", ServerFixture.Database);
        new LSA_Utils("L$PAMDatabasePassword").SavePrivateData(SqlServerStandIn.Password);
        // The Database value and the stored password are restored first, then ConnectToDb is
        // called.
        DataBaseManager.GetMethod("ConnectToDb").Invoke(null, null);
    }

    [Fact]
    public void NewDatabaseGetsTheSchemaAndSettingsTheServerLibraryReads()
    {
        new LSA_Utils("L$PAMDatabasePassword").SavePrivateData("");
        Assert.Equal("Ok", RunWizard(server.Sql.Server, "PAMWizard", SqlServerStandIn.User, SqlServerStandIn.Password));
        Assert.Equal(new[] { "The database PAMWizard does not exist on the SQL Server " + server.Sql.Server + ". Do you want to create it?" }, messages);
        Assert.Equal("PAMWizard", Setting("Database"));
        // This reconnects after the wizard switched databases; 0 accounts and version 4 show that
        // the schema and settings were created.
        DataBaseManager.GetMethod("ConnectToDb").Invoke(null, null);
        Assert.Equal(0, DataBaseManager.GetMethod("GetAccountCount", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
        Assert.Equal(4, Scalar("PAMWizard", "SELECT TOP 1 [version] FROM [dbo].[Settings]"));
    }

    [Theory]
    [InlineData("", "PAMEmpty", "pam", "pw", "Enter the name of the SQL Server.")]
    [InlineData("localhost", "", "pam", "pw", "Enter the name of the database.")]
    [InlineData("localhost", "PAMEmpty", "pam", "", "Enter the password.")]
    public void EmptyFieldIsRefused(string sqlServer, string database, string user, string password, string message)
    {
        // Each case leaves one field empty. Its message is the first box, the run ends Cancel, and
        // the Database value keeps the fixture's name.
        Assert.Equal("Cancel", RunWizard(sqlServer, database, user, password));
        Assert.Equal(message, messages[0]);
        Assert.Equal(ServerFixture.Database, Setting("Database"));
    }

    [Fact]
    public void NewerDatabaseIsRefused()
    {
        // With version 5 in Settings, the page reports the database as newer, the run ends Cancel,
        // and the stored version stays 5.
        CreateDatabase("PAMNewer", 5);
        Assert.Equal("Cancel", RunWizard(server.Sql.Server, "PAMNewer", SqlServerStandIn.User, SqlServerStandIn.Password));
        Assert.Equal("The database PAMNewer on the SQL Server " + server.Sql.Server + " is newer than this version of the product.", messages[0]);
        Assert.Equal(ServerFixture.Database, Setting("Database"));
        Assert.Equal(5, Scalar("PAMNewer", "SELECT TOP 1 [version] FROM [dbo].[Settings]"));
    }

    // No to "create it?": no settings are saved, the page comes back for another name (then Cancel).
    [Fact]
    public void NewDatabaseRefusedKeepsThePage()
    {
        Assert.Equal("Cancel", RunWizard(server.Sql.Server, "PAMRefused", SqlServerStandIn.User, SqlServerStandIn.Password, "No"));
        Assert.Equal("The database PAMRefused does not exist on the SQL Server " + server.Sql.Server + ". Do you want to create it?", messages[0]);
        Assert.Equal(ServerFixture.Database, Setting("Database"));
    }

    [Fact]
    public void OlderDatabaseIsUpdated()
    {
        CreateDatabase("PAMOlder", 3);
        Assert.Equal("Ok", RunWizard(server.Sql.Server, "PAMOlder", SqlServerStandIn.User, SqlServerStandIn.Password));
        // Version 3 is raised to 4 with no message box at all, and the Database value switches to
        // PAMOlder.
        Assert.Empty(messages);
        Assert.Equal("PAMOlder", Setting("Database"));
        Assert.Equal(4, Scalar("PAMOlder", "SELECT TOP 1 [version] FROM [dbo].[Settings]"));
    }
}
