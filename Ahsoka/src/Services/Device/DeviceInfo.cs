/*
 * Protobuf message describing one hardware device: its id, name, state, type, auto-enable flag and
 * custom startup text. The wire field numbers come from the ProtoMember tags, not from property
 * order, so the tags must stay fixed for compatibility. Unknown fields survive a round trip
 * through the IExtensible extension object. A static helper maps each device type to the features
 * that hardware offers.
 */
using System.ComponentModel;
using ProtoBuf;

namespace Ahsoka.Services.Device;

[ProtoContract]
public class DeviceInfo : IExtensible
{
	[ProtoMember(1, Name = @"id")]
	public uint Id { get; set; }
	[ProtoMember(4, Name = @"state")]
	public DeviceState State { get; set; }

	[global::ProtoBuf.ProtoMember(5, Name = @"device_type")]
	public DeviceTypes DeviceType { get; set; }

	[global::ProtoBuf.ProtoMember(7, Name = @"auto_enable")]
	public bool AutoEnable { get; set; }

	/// <summary>
	/// Defaults to an empty string rather than null. DefaultValue("") lets protobuf-net omit an
	/// empty name on the wire and restore it as empty when reading.
	/// </summary>
	[ProtoMember(2, Name = @"name")]
	[DefaultValue("")]
	public string Name { get; set; } = "";
	[ProtoMember(6, Name = @"custom_startup")]
	[DefaultValue("")]
	public string CustomStartup { get; set; } = "";

	/// <summary>
	/// Gets the specified supported features for each device
	/// </summary>
	/// <returns>Individual services supported by Hardware Device</returns>
	public static SupportedFeatures[] GetSupportedServices(DeviceTypes deviceTypes)
	{
		// Every case builds a new array, so a caller can modify the result without affecting other
		// callers.
		switch (deviceTypes)
		{
			case DeviceTypes.OnboardWirelessComboModule:
				return new SupportedFeatures[] { SupportedFeatures.Wifi, SupportedFeatures.BluetoothLe, SupportedFeatures.BluetoothClassic };
			case DeviceTypes.OnboardWifiModule:
				return new SupportedFeatures[] { SupportedFeatures.Wifi };
			case DeviceTypes.OnboardBtModule:
				return new SupportedFeatures[] { SupportedFeatures.BluetoothLe, SupportedFeatures.BluetoothClassic };
			case DeviceTypes.OnboardEthernet:
				return new SupportedFeatures[] { SupportedFeatures.Ethernet };
			case DeviceTypes.UsbCellularNetwork:
				return new SupportedFeatures[] { SupportedFeatures.Cellular };
			case DeviceTypes.IoControlModule:
				return new SupportedFeatures[] { SupportedFeatures.Can, SupportedFeatures.Io };
			case DeviceTypes.DeviceTypeUnknown:
			default:
				// Unknown or unmapped types get a one-element array holding the enum's zero value,
				// not an empty array.
				return new SupportedFeatures[1];
		}
	}

	/// <summary>
	/// Holds fields that this contract does not declare, so they are written back unchanged on
	/// reserialization.
	/// </summary>
	private IExtension? __pbn__extensionData;

	IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			=> global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}
