/*
 * Checks that VerifyDB refuses the database once its stored PAMVersion setting is lowered, and
 * that the fault carries the version resource message.
 */
using System.ServiceModel;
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
            // The value is restored in finally because the Server collection shares one database,
            // so a failed assertion would otherwise leave VerifyDB refusing it in later tests.
            server.Execute("UPDATE pam_settings SET setting_value = N'4.0.122' WHERE setting_name = N'PAMVersion'");
        }
    }
}
