/*
 * Describes a device as an entity holding twenty typed values, using one shared class descriptor
 * and one static EntityProperty descriptor per value, each pairing an integer id with a name. No
 * public property stores anything in this class. Each one forwards to the GetValue and SetValue
 * methods inherited from EntityBase and passes its own static descriptor, so the descriptor, not
 * the property, identifies the value. Every setter passes false as the third argument.
 */
using IxtaTix.Core.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.DeviceInformation
{
	public class DeviceInfo : EntityBase
	{
		/// <summary>
		/// Shared class descriptor for every DeviceInfo, named DeviceInformation with its
		/// LegacyName set to name; being static readonly, it is built once for the type, not per
		/// instance.
		/// </summary>
		public static readonly EntityClass DeviceInformationClass
			= new EntityClass("DeviceInformation") { LegacyName = "name" };

		/// <summary>
		/// Descriptor ids run consecutively from 100 to 119 with no id or name repeated. A further
		/// property would follow the pattern with 120.
		/// </summary>
		public static readonly EntityProperty ArbitraryAddrCapableProperty = new EntityProperty(100, "ArbitraryAddrCapable");
		public static readonly EntityProperty IndustryGroupProperty = new EntityProperty(101, "IndustryGroup");
		public static readonly EntityProperty VehicleSysInstProperty = new EntityProperty(102, "VehicleSysInst");
		public static readonly EntityProperty VehicleSystemProperty = new EntityProperty(103, "VehicleSystem");
		public static readonly EntityProperty FunctionProperty = new EntityProperty(104, "Function");
		public static readonly EntityProperty FunctionInstanceProperty = new EntityProperty(105, "FunctionInstance");
		public static readonly EntityProperty EcuInstanceProperty = new EntityProperty(106, "EcuInstance");
		public static readonly EntityProperty ManufacturerCodeProperty = new EntityProperty(107, "ManufacturerCode");
		public static readonly EntityProperty IdentityNumberProperty = new EntityProperty(108, "IdentityNumber");

		/// <summary>
		/// The two bool flags take ids 109 and 110, between the integer block (101 to 108) and the
		/// string block.
		/// </summary>
		public static readonly EntityProperty RequestGlobalProperty = new EntityProperty(109, "RequestGlobal");
		public static readonly EntityProperty RequestFaultGlobalProperty = new EntityProperty(110, "RequestFaultGlobal");

		/// <summary>
		/// String descriptors use ids 111 to 118, read back through GetValue&lt;string&gt;.
		/// </summary>
		public static readonly EntityProperty ModelSerialCodeProperty = new EntityProperty(111, "ModelSerialCode");
		public static readonly EntityProperty ModelVersionProperty = new EntityProperty(112, "ModelVersion");
		public static readonly EntityProperty LoadEquivProperty = new EntityProperty(113, "LoadEquiv");
		public static readonly EntityProperty CertificationLevelProperty = new EntityProperty(114, "CertificationLevel");
		public static readonly EntityProperty ProductCodeProperty = new EntityProperty(115, "ProductCode");
		public static readonly EntityProperty DatabaseVersionProperty = new EntityProperty(116, "DatabaseVersion");
		public static readonly EntityProperty SoftwareVersionProperty = new EntityProperty(117, "SoftwareVersion");
		public static readonly EntityProperty ModelIDProperty = new EntityProperty(118, "ModelID");

        /// <summary>
        /// Declared last with id 119, although its property is the first accessor below; the ids
        /// follow declaration order here, not the order of the properties.
        /// </summary>
        public static readonly EntityProperty UseLegacyPDUHandlingProperty = new EntityProperty(119, "UseLegacyPDUHandling");



        /// <summary>
        /// The type argument bool given to GetValue fixes the type callers get back for id 119;
        /// changing the property's name leaves the descriptor, and so the stored value, unchanged.
        /// </summary>
        public bool UseLegacyPDUHandling
        {
            get { return GetValue<bool>(UseLegacyPDUHandlingProperty); }
            set { SetValue(UseLegacyPDUHandlingProperty, value, false); }
        }

        public bool ArbitraryAddrCapable
		{
			get { return GetValue<bool>(ArbitraryAddrCapableProperty); }
			set { SetValue(ArbitraryAddrCapableProperty, value, false); }
		}

		/// <summary>
		/// Integer values (ids 101 to 108) are read with GetValue&lt;int&gt;; this class passes the
		/// setter's int through as given, with no range check.
		/// </summary>
		public int IndustryGroup
		{
			get { return GetValue<int>(IndustryGroupProperty); }
			set { SetValue(IndustryGroupProperty, value, false); }
		}

		public int VehicleSysInst
		{
			get { return GetValue<int>(VehicleSysInstProperty); }
			set { SetValue(VehicleSysInstProperty, value, false); }
		}

		public int VehicleSystem
		{
			get { return GetValue<int>(VehicleSystemProperty); }
			set { SetValue(VehicleSystemProperty, value, false); }
		}

		public int Function
		{
			get { return GetValue<int>(FunctionProperty); }
			set { SetValue(FunctionProperty, value, false); }
		}

		public int FunctionInstance
		{
			get { return GetValue<int>(FunctionInstanceProperty); }
			set { SetValue(FunctionInstanceProperty, value, false); }
		}

		public int EcuInstance
		{
			get { return GetValue<int>(EcuInstanceProperty); }
			set { SetValue(EcuInstanceProperty, value, false); }
		}

		public int ManufacturerCode
		{
			get { return GetValue<int>(ManufacturerCodeProperty); }
			set { SetValue(ManufacturerCodeProperty, value, false); }
		}

		public int IdentityNumber
		{
			get { return GetValue<int>(IdentityNumberProperty); }
			set { SetValue(IdentityNumberProperty, value, false); }
		}



		/// <summary>
		/// Bool flags read and written like the others; nothing here links the two or ties them to
		/// other values.
		/// </summary>
		public bool RequestGlobal
		{
			get { return GetValue<bool>(RequestGlobalProperty); }
			set { SetValue(RequestGlobalProperty, value, false); }
		}

		public bool RequestFaultGlobal
		{
			get { return GetValue<bool>(RequestFaultGlobalProperty); }
			set { SetValue(RequestFaultGlobalProperty, value, false); }
		}




		/// <summary>
		/// String setters pass the value straight to SetValue, null included, with no length or
		/// format check in this class.
		/// </summary>
		public string ModelSerialCode
		{
			get { return GetValue<string>(ModelSerialCodeProperty); }
			set { SetValue(ModelSerialCodeProperty, value, false); }
		}

		public string ModelVersion
		{
			get { return GetValue<string>(ModelVersionProperty); }
			set { SetValue(ModelVersionProperty, value, false); }
		}

		public string LoadEquiv
		{
			get { return GetValue<string>(LoadEquivProperty); }
			set { SetValue(LoadEquivProperty, value, false); }
		}

		public string CertificationLevel
		{
			get { return GetValue<string>(CertificationLevelProperty); }
			set { SetValue(CertificationLevelProperty, value, false); }
		}

		public string ProductCode
		{
			get { return GetValue<string>(ProductCodeProperty); }
			set { SetValue(ProductCodeProperty, value, false); }
		}

		public string DatabaseVersion
		{
			get { return GetValue<string>(DatabaseVersionProperty); }
			set { SetValue(DatabaseVersionProperty, value, false); }
		}

		public string SoftwareVersion
		{
			get { return GetValue<string>(SoftwareVersionProperty); }
			set { SetValue(SoftwareVersionProperty, value, false); }
		}

		public string ModelID
		{
			get { return GetValue<string>(ModelIDProperty); }
			set { SetValue(ModelIDProperty, value, false); }
		}



		/// <summary>
		/// Adds nothing beyond the base constructor, so a new instance sets none of its values
		/// itself.
		/// </summary>
		public DeviceInfo()
		{

		}

	}
}
