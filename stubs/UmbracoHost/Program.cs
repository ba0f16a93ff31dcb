/*
 * Stand-in for the Umbraco 13 host, whose runtime is not served here: it builds the real
 * UmbracoBuilder from Umbraco.Cms.Core, and parses and gathers package manifests as the host does.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Umbraco.Cms.Core.Composing;
using Umbraco.Cms.Core.DependencyInjection;
using Umbraco.Cms.Core.Manifest;

namespace UmbracoHost
{
    public static class Program
    {
        public static IUmbracoBuilder CreateBuilder()
        {
            var loggerFactory = NullLoggerFactory.Instance;
            var typeFinder = new TypeFinder(NullLogger<TypeFinder>.Instance, new DefaultUmbracoAssemblyProvider(typeof(Program).Assembly, loggerFactory));
            var builder = new UmbracoBuilder(new ServiceCollection(), new ConfigurationBuilder().Build(), new TypeLoader(typeFinder, NullLogger<TypeLoader>.Instance));
            builder.Services.AddSingleton<IManifestParser, ManifestParser>();
            return builder;
        }

        public static IEnumerable<PackageManifest> GatherManifests(IUmbracoBuilder builder)
        {
            builder.Build();
            return builder.Services.BuildServiceProvider().GetRequiredService<IManifestParser>().GetManifests();
        }

        public static void Main()
        {
            foreach (var manifest in GatherManifests(CreateBuilder().AddComposers()))
            {
                Console.WriteLine($"{manifest.PackageName} {manifest.Version}");
            }
        }
    }

    internal class ManifestParser : IManifestParser
    {
        private readonly ManifestFilterCollection _filters;

        public ManifestParser(ManifestFilterCollection filters)
        {
            _filters = filters;
        }

        public string AppPluginsPath { get; set; } = string.Empty;

        /// <summary>
        /// This stub throws here, unlike Umbraco, whose parser combines all gathered manifests into
        /// one.
        /// </summary>
        public CompositePackageManifest CombinedManifest => throw new NotSupportedException();

        public PackageManifest ParseManifest(string text) => JsonConvert.DeserializeObject<PackageManifest>(text)!;

        /// <summary>
        /// This stub starts from an empty list, so the result holds only what the registered
        /// manifest filters add, unlike Umbraco, whose parser also reads package.manifest files
        /// under App_Plugins.
        /// </summary>
        public IEnumerable<PackageManifest> GetManifests()
        {
            var manifests = new List<PackageManifest>();
            _filters.Filter(manifests);
            return manifests;
        }
    }
}
