/*
 * Defines the persisted setup entity for one Bluetooth device slot. It holds a profile bit set, a
 * device index, class-of-device data, and many mapping objects that tie connection, phone, call,
 * text-message and test state to named variables, reserved strings and events. Every value is
 * stored through EntityBase's GetValue/SetValue under a static EntityProperty descriptor rather
 * than in a backing field. The constructor creates the mapping objects. NotifyPropertyChanged then
 * stamps default names on them, built from DeviceIndex, along with a group and persistence flags.
 * Boolean wrappers flip bits in the profile set through a read-modify-write of
 * BluetoothProfileSelection.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData;

/// <summary>
/// Entity whose state lives entirely in the EntityBase property store. Each public property is a
/// thin typed view over GetValue/SetValue, keyed by one of the static descriptors below.
/// </summary>
public class BluetoothDeviceSetup : EntityBase
{
    #region PropertyDefinitions

    /// <summary>
    /// Class descriptor for this entity type. Its name string matches the C# class name.
    /// </summary>
    public static readonly EntityClass BluetoothDeviceClass = new("BluetoothDeviceSetup");

    #region Profile Selection

    /// <summary>
    /// Each descriptor pairs a numeric id with a string key, and GetValue/SetValue use the
    /// descriptor to locate the stored value. Ids here run from 200 to 255, and each descriptor
    /// uses a different id.
    /// </summary>
    public static readonly EntityProperty BluetoothProfileSelectionProperty = new(200, "BluetoothProfileSelection");
    /// <summary>
    /// DeviceIndex is a plain Int32, not a mapping. NotifyPropertyChanged appends it to every
    /// default name, so it is what tells one device slot's variables from another's.
    /// </summary>
    public static readonly EntityProperty DeviceIndexProperty = new(201, "DeviceIndex");

    /// <summary>
    /// ProfileReservedString backs the ProfileName wrapper. Unlike the other reserved-string
    /// mappings, it is not given a default name in NotifyPropertyChanged.
    /// </summary>
    public static readonly ReservedStringMappingProperty ProfileReservedStringProperty = new(202, "ProfileReservedString");
    public static readonly ReservedStringMappingProperty ConnectedDeviceNameProperty = new(203, "ConnectedDeviceName");

    /// <summary>
    /// Variable mappings (VariableMappingProperty) carry a variable name, group, persistence flag
    /// and initial-validity flag. Reserved-string and event mappings only get a name and group from
    /// NotifyPropertyChanged.
    /// </summary>
    public static readonly VariableMappingProperty PhoneConnectedProperty = new(205, "PhoneConnected");
    public static readonly VariableMappingProperty AudioConnectedProperty = new(206, "AudioConnected");

    public static readonly VariableMappingProperty ConnectionFlagsProperty = new(208, "ConnectionFlags");
    public static readonly VariableMappingProperty AutoConnectStatusProperty = new(209, "AutoConnectStatus");
    /// <summary>
    /// Event mappings receive a DefaultEventName rather than a variable name. This one's default
    /// name keeps the "Event" suffix ("Bluetooth.ConnectionFailedEvent.&lt;index&gt;"), which most
    /// other event defaults drop.
    /// </summary>
    public static readonly EventMappingProperty ConnectionFailedEventProperty = new(210, "ConnectionFailedEvent");

    public static readonly VariableMappingProperty ConnectionInProgressProperty = new(211, "ConnectionInProgress");

    public static readonly VariableMappingProperty CallStateProperty = new(220, "CallState");

    public static readonly VariableMappingProperty PhoneNetworkStatusProperty = new(221, "PhoneNetworkStatus");
    public static readonly VariableMappingProperty PhoneSignalProperty = new(222, "PhoneSignal");
    public static readonly VariableMappingProperty PhoneBatteryProperty = new(223, "PhoneBattery");
    public static readonly VariableMappingProperty PhoneRoamingProperty = new(224, "PhoneRoaming");
    public static readonly ReservedStringMappingProperty PhoneNetworkNameProperty = new(225, "PhoneNetworkName");
    public static readonly VariableMappingProperty CallDurationProperty = new(226, "CallDuration");

    public static readonly EventMappingProperty SyncPhoneBookStartedEventProperty = new(227, "SyncPhoneBookStartedEvent");
    public static readonly EventMappingProperty SyncPhoneBookCompleteEventProperty = new(228, "SyncPhoneBookCompleteEvent");
    /// <summary>
    /// The string key here is "HeadsetButtonPressed", without the "Event" suffix that the field
    /// name carries, and the public property is also named HeadsetButtonPressed. The key text is
    /// what the store sees, not the field name.
    /// </summary>
    public static readonly EventMappingProperty HeadsetButtonPressedEventProperty = new(229, "HeadsetButtonPressed");

    public static readonly EventMappingProperty TextMessageReceivedEventProperty = new(230, "TextMessageReceivedEvent");
    public static readonly EventMappingProperty TextMessageSyncStartEventProperty = new(231, "TextMessageSyncStartEvent");
    public static readonly EventMappingProperty TextMessageSyncCompleteEventProperty = new(232, "TextMessageSyncCompleteEvent");
    public static readonly EventMappingProperty TextMessageSendMessageSuccessEventProperty = new(233, "TextMessageSendMessageSuccessEvent");
    public static readonly EventMappingProperty TextMessageSendMessageFailedEventProperty = new(234, "TextMessageSendMessageFailedEvent");
    public static readonly VariableMappingProperty SupportsSendTextProperty = new(235, "SupportsSendText");

    public static readonly VariableMappingProperty HeadsetVolumeProperty = new(236, "HeadsetVolume");

    /// <summary>
    /// The field name ends in "Variable" but the key is "iAPAvailable". The exposing property is
    /// iAPAvailable.
    /// </summary>
    public static readonly VariableMappingProperty iAPAvailableVariableProperty = new(237, "iAPAvailable");
    /// <summary>
    /// Here the key keeps the "Variable" suffix, while the default variable name built later is
    /// "Bluetooth.HeadsetAudioState.&lt;index&gt;" without it.
    /// </summary>
    public static readonly VariableMappingProperty HeadsetAudioStateVariableProperty = new(238, "HeadsetAudioStateVariable");
    public static readonly ReservedStringMappingProperty ConnectedDeviceMACProperty = new(239, "ConnectedDeviceMAC");

    public static readonly VariableMappingProperty VoiceDialEnabledProperty = new(240, "VoiceDialEnabled");

    public static readonly VariableMappingProperty PowerLevelProperty = new(241, "PowerLevel");
    public static readonly VariableMappingProperty FrequencyProperty = new(242, "Frequency");
    public static readonly VariableMappingProperty ModeProperty = new(243, "Mode");
    /// <summary>
    /// TestStatus is a reserved-string mapping grouped with the numeric test mappings (power level,
    /// frequency, mode, modulation). Its default reserved-string name is
    /// "Bluetooth.TestStatus.&lt;index&gt;".
    /// </summary>
    public static readonly ReservedStringMappingProperty TestStatusProperty = new(244, "TestStatus");
    public static readonly VariableMappingProperty ModulationTypeProperty = new(245, "ModulationType");

    public static readonly VariableMappingProperty iAPSessionIDProperty = new(246, "iAPSessionID");
    public static readonly VariableMappingProperty CallDuration2Property = new(247, "CallDuration2");
    public static readonly VariableMappingProperty CurrentCallIndexProperty = new(248, "CurrentCallIndex");

    public static readonly VariableMappingProperty CurrentCallCountProperty = new(249, "CurrentCallCount");
    public static readonly VariableMappingProperty CallStatus1Property = new(250, "CallStatus1");
    public static readonly VariableMappingProperty CallStatus2Property = new(251, "CallStatus2");

    public static readonly VariableMappingProperty HeadsetPhoneCallVolumeProperty = new(252, "HeadsetPhoneCallVolume");

    #endregion

    /// <summary>
    /// Plain entity property holding a BluetoothClassOfDevice object, not a mapping. The
    /// constructor assigns a fresh instance.
    /// </summary>
    public static readonly EntityProperty ReportedClassOfDeviceProperty = new(253, "ReportedClassOfDevice");
    /// <summary>
    /// The field is singular but the string key and the property are "AllowedClassesOfDevice". The
    /// stored value is an EntityCollection of BluetoothClassOfDevice.
    /// </summary>
    public static readonly EntityProperty AllowedClassOfDeviceProperty = new(254, "AllowedClassesOfDevice");

    /// <summary>
    /// Declared outside the Profile Selection region but handled like the other call mappings. Its
    /// default variable is "Bluetooth.CallMicMuted.&lt;index&gt;" with persistence off.
    /// </summary>
    public static readonly VariableMappingProperty CallMicMutedProperty = new(255, "CallMicMuted");

    #endregion PropertyDefinitions

    #region Properties

    #region Mappings

    /// <summary>
    /// Each mapping accessor below reads the stored object by its descriptor and writes it back
    /// with SetValue, always passing false as the third argument. Replacing a mapping object here
    /// swaps the whole object that NotifyPropertyChanged later configures.
    /// </summary>
    public VariableMappingEntityBaseSingle HeadsetPhoneCallVolume
    {
        // GetValue is generic, so the type argument must match what was stored under this
        // descriptor. The constructor stores a VariableMappingEntityBaseSingle here.
        get { return GetValue<VariableMappingEntityBaseSingle>(HeadsetPhoneCallVolumeProperty); }
        set { SetValue(HeadsetPhoneCallVolumeProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle CallStatus1
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(CallStatus1Property); }
        set { SetValue(CallStatus1Property, value, false); }
    }
    public VariableMappingEntityBaseSingle CallStatus2
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(CallStatus2Property); }
        set { SetValue(CallStatus2Property, value, false); }
    }
    public VariableMappingEntityBaseSingle CallMicMuted
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(CallMicMutedProperty); }
        set { SetValue(CallMicMutedProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle CurrentCallCount
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(CurrentCallCountProperty); }
        set { SetValue(CurrentCallCountProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle CurrentCallIndex
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(CurrentCallIndexProperty); }
        set { SetValue(CurrentCallIndexProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle CallDuration2
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(CallDuration2Property); }
        set { SetValue(CallDuration2Property, value, false); }
    }
    public VariableMappingEntityBaseSingle iAPSessionID
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(iAPSessionIDProperty); }
        set { SetValue(iAPSessionIDProperty, value, false); }
    }
    public ReservedStringMappingEntityBaseSingle TestStatus
    {
        get { return GetValue<ReservedStringMappingEntityBaseSingle>(TestStatusProperty); }
        set { SetValue(TestStatusProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle ModulationType
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(ModulationTypeProperty); }
        set { SetValue(ModulationTypeProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle PowerLevel
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(PowerLevelProperty); }
        set { SetValue(PowerLevelProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle Frequency
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(FrequencyProperty); }
        set { SetValue(FrequencyProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle Mode
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(ModeProperty); }
        set { SetValue(ModeProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle HeadsetAudioStateVariable
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(HeadsetAudioStateVariableProperty); }
        set { SetValue(HeadsetAudioStateVariableProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle iAPAvailable
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(iAPAvailableVariableProperty); }
        set { SetValue(iAPAvailableVariableProperty, value, false); }
    }
    /// <summary>
    /// Event mappings use EventMappingEntitySingle, a different type from the variable mappings.
    /// Their defaults are set through DefaultEventName.
    /// </summary>
    public EventMappingEntitySingle ConnectionFailedEvent
    {
        get { return GetValue<EventMappingEntitySingle>(ConnectionFailedEventProperty); }
        set { SetValue(ConnectionFailedEventProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle SupportsSendText
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(SupportsSendTextProperty); }
        set { SetValue(SupportsSendTextProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle HeadsetVolume
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(HeadsetVolumeProperty); }
        set { SetValue(HeadsetVolumeProperty, value, false); }
    }
    #endregion

    #region Profiles

    /// <summary>
    /// Bit set of enabled profiles. Every *Enabled wrapper below reads this whole value, changes
    /// one or two bits, and assigns it back through this setter. The constructor does not assign
    /// it.
    /// </summary>
    public BluetoothProfileName BluetoothProfileSelection
    {
        get { return GetValue<BluetoothProfileName>(BluetoothProfileSelectionProperty); }
        set { SetValue(BluetoothProfileSelectionProperty, value, false); }
    }
    /// <summary>
    /// Not assigned in the constructor. Whatever value it holds when NotifyPropertyChanged runs
    /// becomes the numeric suffix of every default name.
    /// </summary>
    public Int32 DeviceIndex
    {
        get { return GetValue<Int32>(DeviceIndexProperty); }
        set { SetValue(DeviceIndexProperty, value, false); }
    }
    public EventMappingEntitySingle TextMessageSyncCompleteEvent
    {
        get { return GetValue<EventMappingEntitySingle>(TextMessageSyncCompleteEventProperty); }
        set { SetValue(TextMessageSyncCompleteEventProperty, value, false); }
    }
    public EventMappingEntitySingle TextMessageSyncStartEvent
    {
        get { return GetValue<EventMappingEntitySingle>(TextMessageSyncStartEventProperty); }
        set { SetValue(TextMessageSyncStartEventProperty, value, false); }
    }
    public EventMappingEntitySingle TextMessageSendMessageSuccessEvent
    {
        get { return GetValue<EventMappingEntitySingle>(TextMessageSendMessageSuccessEventProperty); }
        set { SetValue(TextMessageSendMessageSuccessEventProperty, value, false); }
    }
    public EventMappingEntitySingle TextMessageSendMessageFailedEvent
    {
        get { return GetValue<EventMappingEntitySingle>(TextMessageSendMessageFailedEventProperty); }
        set { SetValue(TextMessageSendMessageFailedEventProperty, value, false); }
    }
    public EventMappingEntitySingle TextMessageReceivedEvent
    {
        get { return GetValue<EventMappingEntitySingle>(TextMessageReceivedEventProperty); }
        set { SetValue(TextMessageReceivedEventProperty, value, false); }
    }
    public EventMappingEntitySingle HeadsetButtonPressed
    {
        get { return GetValue<EventMappingEntitySingle>(HeadsetButtonPressedEventProperty); }
        set { SetValue(HeadsetButtonPressedEventProperty, value, false); }
    }
    public EventMappingEntitySingle SyncPhoneBookStartedEvent
    {
        get { return GetValue<EventMappingEntitySingle>(SyncPhoneBookStartedEventProperty); }
        set { SetValue(SyncPhoneBookStartedEventProperty, value, false); }
    }
    public EventMappingEntitySingle SyncPhoneBookCompleteEvent
    {
        get { return GetValue<EventMappingEntitySingle>(SyncPhoneBookCompleteEventProperty); }
        set { SetValue(SyncPhoneBookCompleteEventProperty, value, false); }
    }
    /// <summary>
    /// Reserved-string mapping accessors store ReservedStringMappingEntityBaseSingle objects.
    /// ProfileName reads the reserved string through this one.
    /// </summary>
    public ReservedStringMappingEntityBaseSingle ProfileReservedString
    {
        get { return GetValue<ReservedStringMappingEntityBaseSingle>(ProfileReservedStringProperty); }
        set { SetValue(ProfileReservedStringProperty, value, false); }
    }
    public ReservedStringMappingEntityBaseSingle ConnectedDeviceName
    {
        get { return GetValue<ReservedStringMappingEntityBaseSingle>(ConnectedDeviceNameProperty); }
        set { SetValue(ConnectedDeviceNameProperty, value, false); }
    }
    public ReservedStringMappingEntityBaseSingle ConnectedDeviceMAC
    {
        get { return GetValue<ReservedStringMappingEntityBaseSingle>(ConnectedDeviceMACProperty); }
        set { SetValue(ConnectedDeviceMACProperty, value, false); }
    }
    public ReservedStringMappingEntityBaseSingle PhoneNetworkName
    {
        get { return GetValue<ReservedStringMappingEntityBaseSingle>(PhoneNetworkNameProperty); }
        set { SetValue(PhoneNetworkNameProperty, value, false); }
    }
    /// <summary>
    /// The connection-state mappings from here down are all configured in NotifyPropertyChanged
    /// with persistence off and initially valid.
    /// </summary>
    public VariableMappingEntityBaseSingle ConnectionFlags
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(ConnectionFlagsProperty); }
        set { SetValue(ConnectionFlagsProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle AudioConnected
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(AudioConnectedProperty); }
        set { SetValue(AudioConnectedProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle PhoneConnected
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(PhoneConnectedProperty); }
        set { SetValue(PhoneConnectedProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle AutoConnectStatus
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(AutoConnectStatusProperty); }
        set { SetValue(AutoConnectStatusProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle ConnectionInProgress
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(ConnectionInProgressProperty); }
        set { SetValue(ConnectionInProgressProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle CallState
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(CallStateProperty); }
        set { SetValue(CallStateProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle PhoneNetworkStatus
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(PhoneNetworkStatusProperty); }
        set { SetValue(PhoneNetworkStatusProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle PhoneSignal
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(PhoneSignalProperty); }
        set { SetValue(PhoneSignalProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle PhoneBattery
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(PhoneBatteryProperty); }
        set { SetValue(PhoneBatteryProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle PhoneRoaming
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(PhoneRoamingProperty); }
        set { SetValue(PhoneRoamingProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle CallDuration
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(CallDurationProperty); }
        set { SetValue(CallDurationProperty, value, false); }
    }
    public VariableMappingEntityBaseSingle VoiceDialEnabled
    {
        get { return GetValue<VariableMappingEntityBaseSingle>(VoiceDialEnabledProperty); }
        set { SetValue(VoiceDialEnabledProperty, value, false); }
    }

    #endregion

    #region CoD

    /// <summary>
    /// Holds a single class-of-device value. It is read and written through the same store as the
    /// mappings.
    /// </summary>
    public BluetoothClassOfDevice ReportedClassOfDevice
    {
        get { return GetValue<BluetoothClassOfDevice>(ReportedClassOfDeviceProperty); }
        set { SetValue(ReportedClassOfDeviceProperty, value, false); }
    }

    /// <summary>
    /// Holds the allowed class-of-device entries as an EntityCollection. The constructor starts it
    /// empty.
    /// </summary>
    public EntityCollection<BluetoothClassOfDevice> AllowedClassesOfDevice
    {
        get { return GetValue<EntityCollection<BluetoothClassOfDevice>>(AllowedClassOfDeviceProperty); }
        set { SetValue(AllowedClassOfDeviceProperty, value, false); }
    }

    #endregion

    #region Profile Wrappers

    /// <summary>
    /// Convenience view over the reserved string behind ProfileReservedString. Both accessors call
    /// GetReservedString() and then use its DefaultValue.
    /// </summary>
    public string ProfileName
    {
        // Dereferences ProfileReservedString with no null check, so it relies on the mapping
        // object the constructor assigns still being present.
        get { return ProfileReservedString.GetReservedString().DefaultValue; }
        set { ProfileReservedString.GetReservedString().DefaultValue = value; }
    }

    /// <summary>
    /// Each boolean wrapper tests one bit with HasFlag. Setting true ORs the bit in, and setting
    /// false ANDs with its complement. Example: with Spp|Hfp selected, OppEnabled = true stores
    /// Spp|Hfp|Opp, and then SppEnabled = false stores Hfp|Opp.
    /// </summary>
    public bool SppEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.Spp); }
        set
        {
            // Compound assignment on a property reads BluetoothProfileSelection, modifies the
            // copy, and calls the setter. Every toggle therefore writes the full flag value back
            // through SetValue.
            if (value) BluetoothProfileSelection |= BluetoothProfileName.Spp;
            else BluetoothProfileSelection &= ~BluetoothProfileName.Spp;
        }
    }
    /// <summary>
    /// Same read-modify-write pattern, applied to the HfpAg bit.
    /// </summary>
    public bool HfpAgEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.HfpAg); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.HfpAg;
            else BluetoothProfileSelection &= ~BluetoothProfileName.HfpAg;
        }
    }
    /// <summary>
    /// Same pattern, applied to the Hfp bit, which is separate from HfpAg.
    /// </summary>
    public bool HfpEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.Hfp); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.Hfp;
            else BluetoothProfileSelection &= ~BluetoothProfileName.Hfp;
        }
    }
    /// <summary>
    /// Same pattern, applied to the Opp bit.
    /// </summary>
    public bool OppEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.Opp); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.Opp;
            else BluetoothProfileSelection &= ~BluetoothProfileName.Opp;
        }
    }
    /// <summary>
    /// The getter checks only A2dpSink, but the setter also moves AvrcpSource with it. So a
    /// selection holding AvrcpSource alone still reads false here.
    /// </summary>
    public bool AudioSinkEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.A2dpSink); }
        set
        {
            // Enabling sets both bits. Example: starting from Hfp, AudioSinkEnabled = true gives
            // Hfp|A2dpSink|AvrcpSource.
            if (value)
            {
                BluetoothProfileSelection |= BluetoothProfileName.A2dpSink;
                BluetoothProfileSelection |= BluetoothProfileName.AvrcpSource;
            }
            else
            {
                // Disabling clears both bits, so AvrcpSource goes away even if it was set by some
                // other path.
                BluetoothProfileSelection &= ~BluetoothProfileName.A2dpSink;
                BluetoothProfileSelection &= ~BluetoothProfileName.AvrcpSource;
            }
        }
    }

    /// <summary>
    /// HeadsetGateway and HspAgEnabled read and write the same HspAg bit. Changing one is seen
    /// through the other.
    /// </summary>
    public bool HeadsetGateway
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.HspAg); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.HspAg;
            else BluetoothProfileSelection &= ~BluetoothProfileName.HspAg;
        }
    }
    /// <summary>
    /// Mirror of AudioSinkEnabled for the source side. A2dpSource is paired with AvrcpTarget, and
    /// the getter tests only A2dpSource.
    /// </summary>
    public bool AudioSourceEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.A2dpSource); }
        set
        {
            if (value)
            {
                // Enabling sets A2dpSource and AvrcpTarget together. Because A2dpSource is one of
                // the two bits IsHeadset checks, this also makes IsHeadset true for the resulting
                // selection.
                BluetoothProfileSelection |= BluetoothProfileName.A2dpSource;
                BluetoothProfileSelection |= BluetoothProfileName.AvrcpTarget;
            }
            else
            {
                // Disabling clears both A2dpSource and AvrcpTarget, whichever path set them.
                BluetoothProfileSelection &= ~BluetoothProfileName.A2dpSource;
                BluetoothProfileSelection &= ~BluetoothProfileName.AvrcpTarget;
            }
        }
    }
    /// <summary>
    /// Single-bit wrapper for Hid, same pattern as SppEnabled.
    /// </summary>
    public bool HidEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.Hid); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.Hid;
            else BluetoothProfileSelection &= ~BluetoothProfileName.Hid;
        }
    }
    /// <summary>
    /// Second wrapper over HspAg, identical in behaviour to HeadsetGateway.
    /// </summary>
    public bool HspAgEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.HspAg); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.HspAg;
            else BluetoothProfileSelection &= ~BluetoothProfileName.HspAg;
        }
    }
    /// <summary>
    /// Hsp is a separate bit from HspAg. Toggling this does not affect HeadsetGateway, HspAgEnabled
    /// or IsHeadset.
    /// </summary>
    public bool HspEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.Hsp); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.Hsp;
            else BluetoothProfileSelection &= ~BluetoothProfileName.Hsp;
        }
    }
    /// <summary>
    /// HdpSink and HdpSource are independent bits, each toggled by its own wrapper.
    /// </summary>
    public bool HdpSinkEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.HdpSink); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.HdpSink;
            else BluetoothProfileSelection &= ~BluetoothProfileName.HdpSink;
        }
    }
    public bool HdpSourceEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.HdpSource); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.HdpSource;
            else BluetoothProfileSelection &= ~BluetoothProfileName.HdpSource;
        }
    }
    /// <summary>
    /// Single-bit wrapper for Pbap.
    /// </summary>
    public bool PbapEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.Pbap); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.Pbap;
            else BluetoothProfileSelection &= ~BluetoothProfileName.Pbap;
        }
    }
    /// <summary>
    /// Single-bit wrapper for Bgio.
    /// </summary>
    public bool BgioEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.Bgio); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.Bgio;
            else BluetoothProfileSelection &= ~BluetoothProfileName.Bgio;
        }
    }
    /// <summary>
    /// Single-bit wrapper for Ota.
    /// </summary>
    public bool OtaEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.Ota); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.Ota;
            else BluetoothProfileSelection &= ~BluetoothProfileName.Ota;
        }
    }
    /// <summary>
    /// Single-bit wrapper for Map.
    /// </summary>
    public bool MapEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.Map); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.Map;
            else BluetoothProfileSelection &= ~BluetoothProfileName.Map;
        }
    }
    /// <summary>
    /// Single-bit wrapper for IAp. It is independent of the iAPAvailable and iAPSessionID mappings,
    /// which are variable bindings rather than profile bits.
    /// </summary>
    public bool IAPEnabled
    {
        get { return BluetoothProfileSelection.HasFlag(BluetoothProfileName.IAp); }
        set
        {
            if (value) BluetoothProfileSelection |= BluetoothProfileName.IAp;
            else BluetoothProfileSelection &= ~BluetoothProfileName.IAp;
        }
    }
    #endregion

    #endregion Properties

    /// <summary>
    /// Creates a fresh mapping object for each of the 42 mapping properties, plus the
    /// class-of-device value and an empty allowed-classes collection. Default names are not set
    /// here; NotifyPropertyChanged applies them later.
    /// </summary>
    public BluetoothDeviceSetup()
        : base()
    {
        #region PropertiesInitialization
        // Each assignment goes through the property setter and so through SetValue. The order here
        // is not the declaration order, and the code does not depend on either.
        ProfileReservedString = new ReservedStringMappingEntityBaseSingle();
        ConnectedDeviceName = new ReservedStringMappingEntityBaseSingle();
        ConnectedDeviceMAC = new ReservedStringMappingEntityBaseSingle();
        AutoConnectStatus = new VariableMappingEntityBaseSingle();
        ConnectionInProgress = new VariableMappingEntityBaseSingle();
        ConnectionFlags = new VariableMappingEntityBaseSingle();
        PhoneConnected = new VariableMappingEntityBaseSingle();
        AudioConnected = new VariableMappingEntityBaseSingle();
        ConnectionFailedEvent = new EventMappingEntitySingle();
        CallState = new VariableMappingEntityBaseSingle();
        PhoneBattery = new VariableMappingEntityBaseSingle();
        PhoneNetworkStatus = new VariableMappingEntityBaseSingle();
        PhoneRoaming = new VariableMappingEntityBaseSingle();
        PhoneSignal = new VariableMappingEntityBaseSingle();
        CallDuration = new VariableMappingEntityBaseSingle();
        VoiceDialEnabled = new VariableMappingEntityBaseSingle();
        SyncPhoneBookStartedEvent = new EventMappingEntitySingle();
        SyncPhoneBookCompleteEvent = new EventMappingEntitySingle();
        HeadsetButtonPressed = new EventMappingEntitySingle();
        TextMessageReceivedEvent = new EventMappingEntitySingle();
        TextMessageSyncCompleteEvent = new EventMappingEntitySingle();
        TextMessageSyncStartEvent = new EventMappingEntitySingle();
        TextMessageSendMessageSuccessEvent = new EventMappingEntitySingle();
        TextMessageSendMessageFailedEvent = new EventMappingEntitySingle();
        SupportsSendText = new VariableMappingEntityBaseSingle();
        HeadsetVolume = new VariableMappingEntityBaseSingle();
        PhoneNetworkName = new ReservedStringMappingEntityBaseSingle();
        iAPAvailable = new VariableMappingEntityBaseSingle();
        HeadsetAudioStateVariable = new VariableMappingEntityBaseSingle();
        PowerLevel = new VariableMappingEntityBaseSingle();
        Mode = new VariableMappingEntityBaseSingle();
        Frequency = new VariableMappingEntityBaseSingle();
        TestStatus = new ReservedStringMappingEntityBaseSingle();
        ModulationType = new VariableMappingEntityBaseSingle();
        iAPSessionID = new VariableMappingEntityBaseSingle();
        CallDuration2 = new VariableMappingEntityBaseSingle();
        CurrentCallIndex = new VariableMappingEntityBaseSingle();
        CurrentCallCount = new VariableMappingEntityBaseSingle();
        CallStatus1 = new VariableMappingEntityBaseSingle();
        CallStatus2 = new VariableMappingEntityBaseSingle();
        CallMicMuted = new VariableMappingEntityBaseSingle();
        HeadsetPhoneCallVolume = new VariableMappingEntityBaseSingle();
        // Starts with a new, unconfigured BluetoothClassOfDevice object.
        ReportedClassOfDevice = new BluetoothClassOfDevice();
        // Starts empty, so no allowed class-of-device entries exist until some are added.
        AllowedClassesOfDevice = new EntityCollection<BluetoothClassOfDevice>();
        #endregion
    }

    /// <summary>
    /// Calls the base notification first, then re-applies default names and flags to every mapping
    /// except ProfileReservedString. This runs on whatever property change triggered it. Names are
    /// rebuilt from the current DeviceIndex, so for example DeviceIndex 2 gives
    /// "Bluetooth.CallStatus1.2". Any mapping that is null at that moment is skipped.
    /// </summary>
    public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
    {
        // The base handling runs before the defaults are rewritten. Anything it does therefore
        // still sees the previous default names.
        base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

        // The null test lets the method run even when a mapping has not been assigned, or has been
        // set to null. Only the missing mapping's defaults are skipped.
        if (HeadsetPhoneCallVolume != null)
        {
            // Default name is "Bluetooth.HeadsetPhoneCallVolume." followed by DeviceIndex in
            // ToString() form. All mappings in this method share the same group string.
            HeadsetPhoneCallVolume.DefaultVariableName = "Bluetooth.HeadsetPhoneCallVolume." + DeviceIndex.ToString();
            HeadsetPhoneCallVolume.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            // One of the few mappings marked persisted. The others set to true are CallStatus1,
            // CallStatus2, CurrentCallCount and iAPSessionID.
            HeadsetPhoneCallVolume.DefaultPersisted = true;
            HeadsetPhoneCallVolume.DefaultInitiallyInvalid = false;
        }
        if (CallStatus1 != null)
        {
            // CallStatus1 and CallStatus2 differ only in their name segment. Both are persisted
            // and initially valid.
            CallStatus1.DefaultVariableName = "Bluetooth.CallStatus1." + DeviceIndex.ToString();
            CallStatus1.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            CallStatus1.DefaultPersisted = true;
            CallStatus1.DefaultInitiallyInvalid = false;
        }
        if (CallStatus2 != null)
        {
            CallStatus2.DefaultVariableName = "Bluetooth.CallStatus2." + DeviceIndex.ToString();
            CallStatus2.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            CallStatus2.DefaultPersisted = true;
            CallStatus2.DefaultInitiallyInvalid = false;
        }
        if (CallMicMuted != null)
        {
            CallMicMuted.DefaultVariableName = "Bluetooth.CallMicMuted." + DeviceIndex.ToString();
            CallMicMuted.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            // Persistence is off for CallMicMuted, unlike the neighbouring call-status mappings.
            CallMicMuted.DefaultPersisted = false;
            CallMicMuted.DefaultInitiallyInvalid = false;
        }
        if (CurrentCallCount != null)
        {
            // CurrentCallCount is persisted, while CurrentCallIndex further down is not.
            CurrentCallCount.DefaultVariableName = "Bluetooth.CurrentCallCount." + DeviceIndex.ToString();
            CurrentCallCount.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            CurrentCallCount.DefaultPersisted = true;
            CurrentCallCount.DefaultInitiallyInvalid = false;
        }
        if (iAPSessionID != null)
        {
            // iAPSessionID is persisted, while iAPAvailable further down is not.
            iAPSessionID.DefaultVariableName = "Bluetooth.iAPSessionID." + DeviceIndex.ToString();
            iAPSessionID.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            iAPSessionID.DefaultPersisted = true;
            iAPSessionID.DefaultInitiallyInvalid = false;
        }
        if (ModulationType != null)
        {
            // The variable name uses "TestModulationType", not the property name. Renaming the
            // property does not change the bound variable. PowerLevel, Mode and Frequency follow
            // the same "Test" prefix.
            ModulationType.DefaultVariableName = "Bluetooth.TestModulationType." + DeviceIndex.ToString();
            ModulationType.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            ModulationType.DefaultPersisted = false;
            ModulationType.DefaultInitiallyInvalid = false;
        }
        if (PowerLevel != null)
        {
            // Default name is "Bluetooth.TestPowerLevel.<index>", not persisted.
            PowerLevel.DefaultVariableName = "Bluetooth.TestPowerLevel." + DeviceIndex.ToString();
            PowerLevel.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            PowerLevel.DefaultPersisted = false;
            PowerLevel.DefaultInitiallyInvalid = false;
        }
        if (Mode != null)
        {
            // Default name is "Bluetooth.TestMode.<index>", not persisted.
            Mode.DefaultVariableName = "Bluetooth.TestMode." + DeviceIndex.ToString();
            Mode.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            Mode.DefaultPersisted = false;
            Mode.DefaultInitiallyInvalid = false;
        }
        if (Frequency != null)
        {
            Frequency.DefaultVariableName = "Bluetooth.TestFrequency." + DeviceIndex.ToString();
            Frequency.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            Frequency.DefaultPersisted = false;
            Frequency.DefaultInitiallyInvalid = false;
            // Frequency is the only mapping given a DefaultValue in this method, 2400.0. Like the
            // names, it is reapplied on every notification.
            Frequency.DefaultValue = 2400.0;
        }
        // Reserved-string mappings get only DefaultReservedStringName and DefaultGroupName.
        // Persistence and validity flags are not set for them here.
        if (TestStatus != null)
        {
            TestStatus.DefaultReservedStringName = "Bluetooth.TestStatus." + DeviceIndex.ToString();
            TestStatus.DefaultGroupName = "Bluetooth Profile Manager (M2)";
        }
        if (ConnectedDeviceName != null)
        {
            // Default reserved-string name is "Bluetooth.ConnectedDeviceName.<index>".
            ConnectedDeviceName.DefaultReservedStringName = "Bluetooth.ConnectedDeviceName." + DeviceIndex.ToString();
            ConnectedDeviceName.DefaultGroupName = "Bluetooth Profile Manager (M2)";
        }
        if (ConnectedDeviceMAC != null)
        {
            // Default reserved-string name is "Bluetooth.ConnectedDeviceMAC.<index>".
            ConnectedDeviceMAC.DefaultReservedStringName = "Bluetooth.ConnectedDeviceMAC." + DeviceIndex.ToString();
            ConnectedDeviceMAC.DefaultGroupName = "Bluetooth Profile Manager (M2)";
        }
        if (PhoneConnected != null)
        {
            // The connection, phone-status and call mappings from here on are all non-persisted
            // and initially valid.
            PhoneConnected.DefaultVariableName = "Bluetooth.PhoneConnected." + DeviceIndex.ToString();
            PhoneConnected.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            PhoneConnected.DefaultPersisted = false;
            PhoneConnected.DefaultInitiallyInvalid = false;
        }
        if (AudioConnected != null)
        {
            AudioConnected.DefaultVariableName = "Bluetooth.AudioConnected." + DeviceIndex.ToString();
            AudioConnected.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            AudioConnected.DefaultPersisted = false;
            AudioConnected.DefaultInitiallyInvalid = false;
        }
        if (ConnectionFlags != null)
        {
            ConnectionFlags.DefaultVariableName = "Bluetooth.ConnectionFlags." + DeviceIndex.ToString();
            ConnectionFlags.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            ConnectionFlags.DefaultPersisted = false;
            ConnectionFlags.DefaultInitiallyInvalid = false;
        }
        if (AutoConnectStatus != null)
        {
            AutoConnectStatus.DefaultVariableName = "Bluetooth.AutoConnectStatus." + DeviceIndex.ToString();
            AutoConnectStatus.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            AutoConnectStatus.DefaultPersisted = false;
            AutoConnectStatus.DefaultInitiallyInvalid = false;
        }
        if (ConnectionInProgress != null)
        {
            ConnectionInProgress.DefaultVariableName = "Bluetooth.ConnectionInProgress." + DeviceIndex.ToString();
            ConnectionInProgress.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            ConnectionInProgress.DefaultPersisted = false;
            ConnectionInProgress.DefaultInitiallyInvalid = false;
        }
        if (CallState != null)
        {
            CallState.DefaultVariableName = "Bluetooth.CallState." + DeviceIndex.ToString();
            CallState.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            CallState.DefaultPersisted = false;
            CallState.DefaultInitiallyInvalid = false;
        }
        if (PhoneBattery != null)
        {
            PhoneBattery.DefaultVariableName = "Bluetooth.PhoneBattery." + DeviceIndex.ToString();
            PhoneBattery.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            PhoneBattery.DefaultPersisted = false;
            PhoneBattery.DefaultInitiallyInvalid = false;
        }
        if (PhoneNetworkStatus != null)
        {
            PhoneNetworkStatus.DefaultVariableName = "Bluetooth.PhoneNetworkStatus." + DeviceIndex.ToString();
            PhoneNetworkStatus.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            PhoneNetworkStatus.DefaultPersisted = false;
            PhoneNetworkStatus.DefaultInitiallyInvalid = false;
        }
        if (PhoneRoaming != null)
        {
            PhoneRoaming.DefaultVariableName = "Bluetooth.PhoneRoaming." + DeviceIndex.ToString();
            PhoneRoaming.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            PhoneRoaming.DefaultPersisted = false;
            PhoneRoaming.DefaultInitiallyInvalid = false;
        }
        if (PhoneSignal != null)
        {
            PhoneSignal.DefaultVariableName = "Bluetooth.PhoneSignal." + DeviceIndex.ToString();
            PhoneSignal.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            PhoneSignal.DefaultPersisted = false;
            PhoneSignal.DefaultInitiallyInvalid = false;
        }
        if (PhoneNetworkName != null)
        {
            // Default reserved-string name is "Bluetooth.PhoneNetworkName.<index>". Only the name
            // and group are set.
            PhoneNetworkName.DefaultReservedStringName = "Bluetooth.PhoneNetworkName." + DeviceIndex.ToString();
            PhoneNetworkName.DefaultGroupName = "Bluetooth Profile Manager (M2)";
        }
        if (CallDuration != null)
        {
            CallDuration.DefaultVariableName = "Bluetooth.CallDuration." + DeviceIndex.ToString();
            CallDuration.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            CallDuration.DefaultPersisted = false;
            CallDuration.DefaultInitiallyInvalid = false;
        }
        if (CallDuration2 != null)
        {
            // CallDuration2 gets its own name segment, "CallDuration2". It is not persisted, like
            // CallDuration.
            CallDuration2.DefaultVariableName = "Bluetooth.CallDuration2." + DeviceIndex.ToString();
            CallDuration2.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            CallDuration2.DefaultPersisted = false;
            CallDuration2.DefaultInitiallyInvalid = false;
        }
        if (CurrentCallIndex != null)
        {
            // CurrentCallIndex is not persisted, in contrast to CurrentCallCount above.
            CurrentCallIndex.DefaultVariableName = "Bluetooth.CurrentCallIndex." + DeviceIndex.ToString();
            CurrentCallIndex.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            CurrentCallIndex.DefaultPersisted = false;
            CurrentCallIndex.DefaultInitiallyInvalid = false;
        }
        if (VoiceDialEnabled != null)
        {
            VoiceDialEnabled.DefaultVariableName = "Bluetooth.VoiceDialEnabled." + DeviceIndex.ToString();
            VoiceDialEnabled.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            VoiceDialEnabled.DefaultPersisted = false;
            VoiceDialEnabled.DefaultInitiallyInvalid = false;
        }
        // Event default names reorder the property words: SyncPhoneBookCompleteEvent becomes
        // "Bluetooth.PhoneBookSyncComplete.<index>". Look up bindings by this string, not by the
        // property name.
        if (SyncPhoneBookCompleteEvent != null)
        {
            SyncPhoneBookCompleteEvent.DefaultEventName = "Bluetooth.PhoneBookSyncComplete." + DeviceIndex.ToString();
            SyncPhoneBookCompleteEvent.DefaultGroupName = "Bluetooth Profile Manager (M2)";
        }
        if (SyncPhoneBookStartedEvent != null)
        {
            // Likewise "Bluetooth.PhoneBookSyncStarted.<index>" for SyncPhoneBookStartedEvent.
            SyncPhoneBookStartedEvent.DefaultEventName = "Bluetooth.PhoneBookSyncStarted." + DeviceIndex.ToString();
            SyncPhoneBookStartedEvent.DefaultGroupName = "Bluetooth Profile Manager (M2)";
        }
        if (HeadsetButtonPressed != null)
        {
            HeadsetButtonPressed.DefaultEventName = "Bluetooth.HeadsetButtonPressed." + DeviceIndex.ToString();
            HeadsetButtonPressed.DefaultGroupName = "Bluetooth Profile Manager (M2)";
        }
        if (TextMessageReceivedEvent != null)
        {
            // The event suffix is dropped: "Bluetooth.TextMessageReceived.<index>".
            TextMessageReceivedEvent.DefaultEventName = "Bluetooth.TextMessageReceived." + DeviceIndex.ToString();
            TextMessageReceivedEvent.DefaultGroupName = "Bluetooth Profile Manager (M2)";
        }
        if (TextMessageSyncCompleteEvent != null)
        {
            TextMessageSyncCompleteEvent.DefaultEventName = "Bluetooth.TextMessageSyncComplete." + DeviceIndex.ToString();
            TextMessageSyncCompleteEvent.DefaultGroupName = "Bluetooth Profile Manager (M2)";
        }
        if (TextMessageSyncStartEvent != null)
        {
            // TextMessageSyncStartEvent maps to "...TextMessageSyncStarted...", with "Started"
            // rather than "Start".
            TextMessageSyncStartEvent.DefaultEventName = "Bluetooth.TextMessageSyncStarted." + DeviceIndex.ToString();
            TextMessageSyncStartEvent.DefaultGroupName = "Bluetooth Profile Manager (M2)";
        }
        if (TextMessageSendMessageSuccessEvent != null)
        {
            // The send events shorten to "TextMessageSendSuccess" and "TextMessageSendFailed" in
            // their default names.
            TextMessageSendMessageSuccessEvent.DefaultEventName = "Bluetooth.TextMessageSendSuccess." + DeviceIndex.ToString();
            TextMessageSendMessageSuccessEvent.DefaultGroupName = "Bluetooth Profile Manager (M2)";
        }
        if (TextMessageSendMessageFailedEvent != null)
        {
            TextMessageSendMessageFailedEvent.DefaultEventName = "Bluetooth.TextMessageSendFailed." + DeviceIndex.ToString();
            TextMessageSendMessageFailedEvent.DefaultGroupName = "Bluetooth Profile Manager (M2)";
        }
        if (ConnectionFailedEvent != null)
        {
            // This event keeps "Event" in its default name, unlike the text-message and phone-book
            // events.
            ConnectionFailedEvent.DefaultEventName = "Bluetooth.ConnectionFailedEvent." + DeviceIndex.ToString();
            ConnectionFailedEvent.DefaultGroupName = "Bluetooth Profile Manager (M2)";
        }
        if (SupportsSendText != null)
        {
            // SupportsSendText is a variable mapping among the text-message items, so it also gets
            // persistence and validity flags. It is not persisted.
            SupportsSendText.DefaultVariableName = "Bluetooth.SupportsSendText." + DeviceIndex.ToString();
            SupportsSendText.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            SupportsSendText.DefaultPersisted = false;
            SupportsSendText.DefaultInitiallyInvalid = false;
        }
        if (HeadsetVolume != null)
        {
            // HeadsetVolume is not persisted, unlike HeadsetPhoneCallVolume at the top of the
            // method.
            HeadsetVolume.DefaultVariableName = "Bluetooth.HeadsetVolume." + DeviceIndex.ToString();
            HeadsetVolume.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            HeadsetVolume.DefaultPersisted = false;
            HeadsetVolume.DefaultInitiallyInvalid = false;
        }
        if (iAPAvailable != null)
        {
            // Default name is "Bluetooth.iAPAvailable.<index>", not persisted.
            iAPAvailable.DefaultVariableName = "Bluetooth.iAPAvailable." + DeviceIndex.ToString();
            iAPAvailable.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            iAPAvailable.DefaultPersisted = false;
            iAPAvailable.DefaultInitiallyInvalid = false;
        }
        if (HeadsetAudioStateVariable != null)
        {
            // The default name drops the "Variable" suffix: "Bluetooth.HeadsetAudioState.<index>".
            HeadsetAudioStateVariable.DefaultVariableName = "Bluetooth.HeadsetAudioState." + DeviceIndex.ToString();
            HeadsetAudioStateVariable.DefaultGroupName = "Bluetooth Profile Manager (M2)";
            HeadsetAudioStateVariable.DefaultPersisted = false;
            HeadsetAudioStateVariable.DefaultInitiallyInvalid = false;
        }
    }

    /// <summary>
    /// Static test on any profile set, so callers can classify a selection without an instance. It
    /// returns true when HspAg or A2dpSource is present.
    /// </summary>
    public static bool IsHeadset(BluetoothProfileName profileSelection)
    {
        // Example: A2dpSource|AvrcpTarget, as produced by AudioSourceEnabled = true, returns true.
        // Hfp|Hsp returns false, because neither HspAg nor A2dpSource is set.
        return profileSelection.HasFlag(BluetoothProfileName.HspAg) ||
               profileSelection.HasFlag(BluetoothProfileName.A2dpSource);
    }
}
