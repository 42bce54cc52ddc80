using System.Linq;
using System.ServiceModel;
using BelveVex;
using Xunit;

// The server library's data layer over the SQL Server stand-in.
[Collection("Server")]
public class DataLayerTests
{
    private readonly ServerFixture server;

    public DataLayerTests(ServerFixture server)
    {
        this.server = server;
    }

    [Fact]
    public void FolderTreeIsStoredAndReadBack()
    {
        PrivilegedAccountManager pam = new PrivilegedAccountManager(ServerFixture.User, false);
        Folder root, child;
        pam.AddRootFolder("Data layer", out root);
        root.AddChildFolder("Web servers", out child);

        Folder stored = pam.RootFolders.Single(f => f.Guid == root.Guid);
        stored.Load();
        Assert.Equal("Data layer", stored.Name);
        Assert.Equal(new[] { "Web servers" }, stored.ChildFolders.Select(f => { f.Load(); return f.Name; }));

        child.Delete();
        Assert.Empty(stored.ChildFolders);
    }

    [Fact]
    public void DatabaseOlderThanTheServiceIsRefused()
    {
        server.Execute("UPDATE pam_settings SET setting_value = N'4.0.100' WHERE setting_name = N'PAMVersion'");
        try
        {
            FaultException refused = Assert.Throws<FaultException>(() => ServerFixture.Invoke(server.Service(), "VerifyDB"));
            Assert.Equal(QuasaVan.Properties.Resources.STR_ERROR_CURVERSION_BIG, refused.Message);
        }
        finally
        {
            server.Execute("UPDATE pam_settings SET setting_value = N'4.0.122' WHERE setting_name = N'PAMVersion'");
        }
    }
}
