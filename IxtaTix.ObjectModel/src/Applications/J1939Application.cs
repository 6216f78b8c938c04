/*
 * Builds the J1939 port manager application, which tells the designer what it can do with the CAN
 * ports: the actions, variables, events, reserved strings, script functions, script objects and
 * list. The constructor fills the base class's collections once. GetActionList then turns the
 * action data type keys used there into choice lists, read from the CAN ports of
 * ConfigurationService.CurrentConfiguration. Verify renames older Plug-based variable names before
 * handing off to the base check. GetExportObjects adds the device's diagnostic tables to the base
 * export list, and GetBaudrate maps a speed label to a numeric code string.
 */
using System;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.Core;
using IxtaTix.Core.ObjectModel;
using IxtaTix.Core.ProtoConduit;
using System.Security.Cryptography;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
  public class J1939Application : HardwareApplication
  {
    /// <summary>
    /// These public keys are shared in two ways: actions use them as their data type, and
    /// ProgrammingObjects uses them as keys. GetActionList compares against FFCAN_TYPE,
    /// DM_MEMORY_TYPE, CANMessageInfoType and CANPortType to pick which list to build.
    /// </summary>
    public const string FFCAN_TYPE = "FreeFormCANIDs";
    public const string DM_MEMORY_TYPE = "DMMemoryMappingIDs";
    public const string CANMessageBufferType = "CANMessageBuffer";
    public const string CANMessageInfo = "CANMessageInfo";
    public const string CANMessageInfoType = "CANMessageInfoType";
    public const string CANAddressInfo = "CANAddressInfo";

    /// <summary>
    /// PREFERRED_ADDRESS, RESISTOR, BAUDRATE and VERSION equal the prefixes of the variable keys
    /// added in the constructor, which end in a port index such as "preferred.0". SERIAL is itself
    /// a full variable key.
    /// </summary>
    public const string PREFERRED_ADDRESS = "preferred";
    public const string FAULT_CONVERSION = "faultConversion";
    public const string RESISTOR = "resistor";
    public const string BAUDRATE = "baudrate";
    public const string VERSION = "version";
    public const string SERIAL = "serialCode";
    public const string CANPortType = "CANPortIDs";

    private const string J1939_FILE = @"./j1939/j1939-config.xml";
    private const string NMEA2000_FILE = @"./j1939/nmea2000-config.xml";
    private const string FAULT_FILE = "./j1939/dtc-config.xml";
    private const string FILENAME = "filename";
    /// <summary>
    /// Same code that GetBaudrate returns for any unrecognized name, and the value the baudrate
    /// variables start with.
    /// </summary>
    private const string DEFAULT_BAUDRATE = "2"; 
    private const string NONE = "(NONE)";
    private const string MIN = "min";
    private const string MAX = "max";
    private const string RESERVED = "reserved";
    private const string ERROR = "err";
    private const string NA = "na";


    private enum J1939ParmProtocol
    {
      J1939,
      NMEA
    }

    /// <summary>
    /// A new list is built on every get. Type.GetType with an assembly-qualified name resolves the
    /// panel at run time and yields null if that assembly cannot be loaded, so the list then holds
    /// one null entry.
    /// </summary>
    public override List<Type> UserInterfaceTypes
    {
      get
      {
        return  new List<Type>()
        {
          Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.CanSettingsPanel, IxtaTix.WindowsClient")
        }; 
      }
    }

    public J1939Application() : base(ApplicationTypes.J1939, "J1939 Port Manager")
    {
      // Both free-form actions share FFCAN_TYPE, so they offer the same choices: the named
      // free-form messages from GetActionList.
      Actions.Add(new HardwareAction("Tx Ext Free Form", FFCAN_TYPE, "") { ActionDataHelpText = "Send an extended frame FreeForm message"});
      Actions.Add(new HardwareAction("Tx Std Free Form", FFCAN_TYPE, "") { ActionDataHelpText = "Send a standard frame FreeForm message" });

      // The transmit and receive DM actions both draw their choices from the DM memory mapping
      // list built per port and device.
      Actions.Add(new HardwareAction("Transmit DM Message", DM_MEMORY_TYPE, "") { ActionDataHelpText = "Transmit a DM Memory Mapped message (DM13,DM14,DM15)."});
      Actions.Add(new HardwareAction("Receive DM Message", DM_MEMORY_TYPE, "") { ActionDataHelpText = "Recieve a DM Memory Mapped message(DM13,DM14,DM15)." });
    
      // The four logger actions are named from the J1939LoggerAction enum text, take a CAN port as
      // their data, and are not offered on any hardware in AllLCPHardwareList.
      Actions.Add(new HardwareAction(J1939LoggerAction.LoggerOutputCSV.ToString(), CANPortType, "") { ExcludedHardware=HardwareApplication.AllLCPHardwareList});
      Actions.Add(new HardwareAction(J1939LoggerAction.LoggerStart.ToString(), CANPortType, "") { ExcludedHardware = HardwareApplication.AllLCPHardwareList });
      Actions.Add(new HardwareAction(J1939LoggerAction.LoggerStop.ToString(), CANPortType, "") { ExcludedHardware = HardwareApplication.AllLCPHardwareList });
      Actions.Add(new HardwareAction(J1939LoggerAction.LoggerClear.ToString(), CANPortType, "") { ExcludedHardware = HardwareApplication.AllLCPHardwareList });

      // The key suffix is a zero-based port index, so ".0" is CANPort1. Resistor and error count
      // are registered for two ports, while address and baud rate cover three.
      Variables.Add("resistor.0", new HardwareVariable("CANPort1.Resistor", 1d));
      Variables.Add("resistor.1", new HardwareVariable("CANPort2.Resistor", 1d));

      // Every port's address variable starts at 242.
      Variables.Add("preferred.0", new HardwareVariable("CANPort1.Address", 242d));
      Variables.Add("preferred.1", new HardwareVariable("CANPort2.Address", 242d));
      Variables.Add("preferred.2", new HardwareVariable("CANPort3.Address", 242d));

      Variables.Add(SERIAL, new HardwareVariable("Id.Hardware"));
      Variables.Add("version.0", new HardwareVariable("Version.App.1"));
      Variables.Add("version.1", new HardwareVariable("Version.App.2"));
      Variables.Add("version.2", new HardwareVariable("Version.App.3"));

      // Starts at -1, unlike the other numeric defaults, which are 0 or positive.
      Variables.Add("functioninstance.override", new HardwareVariable("FunctionInstance.Override", -1d));
      Variables.Add("dm13Status", new HardwareVariable("Dm13.Status"));

      Variables.Add("J1939Logger.LogSize", new HardwareVariable("J1939Logger.LogSize"));
      Variables.Add("J1939Logger.P1CurrentSize", new HardwareVariable("J1939Logger.Port1CurrentSize"));
      Variables.Add("J1939Logger.P2CurrentSize", new HardwareVariable("J1939Logger.Port2CurrentSize"));

      // Starting value 2 matches the "2" code that GetBaudrate falls back to.
      Variables.Add("baudrate.0", new HardwareVariable("CANPort1.BaudRate", 2d));
      Variables.Add("baudrate.1", new HardwareVariable("CANPort2.BaudRate", 2d));
      Variables.Add("baudrate.2", new HardwareVariable("CANPort3.BaudRate", 2d));

      Variables.Add("J1939Logger.P1LogOutputPercentage", new HardwareVariable("J1939Logger.Port1LogOutputPercentage",0d,true,"%"));
      Variables.Add("J1939Logger.P2LogOutputPercentage", new HardwareVariable("J1939Logger.Port2LogOutputPercentage", 0d, true, "%"));

      Variables.Add("errorCount.0", new HardwareVariable("CANPort1.ErrorCount", 0d));
      Variables.Add("errorCount.1", new HardwareVariable("CANPort2.ErrorCount", 0d));

      // Port 1 logger events carry no port suffix in their key, while the port 2 ones end in "P2".
      Events.Add("DM Request Failed", new HardwareEvent("DM Request Failed"));
      Events.Add("DM Request Succeeded", new HardwareEvent("DM Request Succeeded"));
      Events.Add("LogOutputError", new HardwareEvent("J1939 Log Output Error"));
      Events.Add("LogOutputComplete", new HardwareEvent("J1939 Log Output Complete"));

      Events.Add("LogOutputErrorP2", new HardwareEvent("J1939 Port 2 Log Output Error"));
      Events.Add("LogOutputCompleteP2", new HardwareEvent("J1939 Port 2 Log Output Complete"));

      Events.Add("CANPort1.AddressClaimed", new HardwareEvent("CANPort1.AddressClaimed"));
      Events.Add("CANPort2.AddressClaimed", new HardwareEvent("CANPort2.AddressClaimed"));

      ReservedStrings.Add("J1939Logger.Name", new HardwareReservedString("J1939Logger.FileName"));
      ReservedStrings.Add("SW_ID", new HardwareReservedString("SW_ID_PGN_65242"));
      ReservedStrings.Add("ECU_ID", new HardwareReservedString("ECU_ID_PGN_64965"));

      // The signature and description strings hold HTML tags for display. The description maps
      // portID 0 to CANPort1 and 1 to CANPort2.
      ProgrammingFunctions.Add("SendCANMessage", new ScriptInfo{
        ScriptItemSignature = "<b>SendCANMessage</b>(uint portID, CANMessageBuffer buffer, CANMessageInfo info)",
        ScriptItemDescription = "<i>Send a CAN packet/message. For portID, use 0 for CANPort1 and 1 for CANPort2.</i>",
        ScriptItemReturnValue = "bool",
        ScriptItemName = "SendCANMessage"
      });

      // These helper types are hidden from autocomplete and from script generation; their example
      // text comes from the assembly's resources.
      ProgrammingObjects.Add(CANMessageBufferType, new ScriptInfo()
      {
        HideFromAutocomplete = true,
        HideFromScriptGeneration = true,
        ScriptItemSignature = "<b>CANMessageBuffer</b>",
        ScriptItemName = CANMessageBufferType,
        ScriptItemDescription = "<i>An object that holds free-form CAN buffer data.</i>",
        ScriptItemExample = Properties.Resources.CANMessageBufferExampleText
      });

      ProgrammingObjects.Add(CANAddressInfo, new ScriptInfo()
      {
        HideFromAutocomplete = true,
        HideFromScriptGeneration = true,
        ScriptItemSignature = "<b>CANAddressInfo</b>",
        ScriptItemName = CANAddressInfo,
        ScriptItemDescription = "<i>An object that holds information about addresses on the CAN bus.</i>",
        ScriptItemExample = Properties.Resources.CANAddressInfoText
      });

      ProgrammingObjects.Add(CANMessageInfo, new ScriptInfo()
      {
        HideFromAutocomplete = true,
        HideFromScriptGeneration = true,
        ScriptItemSignature = "<b>CANMessageInfo</b>",
        ScriptItemName = CANMessageInfo,
        ScriptItemDescription = "<i>An object used to describe how to send a CAN message.</i>",
        ScriptItemExample = Properties.Resources.CANMessageInfoExampleText
      });

      // Unlike its neighbours, this entry is visible and sets no signature or name. Its choices
      // come from the CANMessageType enum via GetActionList.
      ProgrammingObjects.Add(CANMessageInfoType, new ScriptInfo()
      {
        HideFromAutocomplete = false,
        HideFromScriptGeneration = false,
        ScriptItemDescription = "Enumeration of CANMessage Types"
      });

      ProgrammingObjects.Add(FFCAN_TYPE, new ScriptInfo
      {
        ScriptItemSignature = "<b>FreeFormCANIDs</b>",
        ScriptItemName = FFCAN_TYPE,
        ScriptItemDescription = "<i>List of free form CAN messages available in this configuration</i>"
      });

      ProgrammingObjects.Add(DM_MEMORY_TYPE, new ScriptInfo
      {
        ScriptItemSignature = "<b>DMMemoryMappingIDs</b>",
        ScriptItemName = DM_MEMORY_TYPE,
        ScriptItemDescription = "<i>List of DM memory mapping items available in this configuration</i>"
      });

      ProgrammingObjects.Add(CANPortType, new ScriptInfo
      {
        ScriptItemSignature = "<b>CANPortIDs</b>",
        ScriptItemName = CANPortType,
        ScriptItemDescription = "<i>List of enabled CAN ports</i>"
      });

      // A read-write list of two rows, not offered on LCP hardware.
      Lists.Add("CANAddressInfoType", new HardwareList("CANAddressInfoType")
      {
        ListRowCount = 2,
        ListType = ListManagerType.ReadWrite,
        ExcludedHardware = HardwareApplication.AllLCPHardwareList
      });
    }

    /// <summary>
    /// Adds nothing when the configuration is generated; newList is left as passed in.
    /// </summary>
    protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
    {
    }

    public override ApplicationInformation Verify(ConfigurationRoot configuration)
    {
      //Rename old variable names if necessary
      var appInfo = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(n => n.ApplicationName.Contains("J1939")).FirstOrDefault();
      if (appInfo != null)
      {
        foreach (var item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
        {
          // Only variables owned by that application are touched. The else-if chain rewrites at
          // most one prefix per variable, and Replace changes every occurrence of it, so
          // "PlugA.Resistor" becomes "CANPort1.Resistor".
          if ((item.Owner == appInfo.GuidAsString) && item.Name.StartsWith("PlugA")) { item.Name = item.Name.Replace("PlugA", "CANPort1"); }
          else if ((item.Owner == appInfo.GuidAsString) && item.Name.StartsWith("PlugB")) { item.Name = item.Name.Replace("PlugB", "CANPort2"); }
          else if ((item.Owner == appInfo.GuidAsString) && item.Name.StartsWith("PlugD")) { item.Name = item.Name.Replace("PlugD", "CANPort3"); }
        }
      }
      // Runs after the renaming, so the base check sees the new names.
      return base.Verify(configuration);
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "500KBPS" gives "3" but "500kbps" gives "2". Any
    /// label not listed, including null, also falls to "2". The codes do not rise with speed; for
    /// example "10KBPS" gives "6".
    /// </summary>
    public static string GetBaudrate(string name)
    {
      string baudrate;

      switch (name)
      {
        case "100KBPS":
          baudrate = "0";
          break;

        case "125KBPS":
          baudrate = "1";
          break;

        case "500KBPS":
          baudrate = "3";
          break;

        case "800KBPS":
          baudrate = "4";
          break;

        case "1MBPS":
          baudrate = "5";
          break;

        case "10KBPS":
          baudrate = "6";
          break;

        case "20KBPS":
          baudrate = "7";
          break;

        case "50KBPS":
          baudrate = "8";
          break;
        
        default:
          baudrate = "2";
          break;
      }
      return baudrate;
    }

    /// <summary>
    /// Chooses a list builder by ordinal string equality on the data type. Any other type is passed
    /// to the base implementation.
    /// </summary>
    public override ConfigListItemCollection GetActionList(string actionDataType)
    {
      if (actionDataType == FFCAN_TYPE)
      {
        var configListItems = new ConfigListItemCollection();
        foreach (var port in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.CANPorts)
        {
          foreach (var item in port.FreeFormMessages)
          {
            // Free-form messages with a null or empty name are skipped. Messages from all ports go
            // into one collection without removing duplicates.
            if (!string.IsNullOrEmpty(item.CanMessageName))
            {
              // The display name and script identifier join the shared free-form prefix and the
              // message name with a dot. Each item keeps the message object in Tag for later
              // lookup.
              var name = string.Format("{0}.{1}", FreeFormCanMessage.FreeFormCANMsgIdentifierPrefix, item.CanMessageName);
              configListItems.Add(new ConfigListItem(name, Script.CreateIdentifier(name), item.GuidAsString, item.ObjectId) { Tag = item });
            }
          }
        }
        return configListItems;
      }
      else if (actionDataType == DM_MEMORY_TYPE)
      {
        var configListItems = new ConfigListItemCollection();
        foreach (var port in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.CANPorts)
        {
          foreach (var device in port.DeviceInstances)
          {
            foreach (var item in device.DMMemoryMappings)
            {
              // Prefixing the port's plug id keeps a mapping name that appears on two ports as two
              // separate entries. Devices are walked in port order, then mapping order.
              var name = string.Format("{0}.{1}", port.CanPlugId, item.Name);
              ConfigListItem newItem = new ConfigListItem(name, Script.CreateIdentifier(name), item.GuidAsString, item.ObjectId) { Tag = item };
              configListItems.Add(newItem);
            }
          }
        }
        return configListItems;
      }
      else if (actionDataType == CANMessageInfoType)
      {
        var configListItems = new ConfigListItemCollection();

        // One item per enum value. Its text serves as name, identifier and guid string, and the
        // enum value itself is the object id and Tag.
        foreach (CANMessageType dtype in Enum.GetValues(typeof(CANMessageType)))
        {
          configListItems.Add(new ConfigListItem(dtype.ToString(),dtype.ToString(),dtype.ToString(),dtype) { Tag = dtype });
        }

        return configListItems;
      }
      else if (actionDataType == CANPortType)
      {
        var configListItems = new ConfigListItemCollection();

        foreach (CANPort port in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.CANPorts)
        {
          // A port is listed only when its plug is supported (J1939) and the port is enabled;
          // disabled ports and unsupported plugs are left out.
          if (ConfigurationService.CurrentConfiguration.HardwareDefinition.GetPlugSupportMode(port.CanPlugId) == SupportMode.Supported && port.Enabled)
          {
            // The port's PlugID text fills the name, identifier and guid slots, and CanPlugId
            // becomes the object id.
            configListItems.Add(new ConfigListItem(port.PlugID, port.PlugID, port.PlugID,port.CanPlugId));
          }
        }

        return configListItems;
      }
      return base.GetActionList(actionDataType);
    }

    public override List<EntityBase> GetExportObjects(ApplicationInformation applicationInformation)
    {
      // A null argument returns null rather than the base list.
      if(applicationInformation == null)
        return null;

      // DTCs, then SPN descriptions, then FMI descriptions are appended to the list from the base
      // class. They are read from the current configuration whichever application information is
      // passed.
      var entityClassesToExport = base.GetExportObjects(applicationInformation);
      foreach (DTC item in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DTCInformation)
      {
        entityClassesToExport.Add(item);
      }

      foreach (DiagnosticSPN item in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DiagnosticSPNDescriptions)
      {
        entityClassesToExport.Add(item);
      }

      foreach (DiagnosticFMI item in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DiagnosticFMIDescriptions)
      {
        entityClassesToExport.Add(item);
      }

      return entityClassesToExport;
    }
  }
}
