/*
 * Describes one physical key and reconciles it with the trigger list in the programming
 * configuration. For each press type flagged on the key, Verify builds a trigger name such as "Key
 * Press." plus the key name, and VerifyKey either updates the matching trigger or appends a new
 * one. The returned list holds one trigger per flagged type, in Press, Up, Hold order.
 */
using System.Collections.Generic;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.HardwareDefinitions {
    public class KeyDefinition {
        public int KeyCode { get; private set; }

        public string KeyName { get; private set; }

        public int BezelXPosition { get; private set; }

        public int BezelYPosition { get; private set; }

        public KeyPressTypes KeyPressTypes { get; private set; }

        public KeyDefinition(string name, int keyCode, int bezelX, int bezelY, KeyPressTypes types) {
            KeyName = name;
            KeyCode = keyCode;
            BezelXPosition = bezelX;
            BezelYPosition = bezelY;
            KeyPressTypes = types;
        }

        /// <summary>
        /// Changes the configuration's trigger list in place; for example, a key flagged Press and
        /// Hold yields two triggers and may add up to two entries.
        /// </summary>
        internal IEnumerable<Trigger> Verify(ConfigurationRoot configuration) {
            var triggers = new List<Trigger>();
            string tn = string.Empty;
            if(KeyPressTypes.HasFlag(KeyPressTypes.Press)) {
                tn = "Key Press." + KeyName;
                VerifyKey(configuration, tn, triggers, KeyPressTypes.Press);
            }
            if(KeyPressTypes.HasFlag(KeyPressTypes.Up)) {
                tn = "Key Up." + KeyName;
                VerifyKey(configuration, tn, triggers, KeyPressTypes.Up);
            }
            if(KeyPressTypes.HasFlag(KeyPressTypes.Hold)) {
                tn = "Key Hold." + KeyName;
                VerifyKey(configuration, tn, triggers, KeyPressTypes.Hold);
            }
            return triggers;
        }

        private void VerifyKey(ConfigurationRoot configuration, string keyName, List<Trigger> triggers, KeyPressTypes keyPressType) {
            foreach(var trigger in configuration.ProgrammingConfiguration.Triggers) {
                // The name match is exact and case-sensitive, and only the first match is updated
                // because of the return below, so any later duplicates stay unchanged.
                if(trigger.TriggerName.Equals(keyName)) {
                    if(trigger.DeviceDefined == false) {
                        trigger.DeviceDefined = true;
                    }
                    if(trigger.TriggerKeyCode != KeyCode) {
                        trigger.TriggerKeyCode = KeyCode;
                    }
                    if(trigger.KeyPressType != keyPressType) {
                        trigger.KeyPressType = keyPressType;
                    }
                    triggers.Add(trigger);
                    return;
                }
            }
            // Unlike a matched trigger, a new trigger does not have DeviceDefined set here.
            var t = new Trigger() {
                TriggerKeyCode = KeyCode,
                TriggerName = keyName,
                KeyPressType = keyPressType
            };
            configuration.ProgrammingConfiguration.Triggers.Add(t);
            triggers.Add(t);
        }

        public override string ToString() {
            return "Key " + KeyName;
        }
    }
}
