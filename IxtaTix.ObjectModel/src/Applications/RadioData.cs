/*
 * Stores the radio application's settings as entity properties and keeps the shared programming
 * configuration in step when they change. Changing the list-item count adds or removes reserved
 * strings, one per item, in both the "Radio" application and the global reserved-string list.
 * Changing the radio type repoints state-machine actions from the old type's action to the new
 * one. Both setters look up the "Radio" application by name on every set; if it is absent, the
 * value is still stored but the configuration is left untouched.
 */
using System;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
  public class RadioData : ApplicationDataBase
  {
    public static readonly EntityClass RadioDataClass = new EntityClass("RadioData");
    /// <summary>
    /// Property ids 100 to 102 key the values read and written through GetValue and SetValue.
    /// </summary>
    public static readonly EntityProperty RadioTypeProperty = new EntityProperty(100, "RadioType");
    public static readonly EntityProperty CANPortProperty = new EntityProperty(101, "CANPort");
    public static readonly EntityProperty NumberOfListItemsProperty = new EntityProperty(102, "NumberOfListItems");

    public int NumberOfListItems
    {
      get => GetValue<int>(NumberOfListItemsProperty);
      set
      {
        // Clamps to the range 0 to 10, so 15 becomes 10 and -3 becomes 0.
        if (value < 0) value = 0;
        if (value > 10) value = 10;
        // The old count is read before SetValue, because the getter returns the new value
        // afterwards.
        var currentNum = NumberOfListItems;
        SetValue(NumberOfListItemsProperty, value);
        var application = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications
          .Where(n => n.ApplicationName == "Radio").FirstOrDefault();
        if (application != null)
        {
          if (currentNum>value)
          {
            // Going from 5 to 3 visits ListItem5, ListItem4 and ListItem3. An index with no
            // matching string is skipped by the null check.
            for (var i = currentNum; i >= value; i--)
            {
              var appString = application.ReservedStrings.Where(n => n.ReservedStringDeviceName == "ListItem" + i).FirstOrDefault();
              if (appString != null)
              {
                // The application entry holds only the guid of the real reserved string, so that
                // string is found by guid in the global list and removed there too.
                var actualString = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(n => n.GuidAsString == appString.ReservedString)
                  .FirstOrDefault();
                if (actualString != null)
                {
                  ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Remove(actualString);
                }
                application.ReservedStrings.Remove(appString);
              }
            }
          }
          else if (currentNum<value)
          {
            // Going from 3 to 5 creates ListItem3 and ListItem4, each in the "Radio Manager"
            // group.
            for (var i = currentNum; i < value; i++)
            {
              var newReservedString = new ApplicationReservedString();
              var reservedString = new ReservedString()
                                   {
                                     Name      = newReservedString.ReservedStringDeviceName = "ListItem" + i,
                                     GroupName = "Radio Manager"
                                   };
              // Links the application entry to the new global string by its guid.
              newReservedString.ReservedString = reservedString.GuidAsString;
              ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Add(
                  reservedString);
              application.ReservedStrings.Add(newReservedString);
            }
          }
        }
      }
    }


    /// <summary>
    /// Selected CAN Port
    /// </summary>
    public CanPortId CANPort
    {
      get => GetValue<CanPortId>(CANPortProperty);
      set => SetValue(CANPortProperty, value);
    }

    public RadioType RadioType
    {
      get => GetValue<RadioType>(RadioTypeProperty);
      set
      {
        var application = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications
          .Where(n => n.ApplicationName == "Radio").FirstOrDefault();
        // The old action is looked up before SetValue, since RadioType reads the stored value. An
        // action matches if its name contains the type's name.
        var currentBehavior = application?.AppActions.Where(n => n.ActionName.Contains(RadioType.ToString()))
                               .FirstOrDefault();
        SetValue(RadioTypeProperty, value);
        var newBehavior = application?.AppActions.Where(n => n.ActionName.Contains(RadioType.ToString()))
                           .FirstOrDefault();

        // If either action is missing, no state action is changed.
        if (application != null && currentBehavior != null && newBehavior != null)
        {
          foreach (var s in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.StateMachines)
          {
            foreach (var state in s.States)
            {
              foreach (var action in state.StateActions)
              {
                // Only actions of the Radio application that point at the old action's guid are
                // redirected.
                if (action.ActionApplication == application.GuidAsString &&
                    action.ActionName        == currentBehavior.GuidAsString)
                  action.ActionName = newBehavior.GuidAsString;
              }
            }
          }
        }
      }
    }

    public override void SerializationStarted(EntityDataSerializer serializer)
    {
      base.SerializationStarted(serializer);
    }
  }
}
