/*
 * Holds the TCP/IP settings a configuration keeps for reaching a device: two discovery flags, the
 * device IP and the subnet mask. Each is stored as an entity property in the config tool format
 * under its own numeric id. Both conduits read ConfigIPAddress from here to build their device
 * address.
 */
using IxtaTix.ObjectModel.Framework;
using System.Net;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
	public class TcpipSetupData : EntityBase
	{
		public static readonly EntityClass TcpipSetupDataClass = new EntityClass("TcpipSetupData");
		public static readonly EntityProperty ConfigUseDiscoveryProperty = new EntityProperty(100, "ConfigUseDiscovery", SerializerFormats.ConfigToolFormat);
		public static readonly EntityProperty ConfigUseAutoIPDiscoveryAddressProperty = new EntityProperty(101, "ConfigUseAutoIPDiscoveryAddress", SerializerFormats.ConfigToolFormat);
		public static readonly EntityProperty ConfigIPAddressProperty = new EntityProperty(103, "ConfigIPAddress", SerializerFormats.ConfigToolFormat);
		public static readonly EntityProperty ConfigSubnetMaskProperty = new EntityProperty(104, "ConfigSubnetMask", SerializerFormats.ConfigToolFormat);

		/// <summary>
		/// Edits to these settings are left out of change notification.
		/// </summary>
		public override bool IgnoreInChangeNotification
		{
			get { return true; }
		}

		public bool ConfigUseDiscovery
		{
			get { return GetValue<bool>(ConfigUseDiscoveryProperty); }
			set { SetValue(ConfigUseDiscoveryProperty, value, false); }
		}

		public bool ConfigUseAutoIPDiscoveryAddress
		{
			get { return GetValue<bool>(ConfigUseAutoIPDiscoveryAddressProperty); }
			set { SetValue(ConfigUseAutoIPDiscoveryAddressProperty, value, false); }
		}

		/// <summary>
		/// Text that IPAddress.TryParse rejects, such as null, empty or "abc", is dropped silently
		/// and the stored value stays. Accepted text is stored as given, not in its parsed form.
		/// </summary>
		public string ConfigIPAddress
		{
			get { return GetValue<string>(ConfigIPAddressProperty); }
			set
			{
				IPAddress current;
				if (IPAddress.TryParse(value, out current))
				{
					SetValue(ConfigIPAddressProperty, value, false);
				}
			}
		}

		/// <summary>
		/// Same rule as the address: only parseable text is stored.
		/// </summary>
		public string ConfigSubnetMask
		{
			get { return GetValue<string>(ConfigSubnetMaskProperty); }
			set
			{
				IPAddress current;
				if (IPAddress.TryParse(value, out current))
				{
					SetValue(ConfigSubnetMaskProperty, value, false);
				}
			}
		}

		/// <summary>
		/// The defaults turn both discovery options on and pass through the validating setters.
		/// </summary>
		public TcpipSetupData()
		{
			this.ConfigUseAutoIPDiscoveryAddress = true;
			this.ConfigUseDiscovery = true;
			this.ConfigIPAddress = "192.168.0.2";
			this.ConfigSubnetMask = "255.255.255.0";
		}
	}
}
