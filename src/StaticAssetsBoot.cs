/*
 * At startup the composer calls the builder extension, which appends one manifest filter unless
 * one is already registered. When the host gathers package manifests, the filter reads JSON
 * embedded in this assembly, parses it with the injected parser, names it and appends it.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Umbraco.Cms.Core.Composing;
using Umbraco.Cms.Core.DependencyInjection;
using Umbraco.Cms.Core.Manifest;

namespace Application.Packages.SimpleInfoLabel.Assets
{
    /// <summary>
    /// Composer that registers the package's static assets
    /// </summary>
    public class StaticAssetsBoot : IComposer
    {
        /// <inheritdoc />
        public void Compose(IUmbracoBuilder builder)
        {
            builder.AddPackageStaticAssets();
        }
    }

    public static class PackageStaticAssetsExtensions
    {
        public static IUmbracoBuilder AddPackageStaticAssets(this IUmbracoBuilder builder)
        {
            // The Has check lets the extension be called more than once without adding the
            // manifest twice.
            if (builder.ManifestFilters().Has<PackageAssetManifestFilter>())
            {
                return builder;
            }

            builder.ManifestFilters().Append<PackageAssetManifestFilter>();

            return builder;
        }
    }

    internal class PackageAssetManifestFilter : IManifestFilter
    {
        private readonly IManifestParser _parser;

        public PackageAssetManifestFilter(IManifestParser parser)
        {
            _parser = parser;
        }
        void IManifestFilter.Filter(List<PackageManifest> manifests)
        {
            //Read embedded file for JSON manifest
            var json = PackageAssetManifestReader.ReadManifest();
            var parsed = _parser.ParseManifest(json);
            // Assigned after parsing, so this name replaces any name the parsed manifest carries.
            parsed.PackageName = "Simple Info Label";
            manifests.Add(parsed);
        }
    }
    
    internal class PackageAssetManifestReader
    {
        public static string ReadManifest()
        {
            // A resource name that matches nothing returns a null stream, and the StreamReader
            // constructor then throws.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Application.Packages.SimpleInfoLabel.package.manifest"))
            using (var reader = new StreamReader(stream!))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
