/*
 * Exposes the system-level limits and feature flags of a hardware definition. Every property reads
 * straight through ParentDefinition.HardwareModel.SystemCapabilities on each access, with no
 * caching and no local override, so it always reflects the model's current values.
 * ParentDefinition is set once by the constructor and cannot be replaced afterwards.
 */
namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    using IxtaTix.Core.HardwareDefinitionProto;

    public class SystemCapabilities
    {
        /// <summary>
        /// Gets the parentDefinition.
        /// </summary>
        public HardwareDefinitionBase ParentDefinition { get; }

        /// <summary>
        /// The disk limit is unsigned while the data logger limit is a signed int, each passed on
        /// in the type the model gives.
        /// </summary>
        public uint UserDiskLimit => ParentDefinition.HardwareModel.SystemCapabilities.UserDiskLimit;

        public int DataLoggerInstanceLimit => ParentDefinition.HardwareModel.SystemCapabilities.DataLoggerInstanceLimit;

        /// <summary>
        /// need to know about app feature support
        /// </summary>
        public bool SupportsConnectedFeatures => ParentDefinition.HardwareModel.SystemCapabilities.SupportsConnectedFeatures;

        /// <summary>
        /// ScreenCapabilities reads the model's maps and digital video flags directly, not through
        /// this class, when it first fills its default gauge list.
        /// </summary>
        public bool SupportsMapsFeatures => ParentDefinition.HardwareModel.SystemCapabilities.SupportsMapsFeatures;

        public bool SupportsOnRoadMaps  => ParentDefinition.HardwareModel.SystemCapabilities.SupportsOnRoadMaps;

        public bool SupportsDigitalVideoFeatures => ParentDefinition.HardwareModel.SystemCapabilities.SupportsDigitalVideoFeatures;

        public bool SupportsActionCameraFeatures => ParentDefinition.HardwareModel.SystemCapabilities.SupportsActionCameraFeatures;

        public bool SupportsLegacyRadioFeatures => ParentDefinition.HardwareModel.SystemCapabilities.SupportsLegacyRadioFeatures;

        public bool SupportsAdvancedCruise => ParentDefinition.HardwareModel.SystemCapabilities.SupportsAdvancedCruise;

        public bool SupportsLegacyBluetooth => ParentDefinition.HardwareModel.SystemCapabilities.SupportsLegacyBluetooth;

        public bool SupportsVectorCAN => ParentDefinition.HardwareModel.SystemCapabilities.SupportsVectorCAN;

        public bool SupportsInternalController => ParentDefinition.HardwareModel.SystemCapabilities.SupportsInternalController;

        public bool SupportsMedia => ParentDefinition.HardwareModel.SystemCapabilities.SupportsMedia;

        public bool SupportsCloudFeatures => ParentDefinition.HardwareModel.SystemCapabilities.SupportsCloudFeatures;

        public bool SupportsBluetoothFeatures => ParentDefinition.HardwareModel.SystemCapabilities.SupportsBluetoothFeatures;

        public bool SupportsIMU => ParentDefinition.HardwareModel.SystemCapabilities.SupportsIMU;

        public bool SupportsUSBLoadShedding  => ParentDefinition.HardwareModel.SystemCapabilities.SupportsUSBLoadShedding;

        /// <summary>
        /// The definition must carry a hardware model before any property is read, since each one
        /// goes through it.
        /// </summary>
        public SystemCapabilities(HardwareDefinitionBase hardwareDefinition)
        {
            ParentDefinition = hardwareDefinition;
        }
    }
}
