/*
 * Links a trigger, held as its guid string, either to a page view or to an event, and builds a
 * readable description of that link from the current configuration. During export,
 * PrepareForExport swaps the trigger guid for the trigger name and stores the view name in
 * ExternalKey. Import reverses this in two passes: ImportItem turns the trigger name back into a
 * guid and queues the mapping, then ReprocessImport resolves the view by name once the other items
 * are in. For formats other than the config tool's own, SerializationStarted copies the trigger's
 * key code and press type onto the mapping.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.HardwareDefinitions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ObjectModel.Programming;

public class TriggerMapping : EventMappingEntityBase, IHasName
{
    public static readonly EntityClass TriggerMappingClass = new EntityClass("TriggerMapping");
    public static readonly EntityProperty TriggerMapNameProperty = new EntityProperty(100, "TriggerMapName", SerializerFormats.ConfigToolFormat);
    /// <summary>
    /// Unlike MappedView, this pointer is declared with ThrowsOnCacheMiss set to false.
    /// </summary>
    public static readonly EntityPointerProperty MappedTriggerProperty = new EntityPointerProperty(101, "MappedTrigger") { ThrowsOnCacheMiss = false };
    public static readonly EntityPointerProperty MappedViewProperty = new EntityPointerProperty(104, "MappedView");
    public static readonly EntityProperty RepeatRateProperty = new EntityProperty(105, "RepeatRate");
    public static readonly EntityProperty RepeatDelayProperty = new EntityProperty(106, "RepeatDelay");
    public static readonly EntityProperty KeyCodeProperty = new EntityProperty(107, "KeyCode", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
    public static readonly EntityProperty KeyPressTypeProperty = new EntityProperty(108, "KeyPressType", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

    public const string UndefinedText = "(Undefined)";

    /// <summary>
    /// Name always mirrors MapDescription; the setter discards any assigned value.
    /// </summary>
    public override string Name
    {
        get { return MapDescription; }
        set { }
    }

    public string TriggerMapName
    {
        get { return GetValue<string>(TriggerMapNameProperty); }
        set { SetValue(TriggerMapNameProperty, value); }
    }

    public string MappedTrigger
    {
        get { return GetValue<string>(MappedTriggerProperty); }
        set { SetValue(MappedTriggerProperty, value); }
    }

    public string MappedView
    {
        get { return GetValue<string>(MappedViewProperty); }
        set { SetValue(MappedViewProperty, value); }
    }

    public int RepeatRate
    {
        get { return GetValue<int>(RepeatRateProperty); }
        set { SetValue(RepeatRateProperty, value); }
    }

    public int RepeatDelay
    {
        get { return GetValue<int>(RepeatDelayProperty); }
        set { SetValue(RepeatDelayProperty, value); }
    }

    public string MapDescription
    {
        get
        {
            // The trigger part comes from the trigger whose guid matches, with "Press" shown as
            // "Down" and "Hold" as "Repeat" (for example "Key1 Press" becomes "Key1 Down"); it
            // stays empty when no trigger matches.
            var trigger = string.Empty;
            foreach (Trigger item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Triggers)
            {
                if (item.GuidAsString == MappedTrigger)
                {
                    trigger = item.TriggerName.Replace("Press", "Down").Replace("Hold", "Repeat");
                    break;
                }
            }
            // A mapped view takes precedence: MappedEvent is only consulted when MappedView is
            // empty.
            if (!string.IsNullOrEmpty(MappedView))
            {
                foreach (var layer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
                {
                    foreach (var view in layer.PageViews)
                    {
                        if (view.GuidAsString == MappedView)
                        {
                            // For example "Key1 Down Go To View ->Main"; the first matching view
                            // across all layers ends the search.
                            return trigger + " Go To View ->" + view.Name;
                        }
                    }
                }
            }
            else if (!string.IsNullOrEmpty(MappedEvent))
            {
                foreach (var item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
                {
                    if (item.GuidAsString == MappedEvent)
                    {
                        return trigger + " Fire Event -> " + item.Name;
                    }
                }
            }
            // Reached when neither target is set or its guid matches nothing, giving for example
            // "Key1 Down (Undefined)", or " (Undefined)" when the trigger is also unknown.
            return trigger + " " + UndefinedText;
        }
    }

    public int KeyCode
    {
        get { return GetValue<int>(KeyCodeProperty); }
        set { SetValue(KeyCodeProperty, value); }
    }

    public KeyPressTypes KeyPressType
    {
        get { return GetValue<KeyPressTypes>(KeyPressTypeProperty); }
        set { SetValue(KeyPressTypeProperty, value); }
    }

    public int BezelYPosition
    {
        get
        {
            foreach (Trigger item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Triggers)
            {
                if (item.GuidAsString == MappedTrigger)
                {
                    // Gives 0 both when the matching trigger has no key definition and, below,
                    // when no trigger matches at all.
                    return item.KeyDefinition?.BezelYPosition ?? 0;
                }
            }
            return 0;
        }
    }

    public int BezelXPosition
    {
        get
        {
            foreach (Trigger item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Triggers)
            {
                if (item.GuidAsString == MappedTrigger)
                {
                    return item.KeyDefinition?.BezelXPosition ?? 0;
                }
            }
            return 0;
        }
    }

    public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
    {
        // To help us with the names
        if (validationitems == null)
        {
            return;
        }
        // The guid is replaced by the trigger's name so that ImportItem can find the trigger again
        // by name; if no trigger matches, the guid is left in place.
        Trigger trigger = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Triggers.FindByKey(MappedTrigger) as Trigger;
        if (trigger != null)
        {
            MappedTrigger = trigger.TriggerName;
        }

        if (!string.IsNullOrEmpty(MappedView))
        {
            foreach (var layer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
            {
                foreach (var view in layer.PageViews)
                {
                    if (view.GuidAsString == MappedView)
                    {
                        // The view's name goes into ExternalKey, which ReprocessImport later uses
                        // to find the view again, and an information entry records the dependency.
                        ExternalKey = view.Name;
                        validationitems.Add(new ValidationError("A Page View is dependent on the Page View " + view.Name, "Export", ErrorLevel.Information, view));
                    }
                }
            }
        }
        else if (!string.IsNullOrEmpty(MappedEvent))
        {
            // Only event mappings go through the base export handling; view mappings are handled
            // entirely above.
            base.PrepareForExport(package, validationitems);
        }
    }

    public override void SerializationStarted(EntityDataSerializer serializer)
    {
        // The base class runs first, and the config tool format returns right after it, so key
        // code and press type are filled only for the other formats.
        base.SerializationStarted(serializer);

        // Not needed on save
        if (serializer.Format == SerializerFormats.ConfigToolFormat)
        {
            return;
        }

        // When no trigger has a matching guid, KeyCode and KeyPressType keep whatever values they
        // already had.
        Trigger trigger = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Triggers.FirstOrDefault(x => x.GuidAsString == MappedTrigger);
        if (trigger != null)
        {
            KeyCode = trigger.TriggerKeyCode;
            KeyPressType = trigger.KeyPressType;
        }
    }

    public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
    {
        // Bail out early for validation pass
        if (reprocessItems == null)
        {
            return;
        }

        // We know the guild of these, just need to find our guid
        Trigger trigger = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Triggers.FirstOrDefault(x => x.TriggerName == MappedTrigger);
        if (trigger != null)
        {
            MappedTrigger = trigger.GuidAsString;
        }

        base.ImportItem(package, exportItem, reprocessItems, nameShifts);
        // Queued so that ReprocessImport runs after the remaining items, including page views,
        // have been imported.
        reprocessItems.Add(this);
    }

    public override void ReprocessImport(Dictionary<string, string> renamedItems)
    {
        if (!string.IsNullOrEmpty(MappedView))
        {
            foreach (var layer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
            {
                foreach (var view in layer.PageViews)
                {
                    // Views are matched by the exported name in ExternalKey; the loop does not
                    // stop at the first match, so when several views share a name the last one
                    // found wins, and with no match MappedView keeps its previous value.
                    if (view.Name == ExternalKey)
                    {
                        MappedView = view.GuidAsString;
                    }
                }
            }
        }
    }
}
