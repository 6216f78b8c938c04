/*
 * Upgrade steps for stored XML configuration documents: each class passes a configuration file
 * path and a version string to UpgradeMethod and overrides UpgradeData to rewrite the loaded
 * XDocument in place. Three classes walk the element tree and turn leaf elements whose entity
 * property has a simple type into attributes on their parent, using EntityClass metadata, and
 * remove the old elements only after the walk ends. The others rename, renumber, copy, clamp or
 * zero values, or add missing elements. Many of them go through GetAttributeOrElementValue and
 * SetAttributeOrElementValue, so one step handles both forms. None of them reads the context
 * dictionary.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.DeviceInformation;
using System.Xml.Linq;
using System.Linq;
using IxtaTix.ObjectModel.GaugeInformation;

namespace IxtaTix.ObjectModel.UpgradeItems.Version50
{
	/// <summary>
	/// Rewrites the culture configuration so that each leaf element holding a simple-typed property
	/// becomes an attribute of its parent element.
	/// </summary>
	public class CultureBasicPropertiesToAttributes : UpgradeMethod
	{
		/// <summary>
		/// Targets the culture configuration file at version "5.692", the same version the device
		/// and gauge attribute conversions use.
		/// </summary>
		public CultureBasicPropertiesToAttributes() : base("CultureConfiguration/CultureConfiguration.xml", "5.692")
		{
			
		}

		/// <summary>
		/// Takes the document's first element as the root, so an empty document makes First()
		/// throw. Direct children that have child elements go to ConvertElementsToAttributes. Leaf
		/// children are looked up in the root's EntityClass properties across all three serializer
		/// formats, and unknown names stay as elements. The helper only collects the converted
		/// elements, and they are removed here after the loop, because removing a child while
		/// Elements() is still being enumerated would disturb that enumeration.
		/// </summary>
		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			XElement currentEntity = document.Elements().First();
			List<XElement> eNodes = new List<XElement>();
			List<XElement> nodesAsAttribute = new List<XElement>();
			var descendants = from elementNode in currentEntity.Elements() select elementNode;

			EntityClass ec = EntityClass.GetEntityClass(currentEntity.Name.LocalName);

			foreach (var d in descendants)
			{
				if (d.HasElements)
				{
					nodesAsAttribute = ConvertElementsToAttributes(d);
					eNodes.AddRange(nodesAsAttribute);
				}
				else
				{
					EntityProperty outEp = null;
					if (ec.GetEntityProperties(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat).TryGetValue(d.Name.LocalName, out outEp))
					{
						// Only property types outside these checks count as simple. Entities,
						// lists and Color keep their element form. At this level the list names
						// EntityCollection<>, while the nested helper names ICustomSerializerData.
						if (	!typeof(EntityBase).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Collections.IList).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(IList<string>).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(IList<int>).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Drawing.Color).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(EntityCollection<>).IsAssignableFrom(outEp.PropertyType)
							)
					{
						// Keeps the element's full name and text. For example,
						// <Culture><Name>en</Name></Culture> becomes <Culture Name="en"> before
						// the Name element is removed. If the parent already has an attribute with
						// that name, Add throws.
						XAttribute xAttribute = new XAttribute(d.Name, d.Value);
						d.Parent.Add(xAttribute);
						eNodes.Add(d);
					}
					}
				}
			}
			// Removes every collected element from its parent in one pass, covering those gathered
			// at every depth by the recursive helper.
			eNodes.Remove();
		}

		/// <summary>
		/// Recurses depth-first through the elements nested under element and returns the converted
		/// leaf elements without removing them, which leaves the caller's enumeration intact. When
		/// GetEntityClass gives no class for this element's name, ec is null, so none of its leaf
		/// children convert; its nested elements are still searched.
		/// </summary>
		private List<XElement> ConvertElementsToAttributes(XElement element)
		{			
			List<XElement> eNodes = new List<XElement>();
			List<XElement> nodes = new List<XElement>();
			var descendants = from elementNode in element.Elements() select elementNode;
			
			EntityClass ec = EntityClass.GetEntityClass(element.Name.LocalName);

			foreach (var d in descendants)
			{
				if (d.HasElements)
				{
					EntityClass en = EntityClass.GetEntityClass(d.Name.LocalName);
					nodes = ConvertElementsToAttributes(d);
					eNodes.AddRange(nodes);
				}
				else
				{
					EntityProperty outEp = null;
					// Leaf names are resolved against the class of the enclosing element, not the
					// root, so each nesting level uses its own property table.
					if (ec != null && ec.GetEntityProperties(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat).TryGetValue(d.Name.LocalName, out outEp))
					{
						if (	!typeof(EntityBase).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Collections.IList).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(IList<string>).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(IList<int>).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Drawing.Color).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(ICustomSerializerData).IsAssignableFrom(outEp.PropertyType)
							)
						{
							XAttribute xAttribute = new XAttribute(d.Name, d.Value);
							d.Parent.Add(xAttribute);
							eNodes.Add(d);
						}
					}
				}
			}
			return eNodes;
		}
	}
}

namespace IxtaTix.ObjectModel.UpgradeItems.Version50
{
	/// <summary>
	/// Applies the same leaf-to-attribute conversion to the device configuration at
	/// DeviceConfiguration.DeviceConfigurationPath. ICustomSerializerData types are excluded at the
	/// root and at nested levels.
	/// </summary>
	public class DeviceBasicPropertiesToAttributes : UpgradeMethod
	{
		public DeviceBasicPropertiesToAttributes() : base(DeviceConfiguration.DeviceConfigurationPath, "5.692")
		{
			
		}

		/// <summary>
		/// Same flow as the culture version: convert leaf children of the root, recurse into
		/// children that have elements, and remove all converted elements at the end.
		/// </summary>
		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			XElement currentEntity = document.Elements().First();
			List<XElement> eNodes = new List<XElement>();
			List<XElement> nodesAsAttribute = new List<XElement>();
			var descendants = from elementNode in currentEntity.Elements() select elementNode;

			EntityClass ec = EntityClass.GetEntityClass(currentEntity.Name.LocalName);

			foreach (var d in descendants)
			{
				if (d.HasElements)
				{
					nodesAsAttribute = ConvertElementsToAttributes(d);
					eNodes.AddRange(nodesAsAttribute);
				}
				else
				{
					EntityProperty outEp = null;
					if (ec.GetEntityProperties(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat).TryGetValue(d.Name.LocalName, out outEp))
					{
						if (	!typeof(EntityBase).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Collections.IList).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(IList<string>).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(IList<int>).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Drawing.Color).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(ICustomSerializerData).IsAssignableFrom(outEp.PropertyType)
							)
					{
						XAttribute xAttribute = new XAttribute(d.Name, d.Value);
						d.Parent.Add(xAttribute);
						eNodes.Add(d);
					}
					}
				}
			}
			// Deferred removal. Removing inside the loop would change the child list that
			// descendants is still reading.
			eNodes.Remove();
		}

		/// <summary>
		/// Returns converted leaves from every depth for the caller to remove. Elements whose class
		/// is unknown keep all their leaf children as elements.
		/// </summary>
		private List<XElement> ConvertElementsToAttributes(XElement element)
		{			
			List<XElement> eNodes = new List<XElement>();
			List<XElement> nodes = new List<XElement>();
			var descendants = from elementNode in element.Elements() select elementNode;
			
			EntityClass ec = EntityClass.GetEntityClass(element.Name.LocalName);

			foreach (var d in descendants)
			{
				if (d.HasElements)
				{
					EntityClass en = EntityClass.GetEntityClass(d.Name.LocalName);
					nodes = ConvertElementsToAttributes(d);
					eNodes.AddRange(nodes);
				}
				else
				{
					EntityProperty outEp = null;
					if (ec != null && ec.GetEntityProperties(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat).TryGetValue(d.Name.LocalName, out outEp))
					{
						if (	!typeof(EntityBase).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Collections.IList).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(IList<string>).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(IList<int>).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Drawing.Color).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(ICustomSerializerData).IsAssignableFrom(outEp.PropertyType)
							)
						{
							XAttribute xAttribute = new XAttribute(d.Name, d.Value);
							d.Parent.Add(xAttribute);
							eNodes.Add(d);
						}
					}
				}
			}
			return eNodes;
		}
	}
}

namespace IxtaTix.ObjectModel.UpgradeItems.Version50
{
	/// <summary>
	/// Renumbers digital input port names to two-digit form and resets their PortId to match, but
	/// only when the device has more than nine digital inputs.
	/// </summary>
	public class DeviceUpgradeDigitalInputPortNames : UpgradeMethod
	{
		public DeviceUpgradeDigitalInputPortNames() : base(DeviceConfiguration.DeviceConfigurationPath, "5.980")
		{
			
		}

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			// Matches StandardInput elements whose PortType is "DigitalIn", whether PortType is
			// stored as an attribute or a child element.
			IEnumerable<XElement> digitalPorts = 
				from x 
				in document.Descendants("StandardInput") 
				where GetAttributeOrElementValue(x, "PortType") == "DigitalIn" 
				select x;

			// With nine or fewer digital inputs the document is left unchanged. The query runs
			// again in the foreach, but it still gives the same ports, because PortType is not
			// modified.
			if (digitalPorts.Count() > 9)
			{
				foreach (XElement port in digitalPorts)
				{
					int n;
					// A name that does not start with "Digital Input ", such as a custom one, or
					// whose suffix is not a number leaves the port unchanged.
					string name = GetAttributeOrElementValue(port, "PortName");
					if (name.StartsWith("Digital Input ") && int.TryParse(name.Substring("Digital Input ".Length), out n))
					{
						// The number is padded to at least two digits and PortId becomes
						// zero-based. For example, "Digital Input 3" becomes "Digital Input 03"
						// with PortId "2", and "Digital Input 12" keeps its name with PortId "11".
						SetAttributeOrElementValue(port, "PortName", $"Digital Input {n:00}");
						SetAttributeOrElementValue(port, "PortId", (n-1).ToString());
					}
				}
			}
		}
	}
}

namespace IxtaTix.ObjectModel.UpgradeItems.Version50
{
	public class GaugeBasicPropertiesToAttributes : UpgradeMethod
	{
		public GaugeBasicPropertiesToAttributes() : base("GaugeAppConfiguration/GaugeApp.xml", "5.692")
		{
			
		}

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			XElement currentEntity = document.Elements().First();
			List<XElement> eNodes = new List<XElement>();
			List<XElement> nodesAsAttribute = new List<XElement>();
			var descendants = from elementNode in currentEntity.Elements() select elementNode;

			EntityClass ec = EntityClass.GetEntityClass(currentEntity.Name.LocalName);

			foreach (var d in descendants)
			{
				if (d.HasElements)
				{
					nodesAsAttribute = ConvertElementsToAttributes(d);
					eNodes.AddRange(nodesAsAttribute);
				}
				else
				{
					EntityProperty outEp = null;
					if (ec.GetEntityProperties(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat).TryGetValue(d.Name.LocalName, out outEp))
					{
						if (	!typeof(EntityBase).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Collections.IList).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(IList<string>).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(IList<int>).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Drawing.Color).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Drawing.PointF).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(ICustomSerializerData).IsAssignableFrom(outEp.PropertyType)
							)
					{
						XAttribute xAttribute = new XAttribute(d.Name, d.Value);
						d.Parent.Add(xAttribute);
						eNodes.Add(d);
					}
					}
				}
			}
			eNodes.Remove();
		}

		private List<XElement> ConvertElementsToAttributes(XElement element)
		{			
			List<XElement> eNodes = new List<XElement>();
			List<XElement> nodes = new List<XElement>();
			var descendants = from elementNode in element.Elements() select elementNode;
			
			EntityClass ec = EntityClass.GetEntityClass(element.Name.LocalName);

			foreach (var d in descendants)
			{
				if (d.HasElements)
				{
					EntityClass en = EntityClass.GetEntityClass(d.Name.LocalName);
					nodes = ConvertElementsToAttributes(d);
					eNodes.AddRange(nodes);
				}
				else
				{
					EntityProperty outEp = null;
					if (ec != null && ec.GetEntityProperties(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat).TryGetValue(d.Name.LocalName, out outEp))
					{
						if (	!typeof(EntityBase).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Collections.IList).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(IList<string>).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(IList<int>).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Drawing.Color).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(System.Drawing.PointF).IsAssignableFrom(outEp.PropertyType) &&
								!typeof(ICustomSerializerData).IsAssignableFrom(outEp.PropertyType)
							)
						{
							XAttribute xAttribute = new XAttribute(d.Name, d.Value);
							d.Parent.Add(xAttribute);
							eNodes.Add(d);
						}
					}
				}
			}
			return eNodes;
		}
	}
}

namespace IxtaTix.ObjectModel.UpgradeItems.Version50
{
	/// <summary>
	/// Copies the gauge app's RotateBootLogoMS value into the AnimationDelay of each
	/// ScreenApplicationBootLogo under ScreenApplicationInfo.
	/// </summary>
	public class UpdateBootLogoTimes : UpgradeMethod
	{
		public UpdateBootLogoTimes() : base("GaugeAppConfiguration/GaugeApp.xml", "5.906")
		{
			
		}

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			// Only the first ScreenApplicationInfo in document order is used.
			XElement screenApplicationInfo = document.Descendants("ScreenApplicationInfo").FirstOrDefault();
			// When both forms exist, the attribute is preferred over the child element.
			string value = screenApplicationInfo.Attribute("RotateBootLogoMS")?.Value
				?? screenApplicationInfo.Element("RotateBootLogoMS")?.Value;

			string rotateBootLogoMS = value;
			// Copies the global rotate delay onto every boot logo, as an attribute or an element,
			// whichever the logo holds. If RotateBootLogoMS is absent, the logos keep their delays.
			if (rotateBootLogoMS == null)
				return;
			// Descendants reaches boot logos at any depth below ScreenApplicationInfo, not only
			// its direct children.
			foreach (var bl in screenApplicationInfo.Descendants("ScreenApplicationBootLogo"))
			{
				SetAttributeOrElementValue(bl, "AnimationDelay", rotateBootLogoMS);
			}
		}
	}
}

namespace IxtaTix.ObjectModel.UpgradeItems.Version50
{
	/// <summary>
	/// When boot logo rotation is off, raises the global RotateBootLogoMS and each logo's
	/// AnimationDelay to at least ScreenApplicationBootLogo.AnimationDelayMinimum.
	/// </summary>
	public class UpgradeBootLogoMinimum : UpgradeMethod
	{
		public UpgradeBootLogoMinimum() : base("GaugeAppConfiguration/GaugeApp.xml", "5.950")
		{
			
		}

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			XElement screenApplicationInfo = document.Descendants("ScreenApplicationInfo").FirstOrDefault();
			// An ordinal string comparison, so only the exact text "False" turns the clamp on.
			// "false" or a missing value leaves everything unchanged.
			if (GetAttributeOrElementValue(screenApplicationInfo, "RotateBootLogo") == "False")
			{
				int minimumDelay = ScreenApplicationBootLogo.AnimationDelayMinimum;
				int currentDelay = 0;
				// A value that is not an integer is left as it is. Only parsed values below the
				// minimum are replaced, so a delay of minimum minus one becomes the minimum, and
				// one equal to or above it stays.
				if (	int.TryParse(GetAttributeOrElementValue(screenApplicationInfo, "RotateBootLogoMS"), out currentDelay) &&
						currentDelay < minimumDelay
					)
				{
					SetAttributeOrElementValue(screenApplicationInfo, "RotateBootLogoMS", $"{minimumDelay}");
				}
				// currentDelay is reused for each logo. TryParse overwrites it every time, so no
				// value carries over from the global check.
				foreach (XElement bl in screenApplicationInfo?.Descendants("ScreenApplicationBootLogo"))
				{
					if (int.TryParse(GetAttributeOrElementValue(bl, "AnimationDelay"), out currentDelay) &&
						currentDelay < minimumDelay
						)
					{
						SetAttributeOrElementValue(bl, "AnimationDelay", $"{minimumDelay}");
					}
				}
			}
		}
	}
}

namespace IxtaTix.ObjectModel.UpgradeItems.Version50
{
	/// <summary>
	/// For subwoofer-zone audio actions, moves the band 0 EQ offset into a new Crossover value and
	/// zeroes all five EQ band offsets.
	/// </summary>
	public class UpgradeSubZoneActions : UpgradeMethod
	{
		public UpgradeSubZoneActions() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "5.1120")
		{
			
		}

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			// Selects ActionDataEntity elements whose type attribute is "MediaAppZoneAudioObject".
			// Entities of any other type are not touched.
			var actionDataEntityVolumeElements = document.Descendants("ActionDataEntity")?.Where(x => x.Attribute("type") != null && x.Attribute("type").Value == "MediaAppZoneAudioObject");
			if (actionDataEntityVolumeElements != null)
			{
				foreach(XElement actionDataEntity in actionDataEntityVolumeElements)
				{
					// The attribute form and the element form are checked separately. An entity
					// whose Zone is "InternalSubwoofer" in both forms gets both a Crossover
					// attribute and a Crossover element.
					if(actionDataEntity.Attribute("Zone")?.Value == "InternalSubwoofer")
					{
						// Crossover must be added before EQBand0Offset is zeroed, or it would
						// receive "0". For example, EQBand0Offset="80" gives Crossover="80", and
						// then all five bands read "0". If a Crossover attribute already exists,
						// Add throws.
						actionDataEntity.Add(new XAttribute("Crossover", actionDataEntity.Attribute("EQBand0Offset").Value));
						actionDataEntity.Attribute("EQBand0Offset").Value = "0";
						actionDataEntity.Attribute("EQBand1Offset").Value = "0";
						actionDataEntity.Attribute("EQBand2Offset").Value = "0";
						actionDataEntity.Attribute("EQBand3Offset").Value = "0";
						actionDataEntity.Attribute("EQBand4Offset").Value = "0";
					}
					if (actionDataEntity.Element("Zone")?.Value == "InternalSubwoofer")
					{
						// Same as the attribute form, except that a Crossover element is appended.
						// An existing Crossover element does not stop a second one from being
						// added.
						actionDataEntity.Add(new XElement("Crossover", actionDataEntity.Element("EQBand0Offset").Value));
						actionDataEntity.Element("EQBand0Offset").Value = "0";
						actionDataEntity.Element("EQBand1Offset").Value = "0";
						actionDataEntity.Element("EQBand2Offset").Value = "0";
						actionDataEntity.Element("EQBand3Offset").Value = "0";
						actionDataEntity.Element("EQBand4Offset").Value = "0";
					}
				}
			}
		}
	}
}

namespace IxtaTix.ObjectModel.UpgradeItems.Version50
{
	/// <summary>
	/// In the M2MapsApp application's actions, renames the action NNGStartTrip to StartTrip and
	/// NNGEndTrip to EndTrip.
	/// </summary>
	public class UpgradeNNGActions : UpgradeMethod
	{
		public UpgradeNNGActions() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "5.192")
		{
			
		}

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			// Only the first ApplicationInformation whose ApplicationName element is "M2MapsApp"
			// is processed. If there is none, nothing changes.
			XElement applicationInformation = document.Descendants("ApplicationInformation").FirstOrDefault(x => x.Element("ApplicationName")?.Value == "M2MapsApp");

			if (applicationInformation != null)
			{
				// FirstOrDefault renames only the first matching action. Later actions with the
				// same name keep "NNGStartTrip".
				XElement startTrip = applicationInformation.Descendants("ApplicationAction").FirstOrDefault(x => x.Element("ActionName").Value == "NNGStartTrip");
				if (startTrip != null)
				{
					startTrip.Element("ActionName").Value = "StartTrip";
				}

				// The search runs again over the same actions, but the StartTrip rename above
				// cannot match "NNGEndTrip", so the two renames do not interfere.
				XElement endTrip = applicationInformation.Descendants("ApplicationAction").FirstOrDefault(x => x.Element("ActionName").Value == "NNGEndTrip");
				if (endTrip != null)
				{
					endTrip.Element("ActionName").Value = "EndTrip";
				}
			}
		}
	}
}

namespace IxtaTix.ObjectModel.UpgradeItems.Version50
{
	/// <summary>
	/// Gives each BluetoothDeviceSetup that has no AllowedClassesOfDevice element a default list,
	/// chosen by whether its profile is a headset profile.
	/// </summary>
	public class UpgradeBluetoothClassOfDevice : UpgradeMethod
	{
		public UpgradeBluetoothClassOfDevice() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "5.600")
		{
			
		}

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			foreach (var bluetoothProfileNode in document.Descendants("BluetoothDeviceSetup"))
			{
				var currentClassOfDevices = bluetoothProfileNode.Element("AllowedClassesOfDevice");
				// Setups that already have AllowedClassesOfDevice are kept as they are, even when
				// that list is empty.
				if (currentClassOfDevices == null)
				{
					var profileSelection = bluetoothProfileNode.Element("BluetoothProfileSelection");
					// If BluetoothProfileSelection is missing, or its text does not parse as
					// BluetoothProfileName, no list is added. Enum.TryParse is case-sensitive here
					// and also accepts numeric strings.
					if (profileSelection != null && Enum.TryParse<Applications.ApplicationData.BluetoothProfileName>(profileSelection.Value, out var profile))
					{
						currentClassOfDevices = new XElement("AllowedClassesOfDevice");
						// IsHeadset(profile) picks which default set
						// GetDefaultAllowedClassesOfDevice returns. Each default entry is
						// serialized in order.
						var defaultClassOfDevices = Applications.ApplicationData.BluetoothClassOfDevice.GetDefaultAllowedClassesOfDevice(Applications.ApplicationData.BluetoothDeviceSetup.IsHeadset(profile));
						foreach (var classOfDevice in defaultClassOfDevices)
						{
							currentClassOfDevices.Add(CreateClassOfDeviceElement(classOfDevice));
						}
						// The list is attached only after it is filled, so the setup never holds a
						// partly built list.
						bluetoothProfileNode.Add(currentClassOfDevices);
					}
				}
			}
		}

		/// <summary>
		/// Builds one BluetoothClassOfDevice element whose child elements are Guid, ServiceClass,
		/// MajorDeviceClass and MinorDeviceClass. The class fields are written with their default
		/// string form through interpolation.
		/// </summary>
		private XElement CreateClassOfDeviceElement(Applications.ApplicationData.BluetoothClassOfDevice classOfDevice)
		{
			XElement newClassOfDeviceElement = new XElement("BluetoothClassOfDevice");
			
			newClassOfDeviceElement.Add(new XElement("Guid", classOfDevice.GuidAsString));
			newClassOfDeviceElement.Add(new XElement("ServiceClass", $"{classOfDevice.ServiceClass}"));
			newClassOfDeviceElement.Add(new XElement("MajorDeviceClass", $"{classOfDevice.MajorDeviceClass}"));
			newClassOfDeviceElement.Add(new XElement("MinorDeviceClass", $"{classOfDevice.MinorDeviceClass}"));

			return newClassOfDeviceElement;
		}
	}
}
