/*
 * Holds pairings between the CAN ports, IO ports and keys of an old hardware definition and those
 * of a new one, and rewrites a ConfigurationRoot in place to follow them. Callers fill the three
 * lists; each Change method reads its own list and edits the configuration. ChangePlugMappings
 * moves CAN device instances and free-form messages between plugs. ChangeIOPortMappings swaps in a
 * copy of the new IO definition and carries variables and settings across. ChangeKeyMappings
 * retargets key triggers and the trigger maps that point at them. The methods keep no state
 * between calls beyond the three lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.HardwareDefinitions {
  public class HardwareMappingSet {

    #region Properties

    /// <summary>
    /// ChangePlugMappings applies a pair only when both ends are non-null and Supported; it skips
    /// the others.
    /// </summary>
    public List<DeviceCanPortMapping> CanPortMappings { get; private set; }

    /// <summary>
    /// Matched to configuration ports by both the PortId and the PortName of FromItem.
    /// </summary>
    public List<DeviceIOPortMapping> IOPortMappings { get; private set; }

    /// <summary>
    /// A null ToItem means the triggers on the FromItem key are deleted.
    /// </summary>
    public List<DeviceKeyMapping> KeyMappings { get; private set; }


    #endregion

    #region Constructors

    /// <summary>
    /// The lists start empty, yet even then ChangePlugMappings still resets the plug ignore flags
    /// and ChangeIOPortMappings still disconnects every port.
    /// </summary>
    public HardwareMappingSet() {
      CanPortMappings = new List<DeviceCanPortMapping>();
      IOPortMappings = new List<DeviceIOPortMapping>();
      KeyMappings = new List<DeviceKeyMapping>();
    }

    #endregion

    #region Public Methods

    /// <summary> Update CAN Plug mappings in the Config Root. 
    /// </summary>
    /// <param name="configRoot"> The Config Root.  </param>
    /// <param name="newHardwareDefinition"> The new HardwareDefinition.  </param>
    public void ChangePlugMappings(ConfigurationRoot configRoot, HardwareDefinitionBase newHardwareDefinition) {      
      // Null inputs return silently, unlike ChangeKeyMappings, which throws.
      if (configRoot == null) return;
      if (newHardwareDefinition == null) return;

      HardwareMappingSet mappingSet = this;

      // Maps each source plug to its destination plug, so a source may appear once; Dictionary.Add
      // throws on a repeated or null key.
      Dictionary<CANPort, CANPort> plugMappings = new Dictionary<CANPort, CANPort>();

      foreach (DeviceCanPortMapping curMapping in mappingSet.CanPortMappings) {
        // Only pairs with both definitions present and Supported take part.
        if (curMapping.FromItem != null && curMapping.ToItem != null &&
            curMapping.FromItem.SupportMode == SupportMode.Supported && curMapping.ToItem.SupportMode == SupportMode.Supported) {
          // Definitions are resolved to live CANPort objects by CanPlugId; FirstOrDefault yields
          // null when no plug carries that id.
          CANPort fromPlug = configRoot.DeviceConfiguration.DevicePortInformation.CANPorts.Where(curPlug => curPlug.CanPlugId == curMapping.FromItem.CanPortId).FirstOrDefault();
          CANPort toPlug = configRoot.DeviceConfiguration.DevicePortInformation.CANPorts.Where(curPlug => curPlug.CanPlugId == curMapping.
ToItem.CanPortId).FirstOrDefault();

          // A mapping onto the same plug is dropped because there is nothing to move.
          if (!ReferenceEquals(fromPlug, toPlug)) {
            plugMappings.Add(fromPlug, toPlug);
          }
        }
      }

      // Instances are collected into a separate list first because Move below changes the plugs'
      // DeviceInstances, which would otherwise be iterated while changing.
      List<DeviceInstance> deviceInstances = new List<DeviceInstance>();
      foreach (CANPort curPlug in plugMappings.Keys) {
        deviceInstances.AddRange(curPlug.DeviceInstances);
      }

      foreach (DeviceInstance curInstance in deviceInstances) {
        CANPort curFromPlug = curInstance.Parent as CANPort;
        // The instance's Parent is its source plug, which by construction is a key of
        // plugMappings.
        CANPort curToPlug = plugMappings[curFromPlug];

        // Transmit instances are merged rather than moved: their parameter groups join the
        // destination plug's first transmit instance.
        if (curInstance.TransmitDevice) {
          DeviceInstance curTxInstance = curToPlug.DeviceInstances.Where(n => n.TransmitDevice).FirstOrDefault();
          foreach (ParameterGroupMapping curFromParamGroup in curInstance.ParameterGroupMappings) {
            bool added = false;
            // For example, if the source has groups A and B and the destination has A, then A's
            // parameter mappings are appended to the destination A and B is added whole.
            foreach (ParameterGroupMapping curToParamGroup in curTxInstance.ParameterGroupMappings) {
              if (curFromParamGroup.ParameterGroup == curToParamGroup.ParameterGroup) {
                curToParamGroup.ParameterMappings.AddRange(curFromParamGroup.ParameterMappings);
                added = true;
                break;
              }
            }
            if (!added) {
              curTxInstance.ParameterGroupMappings.Add(curFromParamGroup);
            }
          }
        }
        else {
          // Non-transmit instances are moved into the destination plug's collection.
          curFromPlug.DeviceInstances.Move(curToPlug.DeviceInstances, curInstance);
        }
      }

      // Free-form CAN messages follow the same collect-then-move pattern.
      List<FreeFormCanMessage> messages = new List<FreeFormCanMessage>();
      foreach (CANPort curPlug in plugMappings.Keys) {
        messages.AddRange(curPlug.FreeFormMessages);
      }

      foreach (FreeFormCanMessage curMessage in messages) {
        CANPort curFromPlug = curMessage.Parent as CANPort;
        CANPort curToPlug = plugMappings[curFromPlug];

        curFromPlug.FreeFormMessages.Move(curToPlug.FreeFormMessages, curMessage);
      }

      // Runs over every plug, mapped or not, and marks those the new definition lists as
      // NotSupported so they are left out of binary formats.
      foreach (CANPort curPlug in configRoot.DeviceConfiguration.DevicePortInformation.CANPorts) {
        curPlug.IgnoreInBinaryFormats = newHardwareDefinition.GetPlugSupportMode(curPlug.CanPlugId) == SupportMode.NotSupported;
      }

    }

    /// <summary> Update IO Port mappings in the Config Root. 
    /// </summary>
    /// <param name="configRoot"> The Config Root.  </param>
    /// <param name="newHardwareDefinition"> The new HardwareDefinition.  </param>
    public void ChangeIOPortMappings(ConfigurationRoot configRoot, HardwareDefinitionBase newHardwareDefinition) {
      // If either argument is null, the method returns without changing anything.
      if (newHardwareDefinition == null || configRoot == null) return;

      InputOutputPortDefinitionBase originDefinition = configRoot.DeviceConfiguration.DevicePortInformation.InputOutputDefinition;
      // Works on a copy, so the new hardware definition's own IO definition is never edited.
      InputOutputPortDefinitionBase newDefinition = newHardwareDefinition.InputOutputDefinition.Copy();

      foreach (InputOutputPortBase originPort in originDefinition.InputOutputChannels) {
        // A mapping matches when its FromItem has the same PortId and PortName; the first match
        // wins.
        DeviceIOPortMapping mapping = IOPortMappings.Where(n => n.FromItem != null && n.FromItem.PortId == originPort.PortId && n.FromItem.PortName == originPort.PortName).FirstOrDefault();
        if (mapping != null && mapping.ToItem != null) {
          // The target port must exist in the copy with ToItem's id and name, or portResult is
          // null.
          InputOutputPortBase portResult = newDefinition.InputOutputChannels.Where(n => n.PortId == mapping.ToItem.PortId && n.PortName == mapping.ToItem.PortName).FirstOrDefault();
          // An owned variable is detached from the old port and reattached as owned by the new
          // one; a shared variable is only referenced, and the new port does not own it.
          if (originPort.OwnsVariable) {
            originPort.DisconnectVariable(false);
            portResult.ConnectOwnedVariable(originPort.MappedVariable);
          }
          else {
            portResult.OwnsVariable = false;
            portResult.MappedVariable = originPort.MappedVariable;
          }

          // Copies every ConfigToolFormat property of the old port to the new port, except the six
          // for binary-format ignore, ownership, id, type, name and variable, which were set above
          // or belong to the new port.
          foreach (EntityProperty curProp in EntityClass.GetEntityClass(originPort.GetType()).GetEntityProperties(SerializerFormats.ConfigToolFormat).Values) {
            if (!ReferenceEquals(curProp, InputOutputPortBase.IgnoreInBinaryFormatsProperty) &&
                !ReferenceEquals(curProp, InputOutputPortBase.OwnsVariableProperty) &&
                !ReferenceEquals(curProp, InputOutputPortBase.PortIdProperty) &&
                !ReferenceEquals(curProp, InputOutputPortBase.PortTypeProperty) &&
                !ReferenceEquals(curProp, InputOutputPortBase.PortNameProperty) &&
                !ReferenceEquals(curProp, InputOutputPortBase.VariableProperty)
                ) {
              ((IEntity)portResult).SetValue(curProp, ((IEntity)originPort).GetValue(curProp), false);
            }

          }
        }
        else {
          // Unmapped ports, and mappings without a ToItem, drop their variable; true is passed
          // through to DisconnectVariable.
          originPort.DisconnectVariable(true);
        }
      }


      // The configuration's IO definition is replaced last, after every old port has been handled.
      configRoot.DeviceConfiguration.DevicePortInformation.InputOutputDefinition = newDefinition;
    }

    /// <summary> Update Key mappings in the Config Root. 
    /// </summary>
    /// <param name="configRoot"> The Config Root.  </param>
    public void ChangeKeyMappings(ConfigurationRoot configRoot) {
      // Unlike the other two methods, a null configRoot throws here.
      if (configRoot == null)
        throw new ArgumentNullException("configRoot");

      // Trigger guids are collected first; the trigger maps are fixed in a second pass.
      List<string> removedTiggers = new List<string>();
      Dictionary<string, string> remappedTiggers = new Dictionary<string, string>();

      foreach (DeviceKeyMapping curMapping in KeyMappings) {
        if (curMapping.FromItem != null) {
          // ToArray takes a snapshot of the trigger list because a new trigger may be added to it
          // inside the loop.
          foreach (Trigger curTrigger in configRoot.ProgrammingConfiguration.Triggers.Where(trigger => trigger.KeyDefinition != null && trigger.KeyDefinition.KeyName == curMapping.FromItem.KeyName).ToArray()) {
            if (curMapping.ToItem == null) {
              removedTiggers.Add(curTrigger.GuidAsString);
            }
            else {
              // The text before the first dot is the action; e.g. "Press.F1" mapped to key F3
              // targets "Press.F3".
              var pieces = curTrigger.TriggerName.Split('.');
              var action = pieces[0];
              // Reuses an existing trigger on the target key that has exactly that name.
              Trigger toTrigger = configRoot.ProgrammingConfiguration.Triggers.Where(trigger => trigger.KeyDefinition != null && trigger.KeyDefinition.KeyName == curMapping.ToItem.KeyName && trigger.TriggerName == action + "." + curMapping.ToItem.KeyName).FirstOrDefault();

              if (toTrigger == null) {
                // If none exists, creates the trigger and marks it DeviceDefined.
                toTrigger = new Trigger { DeviceDefined = true, TriggerName = action + "." + curMapping.ToItem.KeyName };
                configRoot.ProgrammingConfiguration.Triggers.Add(toTrigger);
              }

              // A trigger that is already its own target needs no remap; Add throws if the same
              // trigger guid is remapped twice.
              if (!ReferenceEquals(curTrigger, toTrigger)) {
                remappedTiggers.Add(curTrigger.GuidAsString, toTrigger?.GuidAsString);
              }
            }
          }
        }
      }

      // Remaps are deferred to this list so MappedTrigger is not changed during the scan.
      var triggerMappingsToUpdate = new List<TriggerMapping>();
      foreach (TriggerMap curMap in configRoot.GaugeAppConfiguration.PageViewConfiguration.TriggerMaps) {
        // ToArray allows mappings to be removed from the map while it is scanned.
        foreach (TriggerMapping curTriggerMapping in curMap.TriggerMappings.ToArray()) {
          // Mappings to deleted triggers are removed at once.
          if (removedTiggers.Contains(curTriggerMapping.MappedTrigger)) {
            (curTriggerMapping.Parent as TriggerMap)?.TriggerMappings.Remove(curTriggerMapping);
          }
          else if (remappedTiggers.Keys.Contains(curTriggerMapping.MappedTrigger)) {
            triggerMappingsToUpdate.Add(curTriggerMapping);
          }
        }
      }

      // A null target guid removes the mapping; otherwise the mapping is pointed at the target
      // trigger's guid.
      foreach (TriggerMapping curTriggerMapping in triggerMappingsToUpdate) {
        if (remappedTiggers[curTriggerMapping.MappedTrigger] == null) {
          (curTriggerMapping.Parent as TriggerMap)?.TriggerMappings.Remove(curTriggerMapping);
        }
        else {
          curTriggerMapping.MappedTrigger = remappedTiggers[curTriggerMapping.MappedTrigger];
        }
      }
    }
    #endregion
  }
}
