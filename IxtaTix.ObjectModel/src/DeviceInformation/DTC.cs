/*
 * Describes a diagnostic trouble code identified by SPN, FMI and source address, with
 * multi-language description and action strings and a set of standard lamp flags. The constructor
 * creates both string sets, checks them against the configured languages and sets the source
 * address to 255 by default. Equality and hashing use only the three identifying numbers, and each
 * lamp boolean toggles one flag in DTCLightStandard. Deleting a DTC removes every DTC mapping that
 * points at its GUID from all device instances on every CAN port. Importing a DTC adds it to the
 * configuration's DTC list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.DeviceInformation
{
  public class DTC : EntityBase, IHasName
  {
    public static readonly EntityClass DTCClass = new EntityClass("DTC") { LegacyName = "DM DTC" };

    public static readonly EntityProperty SPNCodeProperty = new EntityProperty(101, "SPNCode");

    public static readonly EntityProperty FMICodeProperty = new EntityProperty(102, "FMICode");

    public static readonly EntityProperty DTCStringMultiProperty = new EntityProperty(103, "DTCStringMulti");

    public static readonly EntityProperty DTCActionMultiProperty = new EntityProperty(104, "DTCActionMulti");

    public static readonly EntityProperty DropDTCProperty = new EntityProperty(105, "DropDTC");

    public static readonly EntityProperty DTCLightProperty = new EntityProperty(106, "DTCLight", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

    public static readonly EntityProperty DTCLightStandardProperty = new EntityProperty(108, "DTCLightStandard", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

    public static readonly EntityProperty DTCLightDataProperty = new EntityProperty(109, "DTCLightData", SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat) { IgnoreInChangeNotification = true };

    public static readonly EntityProperty DTCSourceAddressProperty = new EntityProperty(110, "DTCSourceAddress", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

    public DTC()
    {
      this.DTCActionMulti = new StringInstanceSet();
      ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(this.DTCActionMulti);
      this.DTCStringMulti = new StringInstanceSet();
      ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(this.DTCStringMulti);
      this.DTCSourceAddress = 255;
    }

    public string Name
    {
      get {
        // The name always comes from SPN and FMI; the setter discards what it is given, so
        // IHasName callers cannot rename a DTC.
        return this.ObjectDescription;
      }
      set {
      }
    }

    protected virtual int DTCKey
    {
      get {
        // Packs both codes into one number; for example, SPN 190 and FMI 2 give 1900002. Distinct
        // pairs stay distinct only while FMI is below 10000, and the source address is not part of
        // the key.
        return this.SPNCode * 10000 + this.FMICode;
      }
    }

    public int DTCSourceAddress
    {
      get {
        return this.GetValue<int>(DTC.DTCSourceAddressProperty);
      }
      set {
        this.SetValue(DTC.DTCSourceAddressProperty, value, false);
      }
    }

    public int SPNCode
    {
      get {
        return this.GetValue<int>(DTC.SPNCodeProperty);
      }
      set {
        this.SetValue(DTC.SPNCodeProperty, value, false);
      }
    }

    public int FMICode
    {
      get {
        return this.GetValue<int>(DTC.FMICodeProperty);
      }
      set {
        this.SetValue(DTC.FMICodeProperty, value, false);
      }
    }

    public DTCLight DTCLight
    {
      get {
        return this.GetValue<DTCLight>(DTC.DTCLightProperty);
      }
      set {
        this.SetValue(DTC.DTCLightProperty, value, false);
      }
    }

    public DTCLamp DTCLightStandard
    {
      get {
        return this.GetValue<DTCLamp>(DTC.DTCLightStandardProperty);
      }
      set {
        this.SetValue(DTC.DTCLightStandardProperty, value, false);
      }
    }

    public int DTCLightData
    {
      get {
        return this.GetValue<int>(DTC.DTCLightDataProperty);
      }
      set {
        this.SetValue(DTC.DTCLightDataProperty, value, false);
      }
    }

    public bool Malfunction
    {
      get {
        // HasFlag tests only this one bit, so other lamps set at the same time do not change the
        // result.
        return this.DTCLightStandard.HasFlag(DTCLamp.Malfunction);
      }
      set {
        // Each setter reads the current flags, sets or clears only its own bit and writes the
        // whole value back; for example, Stop|Warning with Malfunction set to false stays
        // Stop|Warning.
        if (value)
          this.DTCLightStandard |= DTCLamp.Malfunction;
        else
          this.DTCLightStandard &= ~DTCLamp.Malfunction;
      }
    }

    public bool Stop
    {
      get {
        return this.DTCLightStandard.HasFlag(DTCLamp.Stop);
      }
      set {
        if (value)
          this.DTCLightStandard |= DTCLamp.Stop;
        else
          this.DTCLightStandard &= ~DTCLamp.Stop;
      }
    }

    public bool Warning
    {
      get {
        return this.DTCLightStandard.HasFlag(DTCLamp.Warning);
      }
      set {
        if (value)
          this.DTCLightStandard |= DTCLamp.Warning;
        else
          this.DTCLightStandard &= ~DTCLamp.Warning;
      }
    }

    public bool Protect
    {
      get {
        return this.DTCLightStandard.HasFlag(DTCLamp.Protect);
      }
      set {
        if (value)
          this.DTCLightStandard |= DTCLamp.Protect;
        else
          this.DTCLightStandard &= ~DTCLamp.Protect;
      }
    }

    public StringInstanceSet DTCStringMulti
    {
      get {
        return this.GetValue<StringInstanceSet>(DTC.DTCStringMultiProperty);
      }
      set {
        this.SetValue(DTC.DTCStringMultiProperty, value, false);
      }
    }

    public StringInstanceSet DTCActionMulti
    {
      get {
        return this.GetValue<StringInstanceSet>(DTC.DTCActionMultiProperty);
      }
      set {
        this.SetValue(DTC.DTCActionMultiProperty, value, false);
      }
    }

    public bool DropDTC
    {
      get {
        return this.GetValue<bool>(DTC.DropDTCProperty);
      }
      set {
        this.SetValue(DTC.DropDTCProperty, value, false);
      }
    }

    public string ObjectDescription
    {
      get {
        // Produces text such as "DTC SPN = 190 FMI = 2", which is also returned by Name and
        // ToString.
        return "DTC SPN = " + this.SPNCode.ToString() + " FMI = " + this.FMICode.ToString();
      }
    }

    public override bool Equals(object obj)
    {
      // Requires the exact same runtime type, so an instance of a subclass never equals a plain
      // DTC, even with matching codes.
      if (obj == null || obj.GetType() != this.GetType())
        return false;
      DTC dtc = (DTC) obj;
      // Lamps, strings and DropDTC are ignored, so two DTCs with the same SPN, FMI and source
      // address are equal.
      return dtc.SPNCode == this.SPNCode && dtc.FMICode == this.FMICode && dtc.DTCSourceAddress == this.DTCSourceAddress;
    }

    public override int GetHashCode()
    {
      // Hashes the same three fields as Equals, so equal DTCs hash alike. Because these fields can
      // be set, changing one alters the hash of a DTC already held in a hashed collection.
      return ((unchecked (17 * 23) + this.SPNCode.GetHashCode()) * 23 + this.FMICode.GetHashCode()) * 23 + this.DTCSourceAddress.GetHashCode();
    }

    public override string ToString()
    {
      return this.ObjectDescription;
    }

    protected override void OnDelete()
    {
      base.OnDelete();
      foreach (CANPort canPort in (Collection<CANPort>) ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.CANPorts)
      {
        foreach (DeviceInstance deviceInstance in (Collection<DeviceInstance>) canPort.DeviceInstances)
        {
          // ToArray takes a snapshot, so mappings can be removed from DTCMappings without breaking
          // the loop over it.
          foreach (DTCMapping dtcMapping in deviceInstance.DTCMappings.ToArray())
          {
            if (dtcMapping.MappedDTC == this.GuidAsString)
              deviceInstance.DTCMappings.Remove(dtcMapping);
          }
        }
      }
    }

    public override void ImportItem(
      ExportPackage package,
      ExportImportItem exportItem,
      List<EntityBase> reprocessItems,
      Dictionary<string, string> nameShifts)
    {
      base.ImportItem(package, exportItem, reprocessItems, nameShifts);
      // Once the base import has filled in this DTC, it is added to the configuration's DTC list.
      ConfigurationService.CurrentConfiguration.DeviceConfiguration.DTCInformation.Add(this);
    }
  }
}
