/*
 * Describes the LoaderVG unit on top of IMX35DisplayHardwareDefinitionBase. It fixes the name,
 * description and a device family string, and files the definition under the Loaders group. It
 * turns on color display and replaces the inherited key set with sixteen key definitions that each
 * accept press and hold.
 */
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.DeviceInformation;

namespace IxtaTix.HardwareDefinitions
{
    public class LoaderVGHardwareDefinition : IMX35DisplayHardwareDefinitionBase
    {




        public override string DefinitionName
        {
            get { return "LoaderVG"; }
        }

        public override string DefinitionDescription
        {
            get { return "LoaderVG"; }
        }
        /// <summary>
        /// Declared with new, not override, so it hides the base member. Code holding this object
        /// through a base-class reference reads the base value, and only a reference typed as
        /// LoaderVGHardwareDefinition sees HV700.
        /// </summary>
        public new string DeviceFamily
        {
            get { return "HV700"; }
        }

        public LoaderVGHardwareDefinition()
        {
            Group = "Loaders";

            //Capabilities overrides
            ScreenCapabilities.ColorDisplay = true;

            //Keys
            Keys.Clear();
            // Keys.Clear above drops whatever the base constructor registered, so these are the
            // only keys. Keys 1, 3, 5 and 7 share a third argument of 8, keys 2, 4, 6 and 8 share
            // 866, and the fourth argument steps by 106 per pair: 74, 180, 286, 392.
            Keys.Add(new KeyDefinition("1", 1, 8, 74, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("2", 17, 866, 74, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("3", 2, 8, 180, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("4", 18, 866, 180, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("5", 3, 8, 286, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("6", 19, 866, 286, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("7", 4, 8, 392, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("8", 20, 866, 392, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));

            // Keys 9 to 16 all take 496 as the fourth argument, but their third arguments do not
            // follow name order. For example, key 10 carries 866 while keys 11 and 12 carry 112
            // and 229.
            Keys.Add(new KeyDefinition("9", 33, 8, 496, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("10", 36, 866, 496, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("11", 34, 112, 496, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("12", 35, 229, 496, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("13", 5, 344, 496, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("14", 21, 560, 496, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("15", 38, 646, 496, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("16", 37, 762, 496, KeyPressTypes.None | KeyPressTypes.Press | KeyPressTypes.Hold));
        }
    }
}
