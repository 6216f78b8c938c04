/*
 * Describes one interface's addressing as a connection type plus five address values. Each address
 * is held as a VariableMappingEntityBaseSingle so it can be bound to a variable. The constructor
 * gives every mapping a fresh object, and NotifyPropertyChanged fills in that object's defaults
 * when one of the five mapping properties changes. NetworkSetupData keeps two instances, one for
 * the WAN side and one for the client side. It reads and writes each mapping's DefaultValue as an
 * int packed by GetIPAddressInt.
 */
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class IPSetupData : EntityBase
    {
        /// <summary>
        /// Defines the format of this object
        /// </summary>
        public static readonly EntityClass IPSetupDataClass = new EntityClass("IPSetupData");

        /// <summary>
        /// Property ids 200 to 205 key this class's values; the five address keys are
        /// VariableMappingProperty rather than plain EntityProperty.
        /// </summary>
        public static readonly EntityProperty ConnectionTypeProperty = new EntityProperty(200, "ConnectionType");
        public static readonly VariableMappingProperty IPAddressProperty = new VariableMappingProperty(201, "IPAddress");
        public static readonly VariableMappingProperty GatewayIPProperty = new VariableMappingProperty(202, "GatewayIP");
        public static readonly VariableMappingProperty SubnetMaskProperty = new VariableMappingProperty(203, "SubnetMask");
        public static readonly VariableMappingProperty PrimaryDNSServerProperty = new VariableMappingProperty(204, "PrimaryDNSServer");
        public static readonly VariableMappingProperty AlternateDNSServerProperty = new VariableMappingProperty(205, "AlternateDNSServer");

        /// <summary>
        /// The IP address to assign to the product if non-DHCP
        /// </summary>
        public VariableMappingEntityBaseSingle IPAddress
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(IPAddressProperty); }
            set { SetValue(IPAddressProperty, value); }
        }

        /// <summary>
        /// The Subnet mask to assign to the product if non-DHCP
        /// </summary>
        public VariableMappingEntityBaseSingle SubnetMask
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(SubnetMaskProperty); }
            set { SetValue(SubnetMaskProperty, value); }
        }

        /// <summary>
        /// The gateway ip address to assign to the product if non-DHCP
        /// </summary>
        public VariableMappingEntityBaseSingle GatewayIP
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(GatewayIPProperty); }
            set { SetValue(GatewayIPProperty, value); }
        }

        /// <summary>
        /// The primary DNS Server to assign to the product if non-DHCP
        /// </summary>
        public VariableMappingEntityBaseSingle PrimaryDNSServer
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(PrimaryDNSServerProperty); }
            set { SetValue(PrimaryDNSServerProperty, value); }
        }

        /// <summary>
        /// The Alternate DNS Server to assign to the product if non-DHCP
        /// </summary>
        public VariableMappingEntityBaseSingle AlternateDNSServer
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(AlternateDNSServerProperty); }
            set { SetValue(AlternateDNSServerProperty, value); }
        }

        /// <summary>
        /// NetworkSetupData's ClientUseDHCP sets this to DHCP for true and Static for false, while
        /// WANConnectionType passes any value, PppoE included, straight through.
        /// </summary>
        public ConnectionTypeValue ConnectionType
        {
            get { return GetValue<ConnectionTypeValue>(ConnectionTypeProperty); }
            set { SetValue(ConnectionTypeProperty, value); }
        }

        /// <summary>
        /// Gives each of the five mappings its own object, so the NetworkSetupData wrappers that
        /// reach DefaultValue through these properties have an object to work on.
        /// </summary>
        public IPSetupData()
        {
            this.GatewayIP = new VariableMappingEntityBaseSingle();
            this.PrimaryDNSServer = new VariableMappingEntityBaseSingle();
            this.AlternateDNSServer = new VariableMappingEntityBaseSingle();
            this.IPAddress = new VariableMappingEntityBaseSingle();
            this.SubnetMask = new VariableMappingEntityBaseSingle();
        }

        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
            if (entityProperty == IPAddressProperty)
            {
                this.IPAddress.DefaultVariableName = "Net.IPAddress";
                this.IPAddress.DefaultGroupName = "System";
                // GetIPAddressInt returns 0 for text it cannot parse, so a mistyped literal here
                // would quietly become a default of 0.
                this.IPAddress.DefaultInitialValue = NetworkSetupData.GetIPAddressInt("192.168.0.2");
                this.IPAddress.DefaultInitiallyInvalid = false;
            }
            else if (entityProperty == SubnetMaskProperty)
            {
                this.SubnetMask.DefaultVariableName = "Net.SubnetMask"; ;
                this.SubnetMask.DefaultGroupName = "System";
                this.SubnetMask.DefaultInitialValue = NetworkSetupData.GetIPAddressInt("255.255.255.0");
                this.SubnetMask.DefaultInitiallyInvalid = false;
            }
            else if (entityProperty == GatewayIPProperty)
            {
                this.GatewayIP.DefaultVariableName = "Net.GatewayIP"; ;
                this.GatewayIP.DefaultGroupName = "System";
                this.GatewayIP.DefaultInitialValue = NetworkSetupData.GetIPAddressInt("192.168.0.1");
                this.GatewayIP.DefaultInitiallyInvalid = false;
            }
            else if (entityProperty == PrimaryDNSServerProperty)
            {
                // The two DNS mappings get a name, a group and a validity flag but no default
                // initial value.
                this.PrimaryDNSServer.DefaultVariableName = "Net.PrimaryDNSServer"; ;
                this.PrimaryDNSServer.DefaultGroupName = "System";
                this.PrimaryDNSServer.DefaultInitiallyInvalid = false;
            }
            else if (entityProperty == AlternateDNSServerProperty)
            {
                this.AlternateDNSServer.DefaultVariableName = "Netp.AlternateDNSServer"; ;
                this.AlternateDNSServer.DefaultGroupName = "System";
                this.AlternateDNSServer.DefaultInitiallyInvalid = false;
            }

        }


    }
}
