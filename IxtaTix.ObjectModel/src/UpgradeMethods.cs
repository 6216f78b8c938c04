/*
 * Checks whether a loaded configuration's version can be upgraded, then applies post-open
 * upgrades. VerifyUpgradeVersion reports a problem only through UpgradeErrorMessage.
 * ExecutePostOpenUpgrade rebuilds the toolbox and rewrites expression syntax for configurations
 * first saved before 2.4.11021, then applies baseline variable defaults.
 */
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Programming;
using ELFSharp.ELF;
using IxtaTix.Core.ObjectModel;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel;

public static class UpgradeMethods
{
    /// <summary>
    /// Returns true in every case; callers learn of a rejected version only from
    /// UpgradeErrorMessage, which is left unchanged when the version passes.
    /// </summary>
    static internal  bool VerifyUpgradeVersion(ConfigurationRoot configurationRoot)
    {
        NamedVersion v = new(configurationRoot.ConfigurationVersion);

        bool isValid = false;

        // Each entry is a "start-end" pair split on '-', and the range includes both ends.
        // Matching any one entry is enough.
        foreach (string t in Settings.Default.SupportedVersions)
        {
            NamedVersion s = new NamedVersion(t.Split('-')[0]);
            NamedVersion e = new NamedVersion(t.Split('-')[1]);

            if (v.CompareTo(s) >= 0 && v.CompareTo(e) <= 0)
            {
                isValid = true;
            }
        }

        var supportedVersion = new NamedVersion(configurationRoot.ConfigurationVersion);

        var bJustUnder23Title =
            "This config was built prior to 2.3.  IxtaTix can only upgrade configurations build with the release of IxtaTix 2.3 (2.3.11147) or later.  Before upgrading, this configuration must be updated to a non-beta version (2.3 Release for example.)     \r\n\r\nTo download a Released Version go to check https://support.example.";
        // This check comes before the range check, so a version below 2.3.11147 gets the pre-2.3
        // message even if a supported range covers it.
        if (v < new NamedVersion("2.3.11147"))
        {
            configurationRoot.UpgradeErrorMessage = bJustUnder23Title;
        }
        else if (!isValid)
        {
            configurationRoot.UpgradeErrorMessage = $"This configuration was built with version {supportedVersion}.  Before upgrading, this configuration must be updated to a non-beta version (2.6 Beta -> 2.6 Final Release for example.)   \r\n\r\n To download a Released Version go to check https://support.example.";
        }

        return true;
    }
        

    static internal void ExecutePostOpenUpgrade(ConfigurationRoot configurationRoot)
    {
        // The check uses the version the configuration was first saved with, not its current
        // version. The toolbox is upgraded before the expression syntax.
        if (new NamedVersion(configurationRoot.ConfigurationInformation.OriginalConfigurationVersion) < new NamedVersion("2.4.11021"))
        {
            UpgradeToolbox(configurationRoot);
            UpgradeExpressionSyntax(configurationRoot);

        }


        // Baseline defaults replace InitialValue only on variables whose Name is a key. Other
        // variables keep their values.
        if (configurationRoot.LoadedFromBaseline != null)
        {
            if (configurationRoot.LoadedFromBaseline.VariableDefaults.Count > 0)
            {
                foreach (Variable v in configurationRoot.ProgrammingConfiguration.Variables)
                {
                    if (configurationRoot.LoadedFromBaseline.VariableDefaults.ContainsKey(v.Name))
                    {
                        v.InitialValue = configurationRoot.LoadedFromBaseline.VariableDefaults[v.Name];
                    }
                }

            }

            // The baseline is cleared after use, whether or not it held any defaults.
            configurationRoot.LoadedFromBaseline = null;
        }
    }

    private static void UpgradeExpressionSyntax(ConfigurationRoot configurationRoot)
    {
        foreach (var configurationEvent in configurationRoot.ProgrammingConfiguration.Events)
        {
            // Only PLU events have equations. Every event, PLU or not, gets its NameIdentifier
            // rebuilt below.
            if (configurationEvent is ConfigurationEventPLU eventPLU)
            {
                string? equation = eventPLU.Equation;
                if (!string.IsNullOrEmpty(equation))
                {
                    // Variables come from ConfigurationService.CurrentConfiguration rather than
                    // from configurationRoot. A quoted GUID or quoted name becomes the bare GUID
                    // string; for example, "\"Speed\" > 5" becomes "<guid> > 5".
                    foreach (Variable v in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
                    {
                        equation = equation.Replace(CreateIdentifier(v.GuidAsString), v.GuidAsString);
                        equation = equation.Replace(CreateIdentifier(v.Name), v.GuidAsString);

                    }

                    eventPLU.Equation = equation;

                }
            }
            configurationEvent.NameIdentifier = Script.CreateIdentifier(configurationEvent.Name);

        }

        foreach (Variable v in configurationRoot.ProgrammingConfiguration.Variables)
        {
            v.NameIdentifier = Script.CreateIdentifier(v.Name);
        }

        foreach (var item in configurationRoot.ProgrammingConfiguration.ReservedStrings)
        {
            item.NameIdentifier = Script.CreateIdentifier(item.Name);
        }
    }
    /// <summary>
    /// Wraps the text in double quotes, giving the form that references took in older equations.
    /// </summary>
    private static string CreateIdentifier(string item)
    {
        return "\"" + item + "\"";
    }

    private static void UpgradeToolbox(ConfigurationRoot configurationRoot)
    {
        // Only the first layer with a negative LayerIndex is moved; any other negative layers stay
        // in place.
        var negativeLayer = configurationRoot.GaugeAppConfiguration.PageViewConfiguration.Layers.Where(item => item.LayerIndex < 0).FirstOrDefault();
        if (negativeLayer != null)
        {
            // The new root toolbox group is 800 by 480 and receives copies of the children of
            // every page on that layer.
            ContainerWidget toolboxGroup = new ContainerWidget
            {
                IsRootToolboxGroup = true,
                Height = 480,
                Width = 800,
                DisplayName = "All Screen Objects"
            };
            configurationRoot.GaugeAppConfiguration.PageViewConfiguration.ToolboxGroups.Add(toolboxGroup);

            foreach (var page in negativeLayer.Pages)
            {
                foreach (var positionedObject in page.Children)
                {
                    toolboxGroup.Children.Add(positionedObject.Copy(true));
                }

            }

            // The layer is removed only after its objects have been copied into the toolbox group.
            configurationRoot.GaugeAppConfiguration.PageViewConfiguration.Layers.Remove(negativeLayer);
        }




    }

}
