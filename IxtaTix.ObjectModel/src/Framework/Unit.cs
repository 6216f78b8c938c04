/*
 * Defines a unit of measure with an abbreviation, a description, a group name and conversions to
 * other units. Other configuration items refer to a unit by its abbreviation text, not by
 * reference. UnitsReferenceCount and OnDelete therefore scan the same places: programming
 * variables, gauges, smart text and smart rotary gauge data values, and CAN parameter values.
 * OnDelete points each match at raw, and UnitsReferenceCount counts the matches. UnitID comes from
 * the unit's position in the configured unit list.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.CANbusInformation;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.Programming;


namespace IxtaTix.ObjectModel.Framework;

public class Unit : EntityBase
{
    public static readonly EntityClass UnitClass = new EntityClass("Units") { LegacyName = "Units" };
    public static readonly EntityProperty UnitAbbrProperty = new EntityProperty(102, "UnitAbbr");
    public static readonly EntityProperty UnitDescriptionProperty = new EntityProperty(103, "UnitDescription");
    public static readonly EntityProperty ConversionsProperty = new EntityProperty(104, "Conversions");
    public static readonly EntityProperty GroupNameProperty = new EntityProperty(105, "GroupName");
    public static readonly EntityProperty ReadOnlyProperty = new EntityProperty(106, "ReadOnly");

    public Unit()
    {
        this.UnitAbbr = string.Empty;
        this.UnitDescription = string.Empty;
        this.Conversions = new EntityCollection<UnitConversion>();
    }

    public int UnitID
    {
        get
        {
            //better be unique!
            return ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.IndexOf(this) + 1;
        }
    }

    public EntityCollection<UnitConversion> Conversions
    {
        get { return GetValue<EntityCollection<UnitConversion>>(ConversionsProperty); }
        set { SetValue(ConversionsProperty, value, false); }
    }

    public String UnitAbbr
    {
        get { return GetValue<string>(UnitAbbrProperty); }
        set { SetValue(UnitAbbrProperty, value, false); }
    }

    public String GroupName
    {
        get
        {
            var name = GetValue<String>(GroupNameProperty);

            // A null or empty stored name reads back as (Not Grouped), but that text is not
            // written back to the store.
            if (string.IsNullOrEmpty(name))
                name = "(Not Grouped)";
            return name;
        }
        set
        {
            SetValue(GroupNameProperty, value, false);
        }
    }

    public String UnitDescription
    {
        get { return GetValue<string>(UnitDescriptionProperty); }
        set { SetValue(UnitDescriptionProperty, value, false); }
    }

    public bool ReadOnly
    {
        get { return GetValue<bool>(ReadOnlyProperty);  }
        set {SetValue(ReadOnlyProperty, value, false); }
    }

    protected override void OnDelete()
    {
        // Matching is case-sensitive equality with UnitAbbr, so references to any other unit with
        // the same abbreviation are reset too.
        foreach (var variable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Where(x => x.DataType == this.UnitAbbr))
        {
            variable.DataType = "raw";
        }

        var gauges = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.GatherEntities<Gauge>(true, false);

        foreach (var gauge in gauges.Where(x => x.ToUnitName == this.UnitAbbr))
        {
            gauge.ToUnitName = "raw";
        }

        var smartTextGauges = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.GatherEntities<SmartTextGauge>(true, false);

        foreach (var gauge in smartTextGauges)
        {
            foreach (var datagauge in gauge.GaugeDataValues.Where(x => x.GaugeDataUnit == this.UnitAbbr))
            {
                datagauge.GaugeDataUnit = "raw";
            }
        }


        var smartRotaryGauges = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.GatherEntities<SmartRotaryGauge>(true, false);

        foreach (var gauge in smartRotaryGauges)
        {
            foreach (var datagauge in gauge.GaugeDataValues.Where(x => x.GaugeDataUnit == this.UnitAbbr))
            {
                datagauge.GaugeDataUnit = "raw";
            }
        }

        foreach (var parameter in ConfigurationService.CurrentConfiguration.CANConfiguration.ParametersValues.Where(x => x.ParmUnit == this.UnitAbbr))
        {
            parameter.ParmUnit = "raw";
        }

        // References are redirected to raw before the base deletion runs; conversions are cleared
        // after it.
        base.OnDelete();

        this.Conversions.Clear();
    }

    /// <summary>
    /// Walks the same sources with the same tests as OnDelete, so the count equals the number of
    /// references a deletion would reset to raw. Change one method and the other needs the same
    /// change to keep the two in step.
    /// </summary>
    public int UnitsReferenceCount()
    {
        var count = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Where(x => x.DataType == this.UnitAbbr).Count();

        var gauges = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.GatherEntities<Gauge>(true, false);

        count += gauges.Where(x => x.ToUnitName == this.UnitAbbr).Count();

        var smartTextGauges = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.GatherEntities<SmartTextGauge>(true, false);

        foreach (var gauge in smartTextGauges)
        {
            count += gauge.GaugeDataValues.Where(x => x.GaugeDataUnit == this.UnitAbbr).Count();
        }

        var smartRotaryGauges = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.GatherEntities<SmartRotaryGauge>(true, false);

        foreach (var gauge in smartRotaryGauges)
        {
            count += gauge.GaugeDataValues.Where(x => x.GaugeDataUnit == this.UnitAbbr).Count();
        }

        count += ConfigurationService.CurrentConfiguration.CANConfiguration.ParametersValues.Where(x => x.ParmUnit == this.UnitAbbr).Count();

        return count;
    }

    public ConfigListItemCollection ToUnitNames 
    { 
        get 
        {
            ConfigListItemCollection entries = new ConfigListItemCollection();
            // The unit's own abbreviation comes first, followed by each conversion target in
            // order; conversions with no target are skipped.
            entries.Add(this.UnitAbbr);


            foreach (var conversion in this.Conversions)
            {
                if (conversion.ToUnit != null)
                {
                    entries.Add(conversion.ToUnit.UnitAbbr);
                }
            }

            return entries;
           
        } 
    }

    public override string  ToString()
    {
        return this.UnitAbbr;
    }

    public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
    {
        base.DeserializationComplete(entityDataSerializer, element);

        // A null abbreviation or description after loading becomes an empty string, so ToString
        // and the abbreviation comparisons get text instead of null.
        if (string.IsNullOrEmpty(this.UnitAbbr))
        {
            this.UnitAbbr = string.Empty;
        }

        if (string.IsNullOrEmpty(this.UnitDescription))
        {
            this.UnitDescription = string.Empty;
        }
    }
}
