/*
 * Holds one configured action of an application: its name, description, data and enumeration
 * value, each stored under a numbered entity property. Help text, data type and position are not
 * stored here; they are looked up at read time by matching ActionName against the actions of the
 * parent ApplicationInformation's HardwareApplication, so the parent must be an
 * ApplicationInformation. Just before serialization the action's current position in that hardware
 * list is written into ActionEnumerationValue. CreateActionDataList turns ActionData into a list
 * of choices, with special handling for the Screen "Move" action and the standard and extended
 * free form transmit actions.
 */
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using System;
using System.Linq;

namespace IxtaTix.ObjectModel.Programming;

public class ApplicationAction : EntityBase, IHasHelpText, ICacheable
{
    public static readonly EntityClass ApplicationActionClass = new EntityClass("ApplicationAction") { LegacyName = "Application Action" };
    public static readonly EntityProperty ActionNameProperty = new EntityProperty(100, "ActionName");
    public static readonly EntityProperty ActionDescriptionProperty = new EntityProperty(101, "ActionDescription", SerializerFormats.ConfigToolFormat);
    public static readonly EntityProperty ActionDataProperty = new EntityProperty(102, "ActionData");
    public static readonly EntityProperty ActionEnumerationValueProperty = new EntityProperty(105, "ActionEnumerationValue");

    public int Ordinal
    {
        get
        {
            // Starts at -1 and increments before each comparison, so the first matching action
            // yields 0 (actions A, B, C with name B gives 1); when nothing matches the loop ends
            // on the last index, or -1 for an empty list.
            var index = -1;
            foreach (var action in ((ApplicationInformation)Parent).HardwareApplication.Actions)
            {
                index++;
                if (action.ActionName == ActionName)
                {
                    return index;
                }
            }
            return index;
        }
    }

    public string ActionName
    {
        get { return GetValue<string>(ActionNameProperty); }
        set { SetValue(ActionNameProperty, value); }
    }

    public string ActionDescription
    {
        get { return GetValue<string>(ActionDescriptionProperty); }
        set { SetValue(ActionDescriptionProperty, value); }
    }

    public string ActionData
    {
        get { return GetValue<string>(ActionDataProperty); }
        set { SetValue(ActionDataProperty, value); }
    }

    public string HelpText
    {
        get
        {
            // Takes the first hardware action with the same name and returns an empty string, not
            // null, when none matches.
            var action = (Parent as ApplicationInformation).HardwareApplication.Actions.FirstOrDefault(x => x.ActionName == this.ActionName);
            if (action == null)
            {
                return string.Empty;
            }
            return action.ActionDataHelpText;
        }
    }

    public Type DataType
    {
        // Null when no hardware action matches the name.
        get { return (Parent as ApplicationInformation).HardwareApplication.Actions.FirstOrDefault(x => x.ActionName == this.ActionName)?.ActionDataType; }
    }

    public int ActionEnumerationValue
    {
        get { return GetValue<int>(ActionEnumerationValueProperty); }
        set { SetValue(ActionEnumerationValueProperty, value); }
    }

    public override void SerializationStarted(EntityDataSerializer serializer)
    {
        // Refreshed from the hardware action order right before the base class writes properties,
        // so the serialized value follows the current list position rather than whatever was
        // stored before.
        ActionEnumerationValue = Ordinal;
        base.SerializationStarted(serializer);
    }

    public override string ToString()
    {
        // Falls back to the base text when no action name is set.
        return ActionName ?? base.ToString();
    }

    /// <summary>
    /// Creates the config list for the action data
    /// Used when generating the action data name based on the underlying value
    /// </summary>
    public ConfigListItemCollection CreateActionDataList()
    {
        var app = Parent as ApplicationInformation;

        // The list of choices comes from the hardware application for the current ActionData
        // value; every branch below starts from it.
        var list = app.HardwareApplication.GetActionList(ActionData);

        // For the Screen application's Move action, every item is copied into a new collection and
        // that copy is sorted, leaving the returned source list itself untouched.
        if (app.ApplicationName == "Screen" && ActionName == "Move")
        {
            var l = new ConfigListItemCollection();
            for (var x = list.Count - 1; x >= 0; x--)
            {
                l.Add(list[x]);
            }
            l.Sort();
            return l;
        }
        if (ActionName == "Tx Std Free Form")
        {
            var lst = new ConfigListItemCollection();
            for (var x = list.Count - 1; x >= 0; x--)
            {
                // Each item's Tag is read as a FreeFormCanMessage, and only those whose message
                // type text contains "Standard" (case-sensitive) are kept.
                FreeFormCanMessage freeFormMessage = list[x].Tag as FreeFormCanMessage;
                if (freeFormMessage.CanMessageType != null && freeFormMessage.CanMessageType.Contains("Standard"))
                {
                    lst.Add(list[x]);
                }
            }
            lst.Sort();
            return lst;
        }
        if (ActionName == "Tx Ext Free Form")
        {
            var lst = new ConfigListItemCollection();
            for (var x = list.Count - 1; x >= 0; x--)
            {
                FreeFormCanMessage freeFormMessage = list[x].Tag as FreeFormCanMessage;
                // Same filter as the standard case, keeping only message types whose text contains
                // "Extended".
                if (freeFormMessage.CanMessageType != null && freeFormMessage.CanMessageType.Contains("Extended"))
                {
                    lst.Add(list[x]);
                }
            }
            lst.Sort();
            return lst;
        }

        // In every other case the source list is sorted in place only when it reports that it
        // needs it; a null list is returned as null.
        if (list != null && list.NeedsSort)
        {
            list.Sort();
        }
        return list;
    }
}
