/*
 * Runs command-line jobs in-process and checks what they print and which files they leave behind.
 * Run swaps Console.Out for a StringWriter around CommandLine.Execute and hands back the captured
 * text. MakeApplication first builds an application folder with a PackageInfo under the shared
 * test root. Tests that package or generate clients start from that folder, and each test uses its
 * own subfolder name.
 */
using System;
using System.IO;
using System.Linq;

namespace Ahsoka.Tests;

/// <summary>
/// Each job of the command line, run through Ahsoka.CommandLine.Execute on files the test makes.
/// One class, so the jobs run one after another (they share the console and the current folder).
/// </summary>
public class CommandLineJobTests
{
    /// <summary>
    /// Every folder the tests make lives under this root, and each test picks a distinct subfolder
    /// name so their files do not mix.
    /// </summary>
    static readonly string root = Target.Root;

    /// <summary>
    /// Returns only what the job writes to Console.Out. The restore sits in finally, so a job that
    /// throws still leaves later tests with the real console and the original current folder, even
    /// if Execute changed that folder.
    /// </summary>
    static string Run(params string[] args)
    {
        var console = Console.Out;
        var directory = Environment.CurrentDirectory;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            CommandLine.Execute(args);
        }
        finally
        {
            Console.SetOut(console);
            Environment.CurrentDirectory = directory;
        }
        // The writer is read after the console is restored, so it holds the whole output of this
        // one run.
        return output.ToString();
    }

    /// <summary>A C++ application folder and a PackageInfo written before version 3.4.</summary>
    internal static string MakeApplication(string name, string moreServices = "")
    {
        var folder = Path.Combine(root, name);
        Directory.CreateDirectory(Path.Combine(folder, "app"));
        File.WriteAllText(Path.Combine(folder, "app", "app"), "#!/bin/sh\necho app\n");
        // With $$ the single braces of the JSON stay literal and only {{moreServices}} is filled
        // in. It is spliced right after the IotService entry inside the services array, so a
        // non-empty value must begin with a comma. An empty value leaves two services.
        File.WriteAllText(Path.Combine(folder, "App.PackageInfo.json"), $$"""
            {
              "version": "1.0.0",
              "packageName": "App",
              "packageType": "pvx1Encrypted",
              "applicationType": "Cpp",
              "platformFamily": "Ubuntu64",
              "platformQualifier": "Desktop",
              "packageApplicationFolder": "app",
              "packageOutputDirectory": "out",
              "execCommand": "./app",
              "serviceInfo": { "runtimeConfiguration": { "services": [
                { "serviceName": "SystemService", "dataChannel": "5001", "tcpListenAddress": "*", "tcpConnectionAddress": "127.0.0.1" },
                { "serviceName": "IotService", "dataChannel": "5009", "tcpListenAddress": "*", "tcpConnectionAddress": "127.0.0.1" }
              {{moreServices}}] } }
            }
            """);
        return folder;
    }

    [Fact]
    public void UnknownCommandPrintsHelpWithEveryCommand()
    {
        // The help text must name all 20 commands, each in the form "--Name:".
        var output = Run("NoSuchCommand");

        Assert.Contains("Usage: Ahsoka.CommandLine --COMMAND", output);
        foreach (var command in new[] { "GenerateClients", "ProvisionDisplay", "StartInstallService", "ReturnToInstaller", "LoadApplication", "Package", "PackageCustom",
                     "PrintManifest", "Verify", "FactoryPrep", "Prep", "GetHardwareModel", "GetHardwareSerialNumber", "StartServices", "CreateSparkManifest",
                     "CreateSparkSubscription", "UploadToSpark", "UploadToSparkWithInfo", "DownloadFromSpark", "Test" })
            Assert.Contains("--" + command + ":", output);
    }

    [Fact]
    public void GenerateClientsWritesCppClientsForTheConfiguredServices()
    {
        // Adds two services with only a dataChannel, giving four configured services in all.
        var folder = MakeApplication("generate", """
            , { "serviceName": "DeviceService", "dataChannel": "5010" }, { "serviceName": "GatewayService", "dataChannel": "5011" }
            """);
        var output = Path.Combine(folder, "clients");

        // Arguments are the PackageInfo path, then the folder where clients and protos are
        // written.
        Run("GenerateClients", Path.Combine(folder, "App.PackageInfo.json"), output);

        var services = Path.Combine(output, "inc", "services");
        // The file name is passed as the failure message, so a failed check names the missing
        // file.
        foreach (var file in new[] { "SystemServiceClient.h", "SystemServiceClient.cpp", "SystemServiceMessages.hpp", "IotServiceClient.h", "AhsokaServices.h" })
            Assert.True(File.Exists(Path.Combine(services, file)), file);
        Assert.Contains("SendMessageWithResponse<GetHardwareInformationReply>(SystemMessageTypes_Ids_GET_HARDWARE_INFORMATION",
            File.ReadAllText(Path.Combine(services, "SystemServiceClient.cpp")));
        Assert.Contains("message LoadApplication {", File.ReadAllText(Path.Combine(output, "Ahsoka.Proto", "SystemService.proto")));
        // CanService is not configured, so no client may be generated for it.
        Assert.False(File.Exists(Path.Combine(services, "CanServiceClient.h")));
        // each generated proto defines what its generated client uses
        Assert.Contains("unique_ptr<UsbInfo> GetUsbInfo(", File.ReadAllText(Path.Combine(services, "DeviceServiceClient.h")));
        var deviceProto = File.ReadAllText(Path.Combine(output, "Ahsoka.Proto", "DeviceService.proto"));
        Assert.Contains("message UsbInfo {", deviceProto);
        // Line endings are normalised so the check holds whatever line ending the generator
        // writes.
        Assert.Contains("message DeviceMessageTypes {\n   enum Ids {", deviceProto.ReplaceLineEndings("\n"));
        Assert.Contains("AhsokaClientBase<GatewayMessageTypes_Ids>", File.ReadAllText(Path.Combine(services, "GatewayServiceClient.h")));
        Assert.Contains("message GatewayMessageTypes {\n   enum Ids {", File.ReadAllText(Path.Combine(output, "Ahsoka.Proto", "GatewayService.proto")).ReplaceLineEndings("\n"));
    }

    [Fact]
    public void PackageAndPrintManifestOfTheOpv()
    {
        var folder = MakeApplication("package");

        // Only the folder is given. The expected path out/App.opv matches packageOutputDirectory
        // and packageName in the written PackageInfo.
        var output = Run("Package", folder);

        var opv = Path.Combine(folder, "out", "App.opv");
        // The console text is the failure message, so an error printed by Package shows up in the
        // test result.
        Assert.True(File.Exists(opv), output);
        Assert.Contains("Package Creation at " + opv + " completed.", output);

        var manifest = Run("PrintManifest", opv);
        Assert.Contains("Platform Family:       Ubuntu64", manifest);
        // The PackageInfo says pvx1Encrypted, yet the manifest is expected to report opvEncrypted.
        Assert.Contains("Package Type:          opvEncrypted", manifest);
        Assert.Contains("Signature Is Valid:    True", manifest);
        Assert.Contains("Application ", manifest);
    }

    [Fact]
    public void PackageCustomWritesTheCustomOpv()
    {
        var folder = MakeApplication("custom");
        var customInfo = Path.Combine(folder, "CustomInfo.json");
        File.WriteAllText(customInfo, """{ "includeApplication": true }""");

        // The PackageInfo is named relative to the folder, while the custom info is a full path.
        var output = Run("PackageCustom", folder, "App.PackageInfo.json", customInfo);

        Assert.True(File.Exists(Path.Combine(folder, "out", "App.custom.opv")), output);
    }

    [Fact]
    public void PackageWithoutPackageInfoGivesItsError()
    {
        // The folder is left empty, so the named PackageInfo cannot be found there.
        var folder = Path.Combine(root, "empty");
        Directory.CreateDirectory(folder);

        var output = Run("Package", folder, "Missing.PackageInfo.json");

        // The error quotes both the name as given and the folder searched.
        Assert.Contains("Path to PackageInfo was not found Missing.PackageInfo.json in " + folder, output);
    }

    [Fact]
    public void VerifyReportsTheFactoryFolderInvalid()
    {
        // Verify takes no arguments here and is expected to judge the factory folder under
        // Target.AhsokaRoot not valid.
        Assert.Contains("Platform Folder " + Path.Combine(Target.AhsokaRoot, "factory") + " is Not Valid", Run("Verify"));
    }

    [Fact]
    public void HardwareModelAndSerialNumberOfThisDesktop()
    {
        // On a desktop the job is expected to print these fixed model and serial values.
        Assert.Contains("HardwareModel:Generic Desktop", Run("GetHardwareModel"));
        Assert.Contains("HardwareSerialNumber:12345678", Run("GetHardwareSerialNumber"));
    }

    [Fact]
    public void CreateSparkSubscriptionIsNoLongerSupported()
    {
        Assert.Contains("The --CreateSparkSubscription Command is no longer supported.", Run("CreateSparkSubscription"));
    }
}
