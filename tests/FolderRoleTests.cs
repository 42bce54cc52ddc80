/*
 * Exercises folder, role, trustee, password-rule and managed-system operations on
 * EllaVanPrivilegedAccountManager as the fixture's default caller. Permission checks call as other
 * domain users through server.Service(name). SaveRule stores a rule under a new GUID, and Scalar
 * queries SQL Server directly to check what the service writes outside its own calls.
 * RolesAndTrustees creates a ReportServer catalog database, the report registry values and a
 * DirectoryStandIn, and deletes the registry key in finally.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Security;
using System.ServiceModel;
using BelveVex;
using Microsoft.Win32;
using QuasaVan;
using QuasaVan.Properties;
using Xunit;

// Folders, roles and trustees, password rules and managed systems through the service's operations.
[Collection("Server")]
public class FolderRoleTests
{
    private readonly ServerFixture server;
    private readonly EllaVanPrivilegedAccountManager service;
    /// <summary>
    /// Trustees added by bare name come back with this prefix, as the checks on carol, erin and PAM
    /// Admins expect.
    /// </summary>
    private static readonly string Domain = Environment.UserDomainName + @"\";

    public FolderRoleTests(ServerFixture server)
    {
        this.server = server;
        service = server.Service();
    }

    // A rule as a client sends it (WCF makes data contracts without their constructors); positions: first, middle, last.
    private string SaveRule(string name, int length, int upper, int lower, int numbers, int symbols, params SymbolSettings[] positions)
    {
        var rule = (PasswordSettings)FormatterServices.GetUninitializedObject(typeof(PasswordSettings));
        rule.Name = name;
        rule.Length = length;
        // All three positions default to allowing every kind of character. Only a full set of
        // three positions replaces them, and any other count is ignored.
        rule.FirstSymbols = rule.MiddleSymbols = rule.LastSymbols = new SymbolSettings(true, true, true, true);
        if (positions.Length == 3)
        {
            rule.FirstSymbols = positions[0];
            rule.MiddleSymbols = positions[1];
            rule.LastSymbols = positions[2];
        }
        rule.MinimumUpperCaseCount = upper;
        rule.MinimumLowerCaseCount = lower;
        rule.MinimumNumbersCount = numbers;
        rule.MinimumSymbolsCount = symbols;
        // The caller chooses the rule's GUID and gets it back, so tests can load or delete the
        // rule later.
        string guid = Guid.NewGuid().ToString();
        service.SavePasswordSettings(guid, rule);
        return guid;
    }

    private object Scalar(string database, string sql)
    {
        using (var connection = new SqlConnection(server.Sql.ConnectionString(database)))
        {
            connection.Open();
            // COUNT(*) comes back as a boxed int, which is why the tests compare it with the int
            // 1.
            return new SqlCommand(sql, connection).ExecuteScalar();
        }
    }

    [Fact]
    public void FolderTree()
    {
        QuasaVan.Folder root = service.AddRootFolder("Tree");
        Assert.Contains(service.GetRootFolders(), f => f.Guid == root.Guid);
        QuasaVan.Folder child = service.AddChildFolder("Databases", root.Guid);
        QuasaVan.Folder grandchild = service.AddChildFolder("Reporting", child.Guid);
        Assert.Equal(root.Guid, service.ParentFolder(child.Guid).Guid);
        Assert.Equal(new[] { "Databases" }, service.ChildFolders(root.Guid).Select(f => f.Name));

        string rule = SaveRule("Folder rule", 12, 1, 1, 1, 1);
        AutomaticallyChangePassword change = service.FolderLoad(child.Guid).AutomaticallyChangePassword;
        change.Enabled = true;
        change.Day = 7;
        // The first false shows up as PasswordMaintenanceInheritanceEnabled false and 4 as
        // MaximumPasswordCheckoutDuration. The auto-change with Day 7 and the rule are stored on
        // child.
        service.FolderSave(child.Guid, false, CheckinBehavior.NoChange, true, 4, change, rule);
        QuasaVan.Folder loaded = service.FolderLoad(child.Guid);
        Assert.False(loaded.PasswordMaintenanceInheritanceEnabled);
        Assert.Equal(4, loaded.MaximumPasswordCheckoutDuration);
        Assert.Equal(7, loaded.AutomaticallyChangePassword.Day);
        Assert.Equal(rule, loaded.PasswordSettings.Guid);
        loaded = service.FolderLoad(grandchild.Guid);    // inherits its parent's settings
        Assert.Equal(CheckinBehavior.NoChange, loaded.CheckinBehavior);
        Assert.True(loaded.AutomaticallyChangePassword.Enabled);

        new ProvidersLib.ManageProviders().LoadProviders();    // the installation's account types file
        string type = service.GetAccountTypes().First().GUID;
        service.AddGenericAccount("tree-sa", type, grandchild.Guid, "Secret1!");
        // Deleting child removes its subtree: root has no children left, and the account in
        // grandchild can no longer be found.
        service.DeleteFolder(child.Guid);
        Assert.Empty(service.ChildFolders(root.Guid));
        Assert.Empty(service.FindAccounts("tree-sa", type));
    }

    [Fact]
    public void RolesAndTrustees()
    {
        Scalar("master", "CREATE DATABASE ReportServer");
        Scalar("ReportServer", "CREATE TABLE Users (UserID nvarchar(36), UserType int, AuthType int, UserName nvarchar(260)); CREATE TABLE Roles (RoleID nvarchar(36), RoleName nvarchar(260));"
            + " CREATE TABLE Catalog (Path nvarchar(425), PolicyID nvarchar(36)); CREATE TABLE PolicyUserRole (ID nvarchar(36), RoleID nvarchar(36), UserID nvarchar(36), PolicyID nvarchar(36));"
            + " INSERT INTO Roles VALUES (N'r1', N'Browser'); INSERT INTO Catalog VALUES (N'', N'p1')");    // the report server's catalog
        // ReportsAreInstalled and ReportsDatabaseName point the service at that catalog. The whole
        // Configuration key is deleted in finally, and the using disposes the directory after it.
        string configuration = ServerFixture.Product + @"\Configuration";
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(configuration))
        {
            key.SetValue("ReportsAreInstalled", 1);
            key.SetValue("ReportsDatabaseName", "ReportServer");
        }
        using (new DirectoryStandIn())    // the trustee steps read the connected user's groups from the directory
        try
        {
            QuasaVan.Role managers = service.GetRootRoles().Single(r => r.Type == RoleType.AccountManager);
            Assert.Contains(RoleType.ReportViewers, service.GetRolesTypes());
            QuasaVan.Role helpdesk = service.AddChildRole("Helpdesk", "First line", managers.Guid);
            Assert.Equal(managers.Guid, service.ParentRole(helpdesk.Guid).Guid);
            Assert.Contains(service.ChildRoles(managers.Guid), r => r.Name == "Helpdesk");
            service.ChangeRole(helpdesk.Guid, "Second line");
            Assert.Equal("Second line", service.LoadRole(helpdesk.Guid).Description);

            string carol = Domain + "carol";
            // Adding carol to Helpdesk also makes her a db_datareader member in the product
            // database and gives her the Browser role r1 on the report server, as the two counts
            // check.
            service.AddTrustee("carol", "Night shift", helpdesk.Guid);
            Assert.Equal(new[] { carol }, service.GetTrusteeList("", helpdesk.Guid).Select(t => t.Name));
            Assert.Equal(1, Scalar(ServerFixture.Database, "SELECT COUNT(*) FROM sys.database_role_members WHERE role_name = N'db_datareader' AND member_name = N'" + carol + "'"));
            Assert.Equal(1, Scalar("ReportServer", "SELECT COUNT(*) FROM PolicyUserRole p JOIN Users u ON u.UserID = p.UserID WHERE u.UserName = N'" + carol + "' AND p.RoleID = N'r1'"));
            QuasaVan.Role byTrustee = service.GetRoleByTrustee(carol);
            Assert.Equal(new object[] { helpdesk.Guid, "Helpdesk", RoleType.AccountManager }, new object[] { byTrustee.Guid, byTrustee.Name, byTrustee.Type });
            // Once carol is a trustee, validating her again is refused and names her.
            Assert.Equal(string.Format(Resources.STR_ERROR_ADD_TRUSTEE_INTABLE, carol), Assert.Throws<FaultException>(() => service.ValidateTrustee(carol, helpdesk.Guid)).Message);
            // Returns the name when the caller may delete that trustee.
            Assert.Equal(carol, service.IsPossiblyDelete(carol));
            service.MoveTrustee(managers.Guid, carol);
            Assert.Equal(managers.Guid, service.GetRoleByTrustee(carol).Guid);
            service.DeleteTrustee(carol);
            Assert.Null(service.GetRoleByTrustee(carol));
            // Deleting a trustee that is already gone returns null instead of throwing.
            Assert.Null(service.DeleteTrustee(carol));

            service.AddTrustee("carol", "", helpdesk.Guid);
            // DeleteAllTrustees empties the role, which lets DeleteRole then remove Helpdesk.
            service.DeleteAllTrustees(helpdesk.Guid);
            Assert.Empty(service.GetTrusteeList("", helpdesk.Guid));
            service.DeleteRole(helpdesk.Guid);
            Assert.DoesNotContain(service.ChildRoles(managers.Guid), r => r.Name == "Helpdesk");

            // alice is a member of the directory group PAM Admins: she may not remove the group's trustee
            service.AddTrustee("PAM Admins", "", managers.Guid);
            Assert.Equal(Resources.STR_ERROR_MOVE_USER_INROLE, Assert.Throws<FaultException>(() => server.Service(Domain + "alice").IsPossiblyDelete(Domain + "PAM Admins")).Message);
            service.DeleteTrustee(Domain + "PAM Admins");
        }
        finally
        {
            Registry.LocalMachine.DeleteSubKeyTree(configuration);
        }
    }

    [Fact]
    public void PasswordRules()
    {
        string guid = SaveRule("Strong", 16, 2, 3, 4, 1);
        Assert.Contains(service.GetAllPasswordSettings(), r => r.Guid == guid && r.Name == "Strong");
        PasswordSettings rule = service.LoadPasswordSettings(guid);
        for (int i = 0; i < 2; i++)    // each password of the rule meets it
        {
            // GetNewPassword returns a SecureString; NetworkCredential turns it back into plain
            // text so its characters can be counted.
            string password = new NetworkCredential("", (SecureString)ServerFixture.Invoke(rule, "GetNewPassword")).Password;
            Assert.Equal(16, password.Length);
            Assert.True(password.Count(char.IsUpper) >= 2 && password.Count(char.IsLower) >= 3, password);
            // Any character that is neither a letter nor a digit counts as a symbol.
            Assert.True(password.Count(char.IsDigit) >= 4 && password.Count(c => !char.IsLetterOrDigit(c)) >= 1, password);
        }
        service.DeletePasswordSettings(guid);
        Assert.DoesNotContain(service.GetAllPasswordSettings(), r => r.Guid == guid);

        // each part of a password has only the kinds of characters its position allows (upper; lower and digits; digits)
        rule = service.LoadPasswordSettings(SaveRule("Positions", 12, 1, 1, 1, 0,
            new SymbolSettings(true, false, false, false), new SymbolSettings(false, true, true, false), new SymbolSettings(false, false, true, false)));
        // For length 12 the expected pattern splits 3, 6 and 3: upper case first, then lower case
        // or digits, then digits.
        Assert.Matches("^[A-Z]{3}[a-z0-9]{6}[0-9]{3}$", new NetworkCredential("", (SecureString)ServerFixture.Invoke(rule, "GetNewPassword")).Password);
    }

    [Fact]
    public void ManagedSystems()
    {
        new ProvidersLib.ManageProviders().LoadProviders();    // the installation's account types file
        QuasaVan.Folder folder = service.AddRootFolder("Systems");
        QuasaVan.Account account = service.AddGenericAccount("backup", service.GetAccountTypes().First().GUID, folder.Guid, "Secret1!");
        ManagedSystem system = service.AddManagedSystem("web01", account.Guid, "Web server");
        Assert.Equal(new[] { "web01" }, service.AccountLoad(account.Guid).ManagedSystems.Systems.Select(s => s.Name));
        // DeleteManagedSystem returns the removed system, whose GUID matches the one added.
        Assert.Equal(system.Guid, service.DeleteManagedSystem(system.Guid, account.Guid).Guid);
        Assert.Empty(service.AccountLoad(account.Guid).ManagedSystems.Systems);
    }

    [Fact]
    public void RootFolderCannotBeDeleted()
    {
        QuasaVan.Folder root = service.AddRootFolder("Root");
        // The refusal names the folder, and the folder is still listed afterwards.
        Assert.Equal(string.Format(Resources.STR_ERROR_DELETE_ROOT_FOLDER, "Root"), Assert.Throws<FaultException>(() => service.DeleteFolder(root.Guid)).Message);
        Assert.Contains(service.GetRootFolders(), f => f.Guid == root.Guid);
    }

    [Fact]
    public void SystemRoleCannotBeDeleted()
    {
        QuasaVan.Role viewers = service.GetRootRoles().Single(r => r.Type == RoleType.ReportViewers);
        // A root role of a system type is refused with its name in the message.
        Assert.Equal(string.Format(Resources.STR_ERROR_DELETE_SYSTEM_ROLE, viewers.Name), Assert.Throws<FaultException>(() => service.DeleteRole(viewers.Guid)).Message);
    }

    [Fact]
    public void TrusteeMayNotRemoveItself()
    {
        QuasaVan.Role administrators = service.GetRootRoles().Single(r => r.Type == RoleType.SystemAdministrators);
        service.AddTrustee("erin", "", administrators.Guid);
        EllaVanPrivilegedAccountManager erin = server.Service(Domain + "erin");
        // Called as erin, both deleting and moving her own trustee entry are refused, and the last
        // check shows her role unchanged.
        Assert.Equal(Resources.STR_ERROR_MOVE_USER_INROLE, Assert.Throws<FaultException>(() => erin.DeleteTrustee(Domain + "erin")).Message);
        Assert.Equal(Resources.STR_ERROR_MOVE_USER_INROLE, Assert.Throws<FaultException>(() => erin.MoveTrustee(administrators.Guid, Domain + "erin")).Message);
        Assert.Equal(administrators.Guid, service.GetRoleByTrustee(Domain + "erin").Guid);
    }

    [Fact]
    public void EmptyNameIsRejected()
    {
        QuasaVan.Role operators = service.GetRootRoles().Single(r => r.Type == RoleType.AccountsOperators);
        // An empty name adds nothing: AddTrustee returns null instead of throwing, and the role's
        // trustee list stays empty.
        Assert.Null(service.AddTrustee("", "", operators.Guid));
        Assert.Empty(service.GetTrusteeList("", operators.Guid));
    }

    [Fact]
    public void UserWithoutRoleIsDenied()
    {
        // A caller with no trustee entry is denied each of these reads with
        // STR_ERROR_ACCESSDENIED.
        EllaVanPrivilegedAccountManager nobody = server.Service(Domain + "nobody");
        Assert.Equal(Resources.STR_ERROR_ACCESSDENIED, Assert.Throws<FaultException>(() => nobody.GetRootFolders()).Message);
        Assert.Equal(Resources.STR_ERROR_ACCESSDENIED, Assert.Throws<FaultException>(() => nobody.GetRootRoles()).Message);
        Assert.Equal(Resources.STR_ERROR_ACCESSDENIED, Assert.Throws<FaultException>(() => nobody.GetAllPasswordSettings()).Message);
    }
}
