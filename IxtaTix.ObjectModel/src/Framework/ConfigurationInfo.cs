/*
 * Holds a device configuration's identity, version, network, locking and screen settings as
 * EntityBase property values, each declared by a static EntityProperty and read or written through
 * GetValue and SetValue. Setting DeviceName, LoaderVersion or ConfigurationVersion rebuilds
 * FullDescription from the connection state of ConfigurationService.CurrentConfiguration. The
 * Password and ModelNumber setters store both the text and an RSA encryption of its UTF-8 bytes.
 * Several setters raise the static EntityBase.HasChanged flag shared by all entities.
 * ScreenInfoData is packed from the loaded hardware definition's screen geometry and key
 * positions.
 */
using IxtaTix.Core.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using System;
using System.IO;
using System.Text;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.Core.NextGenPackage;

namespace IxtaTix.ObjectModel.Framework
{
	public class ConfigurationInfo : EntityBase
	{
		#region Public Properties

		/// <summary>
		/// Kept in an ordinary backing field rather than in the property store used by every other
		/// value in this class.
		/// </summary>
		public string OriginalConfigurationVersion { get; set; }

		//
		// Configuration Object Metadata
		//
		public static readonly EntityClass ConfigurationInfoClass = new EntityClass("ConfigurationInfo");
		/// <summary>
		/// The optional third argument is a SerializerFormats flag set. ConfigurationName,
		/// ConfigurationDescription, FileName and ConfigurationIdentifier are the only entries
		/// created without IgnoreInChangeNotification.
		/// </summary>
		public static readonly EntityProperty ConfigurationNameProperty = new EntityProperty(101, "ConfigurationName", SerializerFormats.ConfigToolFormat);
		public static readonly EntityProperty ConfigurationVersionProperty = new EntityProperty(102, "ConfigurationVersion") { IgnoreInChangeNotification = true };
		public static readonly EntityProperty ConfigurationDescriptionProperty = new EntityProperty(103, "ConfigurationDescription", SerializerFormats.ConfigToolFormat);
		public static readonly EntityProperty DeviceNameProperty = new EntityProperty(104, "DeviceName") { IgnoreInChangeNotification = true };
		public static readonly EntityProperty FileNameProperty = new EntityProperty(105, "FileName", SerializerFormats.ConfigToolFormat);
		public static readonly EntityProperty FullDescriptionProperty = new EntityProperty(107, "FullDescription", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) { IgnoreInChangeNotification = true };

		public static readonly EntityProperty TcpipSetupDataProperty = new EntityProperty(108, "TcpipSetupData") { IgnoreInChangeNotification = true };
		public static readonly EntityProperty ModelLockingEnabledProperty = new EntityProperty(109, "ModelLockingEnabled") { IgnoreInChangeNotification = true };
		public static readonly EntityProperty PasswordLockingEnabledProperty = new EntityProperty(110, "PasswordLockingEnabled") { IgnoreInChangeNotification = true };
		/// <summary>
		/// Holds the encrypted bytes that the Password setter derives. The plain text sits under
		/// PasswordStringProperty, whose serialized name is "Password".
		/// </summary>
		public static readonly EntityProperty PasswordProperty = new EntityProperty(111, "PasswordBytes", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };
		public static readonly EntityProperty UniqueIdentifierProperty = new EntityProperty(112, "UniqueIdentifier", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) { IgnoreInChangeNotification = true };

		public static readonly EntityProperty AppVersionProperty = new EntityProperty(113, "AppVersion", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) { IgnoreInChangeNotification = true };
		public static readonly EntityProperty OSVersionProperty = new EntityProperty(114, "OSVersion", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) { IgnoreInChangeNotification = true };
		public static readonly EntityProperty LoaderVersionProperty = new EntityProperty(115, "LoaderVersion") { IgnoreInChangeNotification = true };
		/// <summary>
		/// Encrypted counterpart of ModelNumbersStringProperty, written by the ModelNumber setter.
		/// </summary>
		public static readonly EntityProperty ModelNumbersProperty = new EntityProperty(116, "ModelNumberBytes", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };
		public static readonly EntityProperty PasswordStringProperty = new EntityProperty(117, "Password", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };
		public static readonly EntityProperty ModelNumbersStringProperty = new EntityProperty(118, "ModelNumber", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };
		public static readonly EntityProperty DeviceFamilyProperty = new EntityProperty(119, "DeviceFamily", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };

		public static readonly EntityProperty CANSetupDataProperty = new EntityProperty(120, "CANSetupData", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };
		public static readonly EntityProperty ScreenInfoBytesProperty = new EntityProperty(121, "ScreenInfoData", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) { IgnoreInChangeNotification = true };

		public static readonly EntityProperty ConfigurationIdentifierProperty = new EntityProperty(122, "ConfigurationIdentifier", SerializerFormats.ConfigToolFormat);

		public static readonly EntityProperty SerialNumberStringProperty = new EntityProperty(124, "SerialNumber", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };
		public static readonly EntityProperty BootCountProperty = new EntityProperty(125, "BootCount", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };
		public static readonly EntityProperty PartNumberStringProperty = new EntityProperty(126, "PartNumber", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };
		public static readonly EntityProperty MacAddressStringProperty = new EntityProperty(127, "MacAddress", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };
		public static readonly EntityProperty SparkContainerNameProperty = new EntityProperty(128, "SparkContainerName", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };
		public static readonly EntityProperty SparkContainerVersionProperty = new EntityProperty(129, "SparkContainerVersion", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };

        public static readonly EntityProperty SigningCertificateSerialNumberProperty = new EntityProperty(130, "SigningCertificateSerialNumber", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };

		public static readonly EntityProperty ModelIdentifierProperty = new EntityProperty(131, "ModelIdentifier", SerializerFormats.ConfigToolFormat) { IgnoreInChangeNotification = true };

		public string AppVersion
		{
			get { return GetValue<string>(AppVersionProperty); }
			set { SetValue(AppVersionProperty, value); }
		}

		public string OSVersion
		{
			get { return GetValue<string>(OSVersionProperty); }
			set { SetValue(OSVersionProperty, value); }
		}

		public string ModelNumber
		{
			get
			{
				return GetValue<string>(ModelNumbersStringProperty);
			}
			set
			{
				// The text is encrypted with the package public key before it is stored, so
				// setting ModelNumber keeps ModelNumberBytes in step with it. A null value throws
				// from Encoding.GetBytes before anything is stored.
				ModelNumberBytes = Ahsoka.Utility.RSAEncryption.EncryptWithPEMKey(Encoding.UTF8.GetBytes(value), NextGenPackageUtility.PublicKey);
				SetValue(ModelNumbersStringProperty, value);
			}
		}

		public byte[] ModelNumberBytes
		{
			get
			{
				return GetValue<byte[]>(ModelNumbersProperty);
			}
			set
			{
				SetValue(ModelNumbersProperty, value);
			}
		}

		public byte[] UniqueIdentifier
		{
			get
			{
				return GetValue<byte[]>(UniqueIdentifierProperty);
			}
			set
			{
				SetValue(UniqueIdentifierProperty, value);
			}
		}

		public string UniqueIdentifierDisplay
		{
			get
			{
				// Only the first 16 bytes are used. Guid(byte[]) reads its first three fields
				// little-endian, so bytes 00 01 02 ... 0F display as
				// 03020100-0504-0706-0809-0A0B0C0D0E0F. A null array or one shorter than 16 bytes
				// gives "Unassigned".
				if (UniqueIdentifier != null && UniqueIdentifier.Length >= 16)
				{
					var bytes = new byte[16];
					Array.Copy(UniqueIdentifier, bytes, 16);
					var guid = new Guid(bytes);
					return guid.ToString().ToUpper();
				}
				else
				{
					return "Unassigned";
				}
			}
		}

		public byte[] ScreenInfoData
		{
			get
			{
				return GetValue<byte[]>(ScreenInfoBytesProperty);
			}
			set
			{
				SetValue(ScreenInfoBytesProperty, value);
			}
		}

		public string LoaderVersion
		{
			get { return GetValue<string>(LoaderVersionProperty); }
			set
			{
				SetValue(LoaderVersionProperty, value);
				// Storing first means CreateDescription reads the new loader version.
				CreateDescription();
			}
		}

		public string SerialNumber
		{
			get
			{
				return GetValue<string>(SerialNumberStringProperty);
			}
			set
			{
				SetValue(SerialNumberStringProperty, value);
			}
		}

		public string PartNumber
		{
			get
			{
				return GetValue<string>(PartNumberStringProperty);
			}
			set
			{
				 SetValue(PartNumberStringProperty, value);
			}
		}

		public string MacAddress
		{
			get
			{
				return GetValue<string>(MacAddressStringProperty);
			}
			set
			{
				SetValue(MacAddressStringProperty, value);
			}
		}

		public bool ModelLockingEnabled
		{
			get
			{
				return GetValue<bool>(ModelLockingEnabledProperty);
			}
			set
			{
				SetValue(ModelLockingEnabledProperty, value);

				// HasChanged is raised only while a configuration is loaded. Setting this while
				// building an instance with none loaded leaves the flag untouched.
				if (ConfigurationService.CurrentConfiguration != null)
				{
					EntityBase.HasChanged = true;
				}
			}
		}

		public string ModelIdentifier
		{
			get { return GetValue<string>(ModelIdentifierProperty); }
			set 
			{ 
				SetValue(ModelIdentifierProperty, value);

				if (ConfigurationService.CurrentConfiguration != null)
				{
					EntityBase.HasChanged = true;
				}
			}
		}

		public bool PasswordLockingEnabled
		{
			get
			{
				return GetValue<bool>(PasswordLockingEnabledProperty);
			}
			set
			{
				SetValue(PasswordLockingEnabledProperty, value);
				// The getter never returns null, so the stored value is read directly; this default
				// is applied only if it is null, e.g. a freshly built instance.
				if (GetValue<string>(PasswordStringProperty) == null)
				{
					// This goes through the Password setter, so PasswordBytes is replaced with the
					// encryption of the default text.
					this.Password = "0000000000";
				}
				// Unlike ModelLockingEnabled, this setter raises HasChanged even when no
				// configuration is loaded.
				EntityBase.HasChanged = true;
			}
		}

		public string Password
		{
			get
			{
				var value = GetValue<string>(PasswordStringProperty);
				if (value != null)
				{
					return value;
				}
				return "";
			}
			set
			{
				// A null value skips encryption. The earlier PasswordBytes stay in place while the
				// text is cleared to null, which then reads back as "".
				if (value != null)
				{
					PasswordBytes = Ahsoka.Utility.RSAEncryption.EncryptWithPEMKey(Encoding.UTF8.GetBytes(value), NextGenPackageUtility.PublicKey);
				}
				SetValue(PasswordStringProperty, value);
				// No flag is raised while change notification is suspended, as during
				// ValidateItemsToExport, or when no configuration is loaded.
				if (ConfigurationService.CurrentConfiguration != null && !EntityBase.SuspendChangeNotification)
				{
					EntityBase.HasChanged = true;
				}
			}
		}

		public byte[] PasswordBytes
		{
			get
			{
				return GetValue<byte[]>(PasswordProperty);
			}
			set
			{
				SetValue(PasswordProperty, value);
			}
		}

		public TcpipSetupData TcpipSetupData
		{
			get
			{
				// The value is read as EntityBase and cast with as, so a stored value of another
				// type yields null rather than throwing.
				return GetValue<EntityBase>(TcpipSetupDataProperty) as TcpipSetupData;
			}
			set
			{
				SetValue(TcpipSetupDataProperty, value);
			}
		}

		public CANSetupData CANSetupData
		{
			get
			{
				return GetValue<CANSetupData>(CANSetupDataProperty);
			}
			set
			{
				SetValue(CANSetupDataProperty, value);
			}
		}

		public int BootCount
		{
			get
			{
				return GetValue<int>(BootCountProperty);
			}
			set
			{
				SetValue(BootCountProperty, value);
			}
		}

		public string ConfigurationName
		{
			get { return GetValue<string>(ConfigurationNameProperty); }
			set { SetValue(ConfigurationNameProperty, value); }
		}

		public string ConfigurationVersion
		{
			get { return GetValue<string>(ConfigurationVersionProperty); }
			set
			{
				SetValue(ConfigurationVersionProperty, value);
				CreateDescription();
			}
		}

		public string ConfigurationVersionFormatted
		{
			// Trailing NULs are trimmed first, then trailing spaces. For example, "2.1" followed
			// by two spaces and then two NUL characters becomes "2.1".
			get { return GetValue<string>(ConfigurationVersionProperty).TrimEnd('\0').TrimEnd(' '); }
		}

		public string AppVersionFormatted
		{
			get { return GetValue<string>(AppVersionProperty); }
		}

		public string OSVersionFormatted
		{
			get { return GetValue<string>(OSVersionProperty); }
		}

		public string LoaderVersionFormatted
		{
			get { return GetValue<string>(LoaderVersionProperty); }
		}

		/// <summary>
		/// Rebuilds FullDescription from DeviceName and LoaderVersion. Called from their setters and
		/// from the ConfigurationVersion setter, so it can run before the other values are set.
		/// </summary>
		private void CreateDescription()
		{
			string loaderVersion = this.LoaderVersion;
			if (loaderVersion != null && loaderVersion.Length > 9)
			{
				loaderVersion = loaderVersion.Substring(0, 9);
			}

			// A null or "0.0" loader version gives this branch. When the constructor sets
			// DeviceName before any loader version is stored, this produces "PV750 Not Connected".
			if (loaderVersion == "0.0" || loaderVersion == null)
			{
				this.FullDescription = this.DeviceName + " Not Connected";
			}
			else if (ConfigurationService.CurrentConfiguration != null && ConfigurationService.CurrentConfiguration.HardwareDefinition != null)
			{
				// Reached only with a real loader version and a loaded configuration that has a
				// hardware definition. Otherwise FullDescription keeps its previous value.
				var conduit = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit;

				// Network conduits show an address: the conduit's OverrideAddress when it is
				// non-empty, else the IP address from the loaded configuration's own
				// ConfigurationInformation, which need not be this instance.
				if (conduit is WebCommunicationConduit || conduit is WebProtoBufferConduit || conduit is OpenPVConduit)
				{
					if (!string.IsNullOrEmpty(conduit.OverrideAddress))
					{
						this.FullDescription = this.DeviceName + " @ " + conduit.OverrideAddress;
					}
					else
					{
						this.FullDescription = this.DeviceName + " @ " + ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress;
					}
				}
				else
				{
					// Any other conduit type, including a null conduit, gives the device name
					// followed by " Connected".
					this.FullDescription = this.DeviceName + " Connected";
				}
			}

		}

		public string ConfigurationDescription
		{
			get { return GetValue<string>(ConfigurationDescriptionProperty); }
			set { SetValue(ConfigurationDescriptionProperty, value); }
		}

		public string DeviceName
		{
			// The same NUL-then-space trim as ConfigurationVersionFormatted is applied on every
			// read, so the descriptions built in CreateDescription use the trimmed name.
			get { return GetValue<string>(DeviceNameProperty).TrimEnd('\0').TrimEnd(' '); }
			set
			{
				SetValue(DeviceNameProperty, value);
				CreateDescription();
			}
		}

		public string DeviceFamily
		{
			get
			{
				var value = GetValue<string>(DeviceFamilyProperty);

				// Unlike DeviceName, a null stored family is returned as null instead of being
				// trimmed.
				if (value is not null)
					return value.TrimEnd('\0').TrimEnd(' ');
				return value;
        }
			set { SetValue(DeviceFamilyProperty, value); }
		}

		public string FileName
		{
			get { return GetValue<string>(FileNameProperty); }
			set { SetValue(FileNameProperty, value); }

		}

		public bool IsProjectConfiguration
		{
				// The extension test ignores case. A null FileName gives a null extension, so ?.
				// yields null and the result is false.
				get { return Path.GetExtension(FileName)?.ToLower() == ".pvproject"; }
		}

		public string FullDescription
		{
			get
			{
				// With hardware checking off, the stored description is hidden but not cleared, so
				// it shows again once CheckHardware is true.
				if (ConfigurationService.CheckHardware)
				{
					return GetValue<string>(FullDescriptionProperty);
				}
				return "Connection Disabled";
			}
			set { SetValue(FullDescriptionProperty, value); }
		}

		public string ConfigurationIdentifier
		{
			get { return GetValue<string>(ConfigurationIdentifierProperty); }
			set { SetValue(ConfigurationIdentifierProperty, value); }
		}

		public string SparkContainerName
		{
			get { return GetValue<string>(SparkContainerNameProperty); }
			set { SetValue(SparkContainerNameProperty, value); }
		}

		public string SparkContainerVersion
		{
			get { return GetValue<string>(SparkContainerVersionProperty); }
			set { SetValue(SparkContainerVersionProperty, value); }
		}

		public string SigningCertificateSerialNumber
		{
			get { return GetValue<string>(SigningCertificateSerialNumberProperty); }
			set { SetValue(SigningCertificateSerialNumberProperty, value); }
		}

		#endregion

		#region Constructors

		public ConfigurationInfo() : base()
		{
			// Set first and through its setter, so CreateDescription runs and seeds
			// FullDescription before the other values are assigned.
			this.DeviceName = "PV750";

			// Sixteen zero bytes are stored directly, bypassing the Password setter, so no
			// encryption runs and the Password text stays unset.
			this.SetValue(PasswordProperty, new byte[16]);
			// Goes through the setter, so ModelNumberBytes holds the encryption of an empty byte
			// array.
			this.ModelNumber = string.Empty;
			this.TcpipSetupData = new TcpipSetupData();
			this.CANSetupData = new CANSetupData();
			// A 256-byte zero buffer is stored directly, because CreateScreenData needs a loaded
			// configuration. CreateScreenData itself produces 128 bytes.
			this.SetValue(ScreenInfoBytesProperty, new byte[256]);

			this.SigningCertificateSerialNumber = string.Empty;
		}

		#endregion

		#region EntityBase Overrides

		public override void SerializationStarted(EntityDataSerializer serializer)
		{
			base.SerializationStarted(serializer);

			// Screen data is rebuilt before each save except ConfigToolFormat serializations, which
			// export packages use, so no loaded configuration is needed then.
			if (serializer.Format != SerializerFormats.ConfigToolFormat)
			{
				this.ScreenInfoData = CreateScreenData();
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// ConfigurationService.CurrentConfiguration and its HardwareDefinition must be non-null,
		/// since CreateScreenData dereferences both.
		/// </summary>
		public void RefreshScreenData()
		{
			this.ScreenInfoData = CreateScreenData();
		}

		/// <summary>
		/// Packs 16-bit values in BitConverter's platform byte order: bezel width and height,
		/// screen X and Y, screen width and height, then X, Y and key code for each key. The header
		/// takes 12 bytes and each key 6, so 19 keys fill 126 of the 128 bytes. With more keys,
		/// List.CopyTo throws ArgumentException.
		/// </summary>
		internal byte[] CreateScreenData()
		{
			var screenCapabilities = ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities;
			var keys = ConfigurationService.CurrentConfiguration.HardwareDefinition.Keys;

			// Unused tail bytes stay zero. Without screen capabilities all 128 bytes are zero and
			// the keys are not enumerated.
			byte[] result = new byte[128];

			if (screenCapabilities != null)
			{
				var screenBytes = new System.Collections.Generic.List<byte>();
				// Each cast to short keeps only the low 16 bits. For example, a width of 800 is
				// written as bytes 20 03 on a little-endian machine.
				screenBytes.AddRange(BitConverter.GetBytes((short)screenCapabilities.BezelSize.Width));
				screenBytes.AddRange(BitConverter.GetBytes((short)screenCapabilities.BezelSize.Height));
				screenBytes.AddRange(BitConverter.GetBytes((short)screenCapabilities.ScreenLocationOnBezel.X));
				screenBytes.AddRange(BitConverter.GetBytes((short)screenCapabilities.ScreenLocationOnBezel.Y));
				screenBytes.AddRange(BitConverter.GetBytes((short)screenCapabilities.ScreenSize.Width));
				screenBytes.AddRange(BitConverter.GetBytes((short)screenCapabilities.ScreenSize.Height));
				foreach (var key in keys)
				{
					screenBytes.AddRange(BitConverter.GetBytes((short)key.BezelXPosition));
					screenBytes.AddRange(BitConverter.GetBytes((short)key.BezelYPosition));
					screenBytes.AddRange(BitConverter.GetBytes((short)key.KeyCode));
				}

				screenBytes.CopyTo(result, 0);
			}

			return result;
		}

		protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
		{
			base.OnValidate(validationItems, null);

			// A warning is added only when a serial number is set and the certificate lookup
			// returns null. The empty serial number the constructor leaves is never looked up.
			if (!String.IsNullOrEmpty(this.SigningCertificateSerialNumber) && ConfigurationService.GetSigningCertificateBySerialNumber(this.SigningCertificateSerialNumber, true) == null)
			{
				validationItems.Add(new ValidationError("Install package signing certificate not found", "Install Package", ErrorLevel.Warning));
			}
		}

		#endregion
	}
}
