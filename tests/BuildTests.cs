using Xunit;

public class BuildTests
{
    // The server library's resource class names the embedded resources the library reads.
    [Fact]
    public void ServerLibraryResourcesAreNamed()
    {
        Assert.Equal("QuasaVan.Properties.Resources", QuasaVan.Properties.Resources.ResourceManager.BaseName);
    }
}
