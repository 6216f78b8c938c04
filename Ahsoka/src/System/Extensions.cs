/*
 * Discovers, loads and tracks extension assemblies. LoadExtensions scans a folder for
 * ".extensioninfo.json" files and records each configuration in Configurations. It then loads the
 * DLLs from that extension's lib folder, and optionally its ux folder, into one collectible
 * AssemblyLoadContext, registering each assembly with ClassLoader and keeping a weak reference in
 * ExtensionLibraries. Calling LoadExtensions again with an existing extensions folder first
 * removes those assemblies, clears both lists and unloads the old context. GetExtensions and
 * GetCommands create instances from the loaded assemblies. InstallExtension and
 * CreateAhsokaCommandLine use the recorded configurations to copy extension files into a package,
 * and to generate and publish a command-line project that references them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Ahsoka.Installer;
using Ahsoka.ServiceFramework;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using System.Reflection;
using System.Runtime.Loader;
using Ahsoka.Properties;
using System.Threading;

namespace Ahsoka.System
{
    public class Extensions
    {
        internal const string LibFolder = "lib";

        internal const string UxFolder = "ux";

        /// <summary>
        /// Used both as the folder name looked up when no path is given and as the first segment of
        /// the package keys built by InstallExtension.
        /// </summary>
        internal const string ExtensionsFolder = ".extensions";

        /// <summary>
        /// Weak references do not keep an assembly alive, so the collectible context can actually
        /// be unloaded; LoadExtension inserts new libraries at the front while AddPrivateExtension
        /// appends.
        /// </summary>
        private static List<WeakReference<Assembly>> ExtensionLibraries { get; set; } = [];

        /// <summary>
        /// Holds at most one entry per PackageName, in the order LoadExtensions found them, and is
        /// cleared whenever extensions are reloaded.
        /// </summary>
        internal static List<ExtensionConfiguration> Configurations { get; private set; } = [];

        /// <summary>
        /// Null until the first LoadExtensions call that finds an existing extensions folder;
        /// replaced on every later such call.
        /// </summary>
        private static AssemblyLoadContext currentLoadContext;

        /// <summary>
        /// Meant for assemblies the host already loaded itself: the Program.cs generated by
        /// CreateProject calls this for each package. The assembly is not registered with
        /// ClassLoader here, but a later reload still removes it from ClassLoader and clears it
        /// from the list.
        /// </summary>
        public static void AddPrivateExtension(Assembly assembly)
        {
            ExtensionLibraries.Add(new WeakReference<Assembly>(assembly));
        }

        internal static void InstallExtension(Dictionary<string, byte[]> additionalFiles, string extensionName, IProgress<string> progress = null)
        {
            // We need to add the files in the .extensions path - organized by extension name.
            var extension = Configurations.FirstOrDefault(x => x.ExtensionName == extensionName);
            // An unknown extension name is only reported through progress, and additionalFiles is
            // left unchanged.
            if (extension == null)
            {
                progress?.Report("No extension found for " + extensionName);
                return;
            }

            // This is a folder that includes all of the source files..
            string extensionSourcePath = Path.GetDirectoryName(extension.FilePath);

            // So out base is something like C:\xyz\extension\output
            // We need to trim off C:\xyz\extension\output from everything..
            // i.e {extensionPath}/.jsonfile, .{extensionPath}/lib/file., ..
            // and add after   .extension/{extensionName}/

            foreach (var file in Directory.GetFiles(extensionSourcePath, "*", SearchOption.AllDirectories))
            {
                if (!file.Contains("\\ux\\") && !file.Contains("\\demos"))
                {
                    // Example: with source folder C:\x\out, the file C:\x\out\lib\Foo.dll becomes
                    // "\lib\Foo.dll" here, then ".extensions/Foo/lib/Foo.dll" for extension "Foo".
                    string subFile = file.Replace(extensionSourcePath, "");
                    string packageFile = $"{ExtensionsFolder}/{extensionName}/{subFile.Replace("\\", "/").TrimStart('/')}";
                    additionalFiles[packageFile] = File.ReadAllBytes(file);
                }
            }
        }

        /// <summary>
        /// An empty extPath is resolved from the application base directory. includeUx also loads
        /// each extension's ux DLLs.
        /// </summary>
        public static void LoadExtensions(string extPath = "", bool includeUx = false, string name = "ExtensionContext")
        {
            if (string.IsNullOrEmpty(extPath))
            {
                string callingAssemblyDirectory = AppContext.BaseDirectory;
                extPath = PlatformSupportPathInfo.FindPlatformSupportPath(callingAssemblyDirectory, ExtensionsFolder, "UnknownTarget");
            }

            // Returning here keeps any previously loaded extensions, since nothing has been
            // cleared or unloaded yet.
            if (!Directory.Exists(extPath))
            {
                // No Extensions folder - when packaging this may be normal..
                return;
            }

            AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Extension Path is {extPath}");

            // Assemblies are removed from ClassLoader before the lists are cleared and the context
            // is unloaded, so ClassLoader no longer creates types from an assembly that is about
            // to go away. Unload only starts unloading; memory is reclaimed once nothing
            // references those assemblies.
            if (currentLoadContext != null)
            {
                // We may be reloading an extension - find all libraries and remove from the class loader.
                foreach (var weakAssembly in ExtensionLibraries)
                {
                    if (weakAssembly.TryGetTarget(out var assembly))
                    {
                        ClassLoader.RemoveAssembly(assembly);
                    }
                }

                ExtensionLibraries.Clear();
                Configurations.Clear();

                currentLoadContext.Unload();
                currentLoadContext = null;
            }

            // Created collectible (second argument true) so that the next reload can unload it.
            currentLoadContext = new AssemblyLoadContext("ExtensionContext", true);

            // Search all sub folders in this folder, find .extension files and add the EXTENSIONNAME/lib/*.dll files
            if (Directory.Exists(extPath))
            {
                // Searched recursively. When two files share a PackageName, only the first one
                // found is kept and later ones are skipped.
                foreach (var file in Directory.GetFiles(extPath, "*.extensioninfo.json", SearchOption.AllDirectories))
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Low, $"AhsokaExtensions - {file}");

                    // A bad JSON file, or a null result that fails when FilePath is set, is
                    // silently skipped. Because the configuration is added before LoadExtension,
                    // it stays listed even when none of its DLLs load.
                    try
                    {
                        var extInfoConfiguration = JsonUtility.Deserialize<ExtensionConfiguration>(File.ReadAllText(file));
                        extInfoConfiguration.FilePath = file;
                        if (!Configurations.Any(x => x.PackageName == extInfoConfiguration.PackageName))
                        {
                            Configurations.Add(extInfoConfiguration);
                            LoadExtension(extInfoConfiguration, includeUx);
                            AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Loading Module {extInfoConfiguration.ExtensionName}");
                        }
                    }
                    catch
                    {
                        // Some error ocurred - skip this extension and continue with the rest..
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy, so callers can iterate while loading inserts into or clears the shared
        /// list. When asked, it appends this executing core assembly at the end.
        /// </summary>
        internal static List<WeakReference<Assembly>> GetExtensionLibraries(bool includeCoreLibrary = false)
        {
            var libraries = ExtensionLibraries.ToList();
            if (includeCoreLibrary)
            {
                libraries.Add(new WeakReference<Assembly>(Assembly.GetExecutingAssembly()));
            }

            return libraries;
        }

        /// <summary>
        /// Creates one instance through ClassLoader of every type in each still-alive extension
        /// assembly that is assignable to T, in ExtensionLibraries order. The core library is not
        /// searched, and collected assemblies are skipped.
        /// </summary>
        internal static List<T> GetExtensions<T>() where T : class
        {
            List<T> extensions = new List<T>();
            var libraries = GetExtensionLibraries();
            foreach (var weakLibrary in libraries)
            {
                if (weakLibrary.TryGetTarget(out var library))
                {
                    foreach (var type in library.DefinedTypes)
                    {
                        if (typeof(T).IsAssignableFrom(type))
                        {
                            extensions.Add(ClassLoader.CreateType(type) as T);
                        }
                    }
                }
            }

            return extensions;
        }

        /// <summary>
        /// Returns the JSON file path first, then the DLLs directly inside lib, then those inside
        /// ux when includeUx is set. Subfolders are not searched, and an unknown extension name
        /// gives an empty list.
        /// </summary>
        private static List<string> GetExtensionFiles(string extension, bool includeUx)
        {
            var results = new List<string>();
            var config = Configurations.FirstOrDefault(x => x.ExtensionName == extension);
            if (config != null)
            {
                var basePath = Path.GetDirectoryName(config.FilePath);

                results.Add(config.FilePath);

                var libPath = Path.Combine(Path.GetDirectoryName(config.FilePath), LibFolder);
                if (Directory.Exists(libPath))
                {
                    foreach (var file in Directory.GetFiles(libPath, "*.dll"))
                    {
                        results.Add(file);
                    }
                }

                if (includeUx)
                {
                    libPath = Path.Combine(Path.GetDirectoryName(config.FilePath), UxFolder);
                    if (Directory.Exists(libPath))
                    {

                        foreach (var file in Directory.GetFiles(libPath, "*.dll"))
                        {
                            results.Add(file);
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Load failures are logged per file, and the loop moves on to the next DLL, so one bad
        /// library does not stop the rest of the extension.
        /// </summary>
        private static void LoadExtension(ExtensionConfiguration extensionConfiguration, bool includeUx)
        {
            foreach (var file in GetExtensionFiles(extensionConfiguration.ExtensionName, includeUx).Where(x => x.EndsWith(".dll")))
            {
                try
                {
                    // A DLL whose file name matches an assembly already in the context is skipped.
                    // For example, lib/Foo.Common.dll is not loaded again if an assembly named
                    // Foo.Common was loaded by another extension.
                    var assembly = currentLoadContext.Assemblies.FirstOrDefault(x => x.GetName().Name == Path.GetFileNameWithoutExtension(file));
                    if (assembly == null)
                    {
                        Assembly extensionLibrary = null;
                        // On desktop the bytes are read from a stream that is closed right away,
                        // so the file stays unlocked. Elsewhere the context loads directly from
                        // the path.
                        if (SystemInfo.IsDesktop())
                        {
                            // Don't lock the library on desktop - we don't want to have file locks blocking.
                            using (var fs = new FileStream(file, FileMode.Open))
                            {
                                extensionLibrary = currentLoadContext.LoadFromStream(fs);
                            }
                        }
                        else
                        {
                            extensionLibrary = currentLoadContext.LoadFromAssemblyPath(file);
                        }

                        // The assembly is tracked in ExtensionLibraries and registered with
                        // ClassLoader, so GetExtensions and ClassLoader can both create its types.
                        ExtensionLibraries.Insert(0, new WeakReference<Assembly>(extensionLibrary));
                        ClassLoader.AddAssembly(extensionLibrary);
                    }
                }
                catch
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Error Loading This Extension - " + file);
                }
            }
        }

        /// <summary>
        /// Looks only in the live assembly whose name matches the extension's PackageName, ignoring
        /// case. Each non-abstract IExtensionGenerator type whose simple name equals
        /// SdkGeneratorName is created and adds its commands into the shared result dictionary. An
        /// unknown extension gives an empty dictionary, and a failing generator is logged without
        /// stopping the others.
        /// </summary>
        internal static Dictionary<string, GeneratorCommandType> GetCommands(PackageInformation packageInfo, string extensionName, CommandTypes commandTypes)
        {
            Dictionary<string, GeneratorCommandType> result = [];
            var extension = Configurations.FirstOrDefault(x => x.ExtensionName == extensionName);
            if (extension != null)
            {
                foreach (var weakLibrary in ExtensionLibraries)
                {
                    if (weakLibrary.TryGetTarget(out var library))
                    {
                        if (library.GetName().Name.Equals(Path.GetFileNameWithoutExtension(extension.LibraryFilename), StringComparison.OrdinalIgnoreCase))
                        {
                            foreach (var type in library.DefinedTypes)
                            {
                                if (typeof(IExtensionGenerator).IsAssignableFrom(type))
                                {
                                    if (!type.IsAbstract)
                                    {
                                        if (type.Name == extension.SdkGeneratorName)
                                        {
                                            try
                                            {
                                                var generator = ClassLoader.CreateType(type, null) as IExtensionGenerator;
                                                generator.GetCommands(packageInfo, result, commandTypes);
                                            }
                                            catch (Exception ex)
                                            {
                                                AhsokaLogging.LogMessage(AhsokaVerbosity.High, ex.Message);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the output folder and writes the project and its support files through
        /// CreateProject, using the extensions listed in the package's runtime configuration. It
        /// then runs dotnet restore and dotnet publish in that folder, with progress messages
        /// between the steps.
        /// </summary>
        internal static void CreateAhsokaCommandLine(PackageInformation info, IProgress<CommandOutput> progress, string path)
        {
            Directory.CreateDirectory(path);

            string projectFile = Path.Combine(path, "Ahsoka.CommandLine.csproj");
            CreateProject(info, projectFile, info.ServiceInfo.RuntimeConfiguration.ExtensionInfo);
            CancellationToken cancellationToken = CancellationToken.None;
            progress.Report(new CommandOutput() { Data = "Restoring Nuget Packages" });

            // Each returned task is waited on, so restore finishes before publish starts and both
            // finish before this method returns.
            ProcessUtility.RunProcessAsync("dotnet", $"restore --no-cache", path, progress, cancellationToken).GetAwaiter().GetResult();

            progress.Report(new CommandOutput() { Data = " " });
            progress.Report(new CommandOutput() { Data = "Creating Optimized Service Executable" });
            // Publishes with the "Outputs" profile that CreateProject writes under
            // Properties/PublishProfiles.
            ProcessUtility.RunProcessAsync("dotnet", $"publish \"{projectFile}\" -p:PublishProfile=Outputs", path, progress, cancellationToken).GetAwaiter().GetResult();
            progress.Report(new CommandOutput() { Data = " " });
        }

        /// <summary>
        /// Builds the project from embedded templates. It stamps the current version, adds package
        /// references for Ahsoka.Core and for each configured extension at its InstalledVersion,
        /// and writes a Program.cs that calls AddPrivateExtension for each extension's main
        /// library. It also writes the publish profile.
        /// </summary>
        private static void CreateProject(PackageInformation packageInfo, string projectFile, List<ExtensionInfo> extensionInfos)
        {
            var extensionFolder = packageInfo.GetPackageExtentionFolder();

            var workingExtensions = Configurations;
            StringBuilder loaderStatement = new StringBuilder();
            string projectContent = Resources.Ahsoka_CommandLine;
            XDocument projectDoc = XDocument.Parse(projectContent);

            var propGroup = projectDoc.Descendants("PropertyGroup").FirstOrDefault();
            // Requires the template to contain a PropertyGroup; with none, FirstOrDefault returns
            // null and Add throws.
            propGroup.Add(new XElement("Version", GitVersionInformation.FullSemVer));

            var packageGroup = projectDoc.Descendants("ItemGroup").FirstOrDefault(x => x.Attributes().Any(y => y.Name == "Label" && y.Value == "Packages"));
            // Without an ItemGroup labelled "Packages", no references are added and the Program.cs
            // placeholder is replaced with nothing.
            if (packageGroup != null)
            {
                var primaryRefElement = new XElement("PackageReference");
                primaryRefElement.Add(new XAttribute("Include", "Ahsoka.Core"));
                primaryRefElement.Add(new XAttribute("Version", GitVersionInformation.FullSemVer));
                packageGroup.Add(primaryRefElement);

                // A separate collectible context is used only to read the exported types of each
                // package DLL, and it is unloaded afterwards, so these loads never enter the
                // extension context or ClassLoader.
                var context = new AssemblyLoadContext("BuildContext", true);

                foreach (var extension in extensionInfos)
                {
                    // An ExtensionInfo with no loaded configuration is skipped, as InstallExtension
                    // skips it.
                    var extensionConfig = workingExtensions.FirstOrDefault(x => x.ExtensionName == extension.ExtensionName);
                    if (extensionConfig == null)
                    {
                        continue;
                    }

                    // Add required project references..
                    var refElement = new XElement("PackageReference");
                    refElement.Add(new XAttribute("Include", extensionConfig.PackageName));
                    refElement.Add(new XAttribute("Version", extensionConfig.InstalledVersion));

                    packageGroup.Add(refElement);

                    // Get the loader entry
                    foreach (var file in GetExtensionFiles(extensionConfig.ExtensionName, false))
                    {
                        // Selects the package's main library among the lib DLLs, for example
                        // lib/Foo.Bar.dll for PackageName "Foo.Bar".
                        if (file.EndsWith(extensionConfig.PackageName + ".dll"))
                        {
                            var library = context.LoadFromAssemblyPath(file);
                            // The chosen type serves only as a handle to its assembly in the
                            // generated code. First throws if the library exports no public,
                            // non-abstract, non-generic type, which stops project creation.
                            var assemblyType = library.ExportedTypes.First(x => !x.IsAbstract && !x.IsGenericType && x.IsPublic);
                            string projectLoad = $"        Ahsoka.System.Extensions.AddPrivateExtension(typeof({assemblyType.FullName}).Assembly);";
                            loaderStatement.AppendLine(projectLoad);
                        }
                    }
                }

                // Unload this context
                context.Unload();
            }

            projectDoc.Save(projectFile);

            // Save the file..
            var programFilePath = Path.Combine(Path.GetDirectoryName(projectFile), "Program.cs");
            string fileContent = Resources.Program_cs;

            // The placeholder comment in the template receives one AddPrivateExtension line per
            // package library found.
            fileContent = fileContent.Replace("/*ClassLoaderAdds*/", loaderStatement.ToString());
            File.WriteAllText(programFilePath, fileContent);

            // Now the publish XML - tells msbuild to package for ARM Linux...
            var pubPath = Path.Combine(Path.GetDirectoryName(projectFile), "Properties", "PublishProfiles", "Outputs.pubxml");

            string pubFileContent = Resources.Publish_xmlpub;
            // OpenViewLinux targets the "linux-arm" runtime identifier; every other platform
            // family gets "linux-arm64".
            string rid = packageInfo.PlatformFamily == PlatformFamily.OpenViewLinux ? "linux-arm" : "linux-arm64";
            pubFileContent = pubFileContent.Replace("<!--RUNTIMEID-->", rid);
            Directory.CreateDirectory(Path.GetDirectoryName(pubPath));

            File.WriteAllText(pubPath, pubFileContent);
        }
    }
}
