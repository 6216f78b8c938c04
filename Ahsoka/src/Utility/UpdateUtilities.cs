/*
 * Upgrade steps for a packageinfo.json JSON document. Each class passes the file name and a
 * version string to UpgradeMethod and changes the document in place in UpgradeData. The context
 * dictionary supplies extra inputs, such as "FileName". Some steps depend on others: the 2_7 step
 * copies a calibration entry into "canCalibration", which the 3_0 step then writes into a
 * CanService entry under serviceInfo.runtimeConfiguration.services. Two of the steps pass the same
 * version string, "3.1.0".
 */
using System.Text.Json.Nodes;

namespace Ahsoka.Utility
{
    internal class UpgradeItems_1_246 : UpgradeMethod
    {
        public UpgradeItems_1_246() : base("packageinfo.json", "1.247.0") { }

        public override void UpgradeData(JsonNode document, Dictionary<string, object> context)
        {
            // packageType must be present as a string value. Any value other than "pvx1Encrypted"
            // is left unchanged.
            var packageType = document["packageType"].GetValue<string>();
            if (packageType == "pvx1Encrypted")
            {
                // The enum's name is written as the new value, for example "opvEncrypted".
                document["packageType"] = Ahsoka.Installer.PackageType.opvEncrypted.ToString();
            }
        }
    }

    internal class UpgradeItemsPackage_2_7 : UpgradeMethod
    {
        public UpgradeItemsPackage_2_7() : base("packageinfo.json", "2.8.0") { }

        public override void UpgradeData(JsonNode document, Dictionary<string, object> context)
        {
            // canCalibrationFiles is indexed by the string key "1", so it must be a JSON object.
            // Only that entry is copied, and canCalibrationFiles itself stays in the document.
            if (document["canCalibrationFiles"] != null && document["canCalibrationFiles"]["1"] != null)
            {
                var canCalibration = document["canCalibrationFiles"]["1"].GetValue<string>();
                document["canCalibration"] = canCalibration;
            }
        }
    }

    internal class UpgradeItemsPackage_3_0 : UpgradeMethod
    {
        public UpgradeItemsPackage_3_0() : base("packageinfo.json", "3.1.0") { }

        public override void UpgradeData(JsonNode document, Dictionary<string, object> context)
        {
            // Reading "FileName" requires the caller to put that key in the context. A missing key
            // makes the indexer throw KeyNotFoundException.
            var path = context["FileName"].ToString();
            var dir = Path.GetDirectoryName(path);
            if (document["canCalibration"] != null)
            {
                var value = document["canCalibration"].GetValue<string>();
                var serviceInfo = document["serviceInfo"];
                // Each missing level is created, so the path
                // serviceInfo.runtimeConfiguration.services exists from here on.
                if (serviceInfo == null)
                {
                    serviceInfo = document["serviceInfo"] = new JsonObject();
                }
                var runtimeConfiguration = serviceInfo["runtimeConfiguration"];
                if (runtimeConfiguration == null)
                {
                    runtimeConfiguration = serviceInfo["runtimeConfiguration"] = new JsonObject();
                }

                var services = runtimeConfiguration["services"];
                if (services == null)
                {
                    services = runtimeConfiguration["services"] = new JsonArray();
                }

                var a = services.AsArray();
                // The first service named "CanService" has its configurationFile overwritten, and
                // the return skips the append below. The document therefore never gets a second
                // CanService entry from this step.
                foreach (var service in a)
                {
                    var serviceName = service["serviceName"];
                    if (serviceName?.ToString() == "CanService")
                    {
                        service["configurationFile"] = value;
                        return;
                    }
                }
                // Without an existing CanService entry, a new one is appended with fixed defaults:
                // it listens on all addresses, connects to localhost, and stores dataChannel as
                // the string "5007".
                services.AsArray().Add(new JsonObject()
                {
                    { "configurationFile", value },
                    { "serviceName", "CanService" },
                    { "tcpListenAddress", "*" },
                    { "tcpConnectionAddress", "localhost" },
                    { "bleServiceUuidBase", "96730000-8f5d-4cef-8289-744c8faa1a66" },
                    { "dataChannel", "5007"},
                });
            }
        }
    }

    internal class UpgradeItemsPackage_3_1 : UpgradeMethod
    {
        public UpgradeItemsPackage_3_1() : base("packageinfo.json", "3.1.0") { }

        public override void UpgradeData(JsonNode document, Dictionary<string, object> context)
        {
            // Like the 3_0 step, this creates any missing serviceInfo, runtimeConfiguration and
            // services levels before reading the list.
            var serviceInfo = document["serviceInfo"];
            if (serviceInfo == null)
            {
                serviceInfo = document["serviceInfo"] = new JsonObject();
            }
            var runtimeConfiguration = serviceInfo["runtimeConfiguration"];
            if (runtimeConfiguration == null)
            {
                runtimeConfiguration = serviceInfo["runtimeConfiguration"] = new JsonObject();
            }


            var services = runtimeConfiguration["services"];
            if (services == null)
            {
                services = runtimeConfiguration["services"] = new JsonArray();
            }

            foreach (var service in services.AsArray())
            {
                // The indexer returns null both for a missing key and for an explicit JSON null,
                // so either case counts as "no behaviors".
                var behaviors = service["behaviors"];
                if (behaviors == null)
                {
                    // Only the first service without behaviors gets "AutoStart", because the
                    // return ends the method and later services are left as they are.
                    service["behaviors"] = "AutoStart";
                    return;
                }
            }
        }
    }

    internal class UpgradeItemsPackage_3_3 : UpgradeMethod
    {
        public UpgradeItemsPackage_3_3() : base("packageinfo.json", "3.4.0") { }

        public override void UpgradeData(JsonNode document, Dictionary<string, object> context)
        {
            var serviceInfo = document["serviceInfo"];
            if (serviceInfo == null)
            {
                serviceInfo = document["serviceInfo"] = new JsonObject();
            }
            var runtimeConfiguration = serviceInfo["runtimeConfiguration"];
            if (runtimeConfiguration == null)
            {
                runtimeConfiguration = serviceInfo["runtimeConfiguration"] = new JsonObject();
            }


            // If extensionInfo is already an array, nothing changes, so running this step again
            // has no effect. Any other value, including a non-array one, is replaced by a new
            // array.
            if (runtimeConfiguration["extensionInfo"] is not JsonArray extensionInfo)
            {
                runtimeConfiguration["extensionInfo"] = extensionInfo = [];
                var extensions = runtimeConfiguration["extensions"];
                if (extensions != null)
                {
                    // Each extensions entry must be a plain value. For example, ["A","B"] becomes
                    // [{"extensionName":"A"},{"extensionName":"B"}], and the original "extensions"
                    // array is kept.
                    foreach (var container in extensions.AsArray())
                    {
                        var newContainer = new JsonObject();
                        extensionInfo.Add(newContainer);
                        newContainer.Add("extensionName", container.AsValue().ToString());
                    }
                }
            }
        }
    }
}
