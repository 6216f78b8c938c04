/*
 * Holds a device's descriptive data as EntityBase properties: device and port information, DTCs,
 * SPN and FMI description lists, curve definitions and IO port definitions. SerializationStarted
 * builds compact byte arrays of the SPN and FMI descriptions for formats other than the config
 * tool format, and SerializationCompleted clears them after device-format writes, so together they
 * bracket each write. OnValidate checks the map items under CAN port free-form messages and hands
 * the port information its own validation. It then reports duplicate DTCs, duplicate descriptions,
 * repeated curve selector ids and curves with too few fit points. ConstructDeviceConfiguration
 * reads the package file in the config tool format and returns null when the file has no data.
 */
using LanbeTro.Core;
using Newtonsoft.Json;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.DeviceInformation.IODefinition;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Text;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    /// <summary>
    /// Device Configuration information
    /// </summary>
    public class DeviceConfiguration : EntityBase
    {
        /// <summary>
        /// Relative path of the device configuration file inside a configuration package, used by
        /// ConstructDeviceConfiguration.
        /// </summary>
        internal static readonly string DeviceConfigurationPath = "DeviceConfiguration/DeviceConfiguration.xml";

        public static readonly EntityClass DeviceConfigurationClass = new EntityClass("DeviceConfiguration");
        public static readonly EntityProperty DeviceInformationCapableProperty = new EntityProperty(100, "DeviceInformation");
        public static readonly EntityProperty DevicePortInformationProperty = new EntityProperty(101, "DevicePortInformation");
        public static readonly EntityProperty DTCInformationProperty = new EntityProperty(102, "DTCInformation");
        public static readonly EntityProperty CurveInformationProperty = new EntityProperty(103, "CurveInformation");
        /// <summary>
        /// The readable SPN and FMI lists are written only in the config tool format. Other formats
        /// carry the Packed byte arrays below, which SerializationStarted fills.
        /// </summary>
        public static readonly EntityProperty DiagnosticSPNDescriptionsProperty = new EntityProperty(104, "DiagnosticSPNDescriptions", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty DiagnosticFMIDescriptionsProperty = new EntityProperty(105, "DiagnosticFMIDescriptions", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty DiagnosticSPNDescriptionsPackedProperty = new EntityProperty(106, "DiagnosticSPNDescriptionsPacked");
        public static readonly EntityProperty DiagnosticFMIDescriptionsPackedProperty = new EntityProperty(107, "DiagnosticFMIDescriptionsPacked");
        public static readonly EntityProperty IODefinitionsProperty = new EntityProperty(108, "IODefinitions");

        /// <summary>
        /// Device Information
        /// </summary>
        public DeviceInfo DeviceInformation
        {
            get { return GetValue<DeviceInfo>(DeviceInformationCapableProperty); }
            set { SetValue(DeviceInformationCapableProperty, value); }
        }

        /// <summary>
        /// Device Port Information
        /// </summary>
        public DevicePortInfo DevicePortInformation
        {
            get { return GetValue<DevicePortInfo>(DevicePortInformationProperty); }
            set { SetValue(DevicePortInformationProperty, value); }
        }

        /// <summary>
        /// DTC definition
        /// </summary>
        public EntityCollection<DTC> DTCInformation
        {
            get { return GetValue<EntityCollection<DTC>>(DTCInformationProperty); }
            set { SetValue(DTCInformationProperty, value); }
        }

        /// <summary>
        /// Descriptions of DTC SPN values
        /// </summary>
        public EntityCollection<DiagnosticSPN> DiagnosticSPNDescriptions
        {
            get { return GetValue<EntityCollection<DiagnosticSPN>>(DiagnosticSPNDescriptionsProperty); }
            set { SetValue(DiagnosticSPNDescriptionsProperty, value); }
        }

        /// <summary>
        ///  Descriptions of DTC FMI values.
        /// </summary>
        public EntityCollection<DiagnosticFMI> DiagnosticFMIDescriptions
        {
            get { return GetValue<EntityCollection<DiagnosticFMI>>(DiagnosticFMIDescriptionsProperty); }
            set { SetValue(DiagnosticFMIDescriptionsProperty, value); }
        }

        public byte[] DiagnosticSPNDescriptionsPacked
        {
            get { return GetValue<byte[]>(DiagnosticSPNDescriptionsPackedProperty); }
            set { SetValue(DiagnosticSPNDescriptionsPackedProperty, value); }
        }

        public byte[] DiagnosticFMIDescriptionsPacked
        {
            get { return GetValue<byte[]>(DiagnosticFMIDescriptionsPackedProperty); }
            set { SetValue(DiagnosticFMIDescriptionsPackedProperty, value); }
        }

        /// <summary>
        /// Definitions of curve data
        /// </summary>
        public EntityCollection<CurveDefinition> CurveInformation
        {
            get { return GetValue<EntityCollection<CurveDefinition>>(CurveInformationProperty); }
            set { SetValue(CurveInformationProperty, value); }
        }

        /// <summary>
        /// Collection of Input/Output port definitions
        /// </summary>
        public EntityCollection<InputOutputPortBase> IODefinitions
        {
            get { return GetValue<EntityCollection<InputOutputPortBase>>(IODefinitionsProperty); }
            set { SetValue(IODefinitionsProperty, value); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceConfiguration() : base()
        {
            // Every property starts non-null, so OnValidate and SerializationStarted can iterate
            // these collections on a fresh instance.
            DeviceInformation = new DeviceInfo();
            DevicePortInformation = new DevicePortInfo();
            DTCInformation = new EntityCollection<DTC>();
            CurveInformation = new EntityCollection<CurveDefinition>();
            DiagnosticSPNDescriptions = new EntityCollection<DiagnosticSPN>();
            DiagnosticFMIDescriptions = new EntityCollection<DiagnosticFMI>();
            IODefinitions = new EntityCollection<InputOutputPortBase>();
        }

        /// <summary>
        /// Validate against rules
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            // Map items under each CAN port's free-form message selectors are validated here,
            // before DevicePortInformation runs its own validation.
            foreach (var canPort in DevicePortInformation.CANPorts)
            {
                foreach (var m in canPort.FreeFormMessages)
                    foreach (var s in m.Selectors)
                        foreach (var mi in s.MapItems)
                            mi.Validate(validationItems);
            }

            DevicePortInformation.Validate(validationItems);

            // Pairwise comparison reports every equal pair, not every duplicate item. Three equal
            // DTCs give three errors, for the pairs (0,1), (0,2) and (1,2). Equality comes from
            // the DTC type's Equals.
            for (int i = 0; i < DTCInformation.Count; i++)
            {
                for (int j = i + 1; j < DTCInformation.Count; j++)
                {
                    if (DTCInformation[i].Equals(DTCInformation[j]))
                    {
                        validationItems.Add(new ValidationError("More than one DTC exists with the same SPN FMI code.", DTCInformation[i].ToString(), ErrorLevel.Violation));
                    }
                }
            }

            // Same pairwise check for SPN descriptions, using DiagnosticSPN.Equals, so n equal
            // entries produce n(n-1)/2 errors.
            for (int i = 0; i < DiagnosticSPNDescriptions.Count; i++)
            {
                for (int j = i + 1; j < DiagnosticSPNDescriptions.Count; j++)
                {
                    if (DiagnosticSPNDescriptions[i].Equals(DiagnosticSPNDescriptions[j]))
                    {
                        validationItems.Add(new ValidationError("More than one SPN String exists with the same SPN code.", DiagnosticSPNDescriptions[i].ToString(), ErrorLevel.Violation));
                    }
                }
            }

            for (int i = 0; i < DiagnosticFMIDescriptions.Count; i++)
            {
                for (int j = i + 1; j < DiagnosticFMIDescriptions.Count; j++)
                {
                    if (DiagnosticFMIDescriptions[i].Equals(DiagnosticFMIDescriptions[j]))
                    {
                        validationItems.Add(new ValidationError("More than one FMI String exists with the same FMI code.", DiagnosticFMIDescriptions[i].ToString(), ErrorLevel.Violation));
                    }
                }
            }

            // Unlike the pairwise checks, this reports each repeat after the first. Three curves
            // with selector id 4 give two errors, because only the first occurrence is recorded.
            var curveSelectorIDs = new List<int>();
            foreach (var curveDef in CurveInformation)
            {
                if (curveSelectorIDs.Contains(curveDef.CurveSelectorID))
                {
                    validationItems.Add(new ValidationError($"The Curve Selector ID {curveDef.CurveSelectorID.ToString()} is not unique.", "Curve Definition", ErrorLevel.Violation, curveDef));
                }
                else
                {
                    curveSelectorIDs.Add(curveDef.CurveSelectorID);
                }
                // A polynomial of order n needs n+1 points. With PolynomialOrder 2, two points are
                // reported and three pass. A curve with no points at all is not reported.
                if (curveDef.CurveFitPoints.Count > 0 && curveDef.CurveFitPoints.Count <= curveDef.PolynomialOrder)
                {
                    validationItems.Add(new ValidationError($"The curve definition \"{curveDef.Name}\" needs at least {curveDef.PolynomialOrder + 1} defined points.", "Curve Definition", ErrorLevel.Violation, curveDef));
                }
            }
        }
        /// <summary>
        /// Called when serialization has started.
        /// </summary>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
            // The config tool format stores the readable description lists, so no packing or lamp
            // data is prepared for it.
            if (serializer.Format == SerializerFormats.ConfigToolFormat)
                return;

            // Pack the SPN and FMI descriptions
            var legacyApp = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == "Dm1" || x.Name == "DMApp");
            if (legacyApp != null)
            {
                // The as-cast yields null if the application data is not DMData; the lamp loop
                // reads dmData without a null check.
                var dmData = legacyApp.ApplicationDataEntity as DMData;
                foreach (DTC dtc in DTCInformation)
                {
                    // Set the saved light data...
                    dtc.DTCLightData = (int)(dmData.StandardDMLamps ? (DTCLight)dtc.DTCLightStandard : dtc.DTCLight);
                }

                var spnData = new List<byte>();
                foreach (DiagnosticSPN spndesc in DiagnosticSPNDescriptions)
                {
                    // Each SPN record is the SPN code's bytes, followed by two bytes taken from
                    // the description's serialized value. BitConverter uses the machine's byte
                    // order.
                    spnData.AddRange(BitConverter.GetBytes(spndesc.SPNCode));
                    // The description's serialized bytes must hold at least four bytes for
                    // ToInt32. The int is then truncated to a short, so a value of 70000 is packed
                    // as 4464 (70000 − 65536).
                    spnData.AddRange(BitConverter.GetBytes((short)BitConverter.ToInt32(DiagnosticSPN.DescriptionProperty.GetByteValue(serializer, spndesc), 0)));
                }
                DiagnosticSPNDescriptionsPacked = spnData.ToArray();

                var fmiData = new List<byte>();
                foreach (DiagnosticFMI fmidesc in DiagnosticFMIDescriptions)
                {
                    // Each FMI record is four bytes: the FMI code as a short, then the description
                    // value truncated to a short in the same way as for SPNs.
                    fmiData.AddRange(BitConverter.GetBytes((short)fmidesc.FMICode));
                    fmiData.AddRange(BitConverter.GetBytes((short)BitConverter.ToInt32(DiagnosticFMI.DescriptionProperty.GetByteValue(serializer, fmidesc), 0)));
                }
                DiagnosticFMIDescriptionsPacked = fmiData.ToArray();
            }
        }

        /// <summary>
        /// Called when serialization has completed
        /// </summary>
        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);

            // The packed arrays are cleared after large and small device format writes so they do
            // not linger in memory as stale data. After other formats they are left in place.
            if (entityDataSerializer.Format == SerializerFormats.LargeDeviceFormat || entityDataSerializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                DiagnosticFMIDescriptionsPacked = null;
                DiagnosticSPNDescriptionsPacked = null;
            }
        }

        /// <summary>
        /// Read device configuration information
        /// </summary>
        internal static DeviceConfiguration ConstructDeviceConfiguration(ConfigurationPackage package, ValidationItemCollection upgradeReportItems)
        {
            DeviceConfiguration deviceConfig = null;
            var stopWatch = System.Diagnostics.Stopwatch.StartNew();
            // A null result means the package has no device configuration file, and the method
            // then returns null instead of a default instance.
            var data = ConfigurationLoader.RetrieveFileData(DeviceConfigurationPath, package);
            if (data != null)
            {
                using (var ms = new MemoryStream(data))
                {
                    // Always reads in the config tool format, so the readable SPN and FMI lists
                    // are loaded rather than the packed arrays. Upgrade findings go into
                    // upgradeReportItems.
                    var serializer = new EntityDataSerializer(SerializerFormats.ConfigToolFormat, upgradeReportItems);
                    deviceConfig = serializer.DeserializeEntity<DeviceConfiguration>(ms);
                }
            }
            stopWatch.Stop();
            // Elapsed load time in milliseconds is written to the console on every call, including
            // when no data was found.
            Console.WriteLine("Retrieve Device Configuration " + stopWatch.ElapsedMilliseconds);
            return deviceConfig;
        }
    }
}
