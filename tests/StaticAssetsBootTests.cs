/*
 * Builds the host once through its composers and once by calling the package's static-assets
 * extension twice, and checks that each way yields exactly one gathered manifest, with the
 * expected package name and version.
 */
using Application.Packages.SimpleInfoLabel.Assets;
using Umbraco.Cms.Core.DependencyInjection;
using UmbracoHost;
using Xunit;

public class StaticAssetsBootTests
{
    [Fact]
    public void StartupAddsTheEmbeddedManifestUnderThePackageName()
    {
        var manifest = Assert.Single(Program.GatherManifests(Program.CreateBuilder().AddComposers()));
        Assert.Equal("Simple Info Label", manifest.PackageName);
        Assert.Equal("1.0.0", manifest.Version);
    }

    [Fact]
    public void SiteCallingTheExtensionTwiceGetsOneManifest()
    {
        var builder = Program.CreateBuilder().AddPackageStaticAssets().AddPackageStaticAssets();
        Assert.Single(Program.GatherManifests(builder));
    }
}
