/*
 * Declares a non-cancellable download message named "GetConfigurationManifest" and the receipt
 * type that carries the device's reply. The receipt holds only string fields for application, OS,
 * configuration and loader versions, configuration identity and signature, device naming, and a
 * variable map. Each field is stored through its own EntityProperty descriptor by GetValue and
 * SetValue.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Used to response with to the GetDataMessage
    /// </summary>
    public class GetConfigurationManifestMessage : Message
    {
        /// <summary>
        /// Entity class descriptor for the request message, keyed by the type name.
        /// </summary>
        public static readonly EntityClass GetConfigurationManifestMessageClass = new(nameof(GetConfigurationManifestMessage));

        /// <summary>
        /// Creates a new instance of the data message object
        /// </summary>
        public GetConfigurationManifestMessage()
            : base(@"GetConfigurationManifest")
        {
            // The base receives the message name "GetConfigurationManifest". The message cannot be
            // cancelled, waits with a WaitTime of 10000 and is classed as a download.
            CanCancel = false;
            WaitTime = 10000;
            Description = @"Querying Device for Manifest";
            MessageType = MessageType.Download;
        }
    }

    /// <summary>
    /// Used to response with to the GetDataMessage
    /// </summary>
    public class GetConfigurationManifestMessageReceipt : MessageReceipt
    {
        /// <summary>
        /// Entity class descriptor for the receipt, keyed by the type name.
        /// </summary>
        public static readonly EntityClass ConfigurationManifestDataClass = new(nameof(GetConfigurationManifestMessageReceipt));

        /// <summary>
        /// Each reply field has its own EntityProperty, with identifiers 200 through 210. None of
        /// them passes serialization formats, labels or help text, unlike the widget properties.
        /// </summary>
        public static readonly EntityProperty AppVersionProperty = new(200, nameof(AppVersion));
        public static readonly EntityProperty OSVersionProperty = new(201, nameof(OSVersion));
        public static readonly EntityProperty ConfigVersionProperty = new(202, nameof(ConfigVersion));
        public static readonly EntityProperty LoaderVersionProperty = new(203, nameof(LoaderVersion));
        public static readonly EntityProperty ConfigurationIDProperty = new(204, nameof(ConfigurationID));
        public static readonly EntityProperty ConfigurationSignatureProperty = new(205, nameof(ConfigurationSignature));
        public static readonly EntityProperty ConfigurationTitleProperty = new(206, nameof(ConfigurationTitle));
        public static readonly EntityProperty DeviceNameProperty = new(207, nameof(DeviceName));
        public static readonly EntityProperty DeviceFamilyProperty = new(208, nameof(DeviceFamily));
        public static readonly EntityProperty DeviceDescriptionProperty = new(209, nameof(DeviceDescription));
        public static readonly EntityProperty VariableMapProperty = new(210, nameof(VariableMap));

        /// <summary>
        /// Each accessor only reads or writes its descriptor's value in the entity store, with no
        /// conversion or checking.
        /// </summary>
        public string AppVersion
        {
            get => GetValue<string>(AppVersionProperty);
            set => SetValue(AppVersionProperty, value);
        }

        public string OSVersion
        {
            get => GetValue<string>(OSVersionProperty);
            set => SetValue(OSVersionProperty, value);
        }

        public string ConfigVersion
        {
            get => GetValue<string>(ConfigVersionProperty);
            set => SetValue(ConfigVersionProperty, value);
        }

        public string LoaderVersion
        {
            get => GetValue<string>(LoaderVersionProperty);
            set => SetValue(LoaderVersionProperty, value);
        }

        public string ConfigurationID
        {
            get => GetValue<string>(ConfigurationIDProperty);
            set => SetValue(ConfigurationIDProperty, value);
        }

        public string ConfigurationSignature
        {
            get => GetValue<string>(ConfigurationSignatureProperty);
            set => SetValue(ConfigurationSignatureProperty, value);
        }

        public string ConfigurationTitle
        {
            get => GetValue<string>(ConfigurationTitleProperty);
            set => SetValue(ConfigurationTitleProperty, value);
        }

        public string DeviceName
        {
            get => GetValue<string>(DeviceNameProperty);
            set => SetValue(DeviceNameProperty, value);
        }

        public string DeviceFamily
        {
            get => GetValue<string>(DeviceFamilyProperty);
            set => SetValue(DeviceFamilyProperty, value);
        }

        public string DeviceDescription
        {
            get => GetValue<string>(DeviceDescriptionProperty);
            set => SetValue(DeviceDescriptionProperty, value);
        }

        public string VariableMap
        {
            get => GetValue<string>(VariableMapProperty);
            set => SetValue(VariableMapProperty, value);
        }
    }
}
