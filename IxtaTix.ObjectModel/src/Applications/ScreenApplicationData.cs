/*
 * Stores the touch firmware type for a screen and keeps it to the types that the current hardware
 * definition lists in ScreenCapabilities.TouchTunes. The setter stores any value as given. The
 * getter checks the stored value against the supported list and, when it is not in the list, saves
 * the first supported type back to the store before returning it, so reading the property can
 * change it.
 */
using IxtaTix.Core.HardwareDefinitionProto;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Linq;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Holds per-screen application settings; for now only the touch firmware choice, stored under
    /// property id 201 in the large device format.
    /// </summary>
    public class ScreenApplicationData : ApplicationDataBase
    {
        #region Fields

        public static readonly EntityClass ScreenApplicationDataClass = new EntityClass(nameof(ScreenApplicationData));
        public static readonly EntityProperty TouchFirmwareProperty = new EntityProperty(201, "TouchFirmware", SerializerFormats.LargeDeviceFormat);

        #endregion


        #region Properties

        public CustomTouchFirmwareType TouchFirmware
        {
            get
            {
                var temp = GetValue<CustomTouchFirmwareType>(TouchFirmwareProperty);
                var available = ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.TouchTunes.ToList<CustomTouchFirmwareType>();

                // For example, if the hardware lists two types and the stored value is neither,
                // the first listed type is stored and returned. If the list is empty,
                // FirstOrDefault yields the enum's default value, and that value is stored
                // instead.
                if (!available.Contains(temp))
                {
                    var val = available.FirstOrDefault<CustomTouchFirmwareType>(); 
                    
                    SetValue(TouchFirmwareProperty, val);

                    return (val);
                }
                else
                {
                    return (temp);
                }                
            }
            set
            {
                SetValue(TouchFirmwareProperty, value);
            }
        }

        #endregion


        #region Constructors and Initialize/Destruction

        public ScreenApplicationData()
        {
        }
        #endregion
    }

}
