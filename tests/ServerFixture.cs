using System;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using EllaVanLib;
using Microsoft.Win32;
using QuasaVan;
using Xunit;

// The tests share the registry and the server library's static database connection: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The server library over the SQL Server stand-in, with the settings the setup tool writes (HKLM under a registry folder
// of the tests' own) and the install folder = the tests' folder (ProvidersTool.exe, AccountTypes.xml).
// The service object is made as IIS would make it, but just behind its constructor's licence and host gate, which
// cannot run here (see README): the operations run over the BelveVex.PrivilegedAccountManager that initialization() makes.
public class ServerFixture : IDisposable
{
    public const string Product = @"SOFTWARE\EllaVan\Privileged Account Manager";
    public const string Database = "PAM";
    public static readonly string User = Environment.UserDomainName + @"\" + Environment.UserName;
    public readonly SqlServerStandIn Sql;

    public ServerFixture()
    {
        // Only set when empty, so a registry folder chosen earlier in this process or by the
        // runner is kept, and the fixture and the setup tool tests share it.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH")))
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid().ToString("N"))).FullName);
        Sql = new SqlServerStandIn();
        using (SqlConnection connection = new SqlConnection(Sql.ConnectionString("master")))
        {
            connection.Open();
            new SqlCommand("create database [" + Database + "]", connection).ExecuteNonQuery();
        }
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Product))
            key.SetValue("InstallDir", AppDomain.CurrentDomain.BaseDirectory);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Product + @"\DBSettings"))
        {
            key.SetValue("Server", Sql.Server);
            key.SetValue("Database", Database);
            key.SetValue("UserName", SqlServerStandIn.User);
            key.SetValue("Integrated Security", 0);
        }
        new LSA_Utils("L$PAMDatabasePassword").SavePrivateData(SqlServerStandIn.Password);
        // VerifyDB runs last, after the install folder, database settings and password are all in
        // place.
        Invoke(Service(), "VerifyDB");
    }

    // The service for a user of this machine's domain.
    public EllaVanPrivilegedAccountManager Service(string user = null)
    {
        // No constructor and no field initializers run. PAM is the only field set, so every other
        // instance field stays null or zero.
        var service = (EllaVanPrivilegedAccountManager)FormatterServices.GetUninitializedObject(typeof(EllaVanPrivilegedAccountManager));
        typeof(EllaVanPrivilegedAccountManager).GetField("PAM", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(service, new BelveVex.PrivilegedAccountManager(user ?? User, false));
        return service;
    }

    public static object Invoke(object target, string method, params object[] args)
    {
        try
        {
            // Non-public methods are included so that operations such as VerifyDB can be called.
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            // The operation's own exception is rethrown so that tests can assert on its type.
            throw e.InnerException;
        }
    }

    public void Execute(string sql)
    {
        using (SqlConnection connection = new SqlConnection(Sql.ConnectionString(Database)))
        {
            connection.Open();
            new SqlCommand(sql, connection).ExecuteNonQuery();
        }
    }

    public void Dispose()
    {
        Sql.Dispose();
    }
}

[CollectionDefinition("Server")]
public class ServerCollection : ICollectionFixture<ServerFixture>
{
}
