/*
 * Maps legacy hardware names in the configuration info's device name to the newer dashed naming,
 * such as "HV1100-GF-T-C" or "PV780b-10K-T". The value is rewritten in place by a series of
 * Contains/Replace steps, and each step reads the result of the ones before it, so an earlier
 * rename can change what a later test sees. Within each if/else-if chain only the first matching
 * name is replaced, which is why longer or more specific names are tested before the shorter names
 * they contain.
 */
namespace IxtaTix.ObjectModel.UpgradeItems.Version30
{
    using IxtaTix.ObjectModel.Framework;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Converts the old stating Hardware names
    /// </summary>
    public class ConvertHardwareDeviceNames : UpgradeMethod
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertHardwareDeviceNames"/> class.
        /// </summary>
        public ConvertHardwareDeviceNames()
            : base("ConfigurationInfo/ConfigurationInfo.xml", "3.36.99999")
        {
        }

        /// <summary>
        /// Upgrade method for making changes to a document
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Only the first DeviceName element in the document is renamed; FirstOrDefault gives null
            // on a file with none, and the null checks below then skip every rename.
            XElement hardwareTypeElement = document.Descendants(XName.Get("DeviceName")).FirstOrDefault();
            // The longer "Syvatix" name is tested first because it also contains
            // "HV1100BlackLabel"; reversing the order would leave the suffix behind.
            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV1100BlackLabelSyvatix"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV1100BlackLabelSyvatix", "HV1100-GF-T-C-TIG");
            }
            else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV1100BlackLabel"))
            {
                // Reached only when the Syvatix name is absent; for example "HV1100BlackLabel"
                // becomes "HV1100-GF-T-C".
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV1100BlackLabel", "HV1100-GF-T-C");
            }

            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("PV1100BlackLabel"))
            {
                // This is a separate if, and "PV1100BlackLabel" does not contain
                // "HV1100BlackLabel", so this step and the HV1100 chain never both match.
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV1100BlackLabel", "PV1100-GF-T-C");
            }

            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("PV1200SkinnyPeat"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV1200SkinnyPeat", "PV1200-GF-T-C");
            }

            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV700b-GF-T"))
            {
                // Runs after the HV1100, PV1100 and PV1200 renames, and none of their results
                // contain "HV700b-GF-T", so this step only sees names that held it from the start;
                // for example "HV700b-GF-T" becomes "HV700b-GF-T-W".
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV700b-GF-T", "HV700b-GF-T-W");
            }

            // pv780 bc
            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("PV780BC-10"))
            {
                // "PV780BC-10" and "PV780BC-14" also contain "PV780B", so they head the same
                // if/else-if chain as the generic PV780B branch and then bypass it; for example
                // "PV780BC-10" becomes "PV780b-10K-T-C".
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV780BC-10", "PV780b-10K-T-C");
            }
            else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("PV780BC-14"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV780BC-14", "PV780b-14K-T-C");
            }

            // pv780 / pv780b
            else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("PV780B-14"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV780B-14", "PV780b-14K-T");
            }
            else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("PV780BCA-TEE-TOHS"))
            {
                // The TEE-TOHS name contains "PV780B" but neither "PV780BC-" nor "PV780B-14", so
                // it needs its own branch ahead of the generic one.
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV780BCA-TEE-TOHS", "PV780b-10K-T-TEE");
            }
            else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("PV780B"))
            {
                // The Furious names are checked first because a plain Replace of "PV780B" would
                // turn "PV780BPFurious5" into "PV780b-10K-TPFurious5".
                if (hardwareTypeElement.Value.Contains("PV780BPFurious5"))
                {
                    hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV780BPFurious5", "PV780b-5K-T-TIG");
                }
                else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("PV780BPFurious7"))
                {
                    hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV780BPFurious7", "PV780b-5K-T-POL");
                }
                else
                {
                    // Example: "PV780B" becomes "PV780b-10K-T"; Contains is case-sensitive, so the
                    // lowercase b keeps the later pv780 chain from matching it again.
                    hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV780B", "PV780b-10K-T");
                }
            }

            // hv700 / hv700b
            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV700BP-10"))
            {
                // "HV700BP-10" and "HV700BP-14" both contain "HV700BP-1", so they are tested
                // first; "HV700BP-14" becomes "HV700b-14K-T", while "HV700BP-1" on its own becomes
                // "HV700b-1K-T".
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV700BP-10", "HV700b-10K-T");
            }
            else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV700BP-14"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV700BP-14", "HV700b-14K-T");
            }
            else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV700BP-1"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV700BP-1", "HV700b-1K-T");
            }

            // hv450 / pv450
            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV450T"))
            {
                // "HV450T" contains "HV450", so it is tested first, and the else-if keeps the
                // result "HV450-8K-T" from being widened again into "HV450-4K-8K-T".
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV450T", "HV450-8K-T");
            }
            else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV450"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV450", "HV450-4K");
            }

            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("PV450"))
            {
                // This is a separate if; HV450 results never contain "PV450", so the two chains
                // cannot both act on one name.
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV450", "PV450-8K");
            }

            // pv480
            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("PV480 (TEE-TOHS)"))
            {
                // The bracketed TEE-TOHS form is tested before the bare "PV480", which it also
                // contains.
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV480 (TEE-TOHS)", "PV480-5K-T-TEE");
            }
            else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("PV480"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV480", "PV480-5K-485");
            }

            // hv480
            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV480"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV480", "HV480-5K-485");
            }

            // hv700
            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV70014T"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV70014T", "HV700-14K-T");
            }
            else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV700-14"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV700-14", "HV700-14K");
            }
            else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV7001T"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV7001T", "HV700-1K-T");
            }
            else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV700T8"))
            {
                // "HV700T8" contains "HV700T", so it comes before that branch: "HV700T8" becomes
                // "HV700-8K-T", whereas "HV700T" becomes "HV700-10K-T".
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV700T8", "HV700-8K-T");
            }
            else if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV700T"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV700T", "HV700-10K-T");
            }
            else if (hardwareTypeElement != null && !hardwareTypeElement.Value.Contains("HV700b") && hardwareTypeElement.Value.Contains("HV700"))
            {
                // The "HV700b" guard leaves unchanged the names already produced by the HV700BP
                // and HV700b-GF-T steps; Contains compares case-sensitively, so only a lowercase b
                // counts. For example, "HV700" becomes "HV700-10K".
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV700", "HV700-10K");
            }

            // pv780
            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("PV780T"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV780T", "PV780-10K-T");
            }
            else if (hardwareTypeElement != null && !hardwareTypeElement.Value.Contains("PV780ODES") && !hardwareTypeElement.Value.Contains("PV780b") && hardwareTypeElement.Value.Contains("PV780"))
            {
                  // This branch skips PV780ODES names and every PV780b name produced earlier;
                  // Replace changes each "PV780" occurrence, so "PV780" becomes "PV780-10K".
                  hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV780", "PV780-10K");
            }
        }
    }
}
