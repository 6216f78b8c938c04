/*
 * Moves startupLogoPath and systemOrientation into a new screenConfiguration object as
 * bootLogoPath and orientation, defaulting to an empty path and "DefaultOrientation". It does
 * nothing when screenConfiguration already exists, so running it again leaves the document
 * unchanged, and the old keys are kept.
 */
using System.Text.Json.Nodes;

// ReSharper disable once CheckNamespace
namespace Ahsoka.Utility
{
    internal class UpgradeItemsPackage_4_0 : UpgradeMethod
    {
        public UpgradeItemsPackage_4_0() : base("packageinfo.json", "4.1.0")
        {

        }

        public override void UpgradeData(JsonNode document, Dictionary<string, object> context)
        {
            // Only modify if screenConfiguration Doesn't exist
            if (document["screenConfiguration"] == null)
            {
                var startup = string.Empty;
                var orientation = "DefaultOrientation";
                if(document["startupLogoPath"] != null)
                {
                  startup = document["startupLogoPath"].ToString();
                }

                if(document["systemOrientation"] != null )
                {
                  orientation = document["systemOrientation"].ToString();
                }


                // The new object is assigned into the document first, so the writes through
                // rootconfig land inside the document.
                var rootconfig = document["screenConfiguration"] = new JsonObject();
                rootconfig["bootLogoPath"] = startup;
                rootconfig["orientation"] = orientation;


            }
        }

    }
}
