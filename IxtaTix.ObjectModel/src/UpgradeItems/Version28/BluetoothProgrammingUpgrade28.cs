/*
 * Turns Bluetooth settings into programming variables. It takes the first ApplicationDataEntity of
 * type BluetoothData, reads its CommunicationInterface and AudioOutput elements, and appends a
 * Variable for each one to the root's Variables list. Each Variable has a fixed name, an
 * identifier and a fresh GUID, and its InitialValue numbers the stored setting. Each variable is
 * added only when its element exists. Without a BluetoothData entity the document stays unchanged.
 */
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    public class BluetoothProgrammingUpgrade28 : UpgradeMethod
    {
        public BluetoothProgrammingUpgrade28() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2810325)
        {

        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // The attribute is checked for null first, so entities without a type attribute are
            // skipped rather than causing an error.
            XElement bluetoothDataNode = document.Descendants("ApplicationDataEntity").FirstOrDefault(x => x.Attribute("type") != null && x.Attribute("type").Value == "BluetoothData");

            if (bluetoothDataNode == null)
                return;

            XElement communicationInterfaceNode = bluetoothDataNode.Element("CommunicationInterface");

            if (communicationInterfaceNode != null)
            {
                XElement communicationTypeVariable = new XElement("Variable");

                communicationTypeVariable.Add(new XElement("Name") { Value = "Bluetooth.CommunicationType" });
                communicationTypeVariable.Add(new XElement("NameIdentifier") { Value = "Bluetooth_CommunicationType" });
                // Guid.NewGuid gives the variable a new identity, and no existing variable is
                // looked up before adding.
                communicationTypeVariable.Add(new XElement("Guid") { Value = Guid.NewGuid().ToString() });

                // InternalSerial maps to 0 and UsbSerial to 1. Any other value still adds the
                // variable, but without an InitialValue element.
                if (communicationInterfaceNode.Value == "InternalSerial")
                    communicationTypeVariable.Add(new XElement("InitialValue") { Value = "0" });

                if (communicationInterfaceNode.Value == "UsbSerial")
                    communicationTypeVariable.Add(new XElement("InitialValue") { Value = "1" });

                document.Root.Element("Variables").Add(communicationTypeVariable);
            }

            XElement audioOutputNode = bluetoothDataNode.Element("AudioOutput");

            if (audioOutputNode != null)
            {
                XElement audioTypeVariable = new XElement("Variable");

                audioTypeVariable.Add(new XElement("Name") { Value = "Bluetooth.AudioOutputType" });
                audioTypeVariable.Add(new XElement("NameIdentifier") { Value = "Bluetooth_AudioOutputType" });
                audioTypeVariable.Add(new XElement("Guid") { Value = Guid.NewGuid().ToString() });

                // Analog maps to 0 and I2S to 1. For any other value the InitialValue element is
                // left out.
                if (audioOutputNode.Value == "Analog")
                    audioTypeVariable.Add(new XElement("InitialValue") { Value = "0" });

                if (audioOutputNode.Value == "I2S")
                    audioTypeVariable.Add(new XElement("InitialValue") { Value = "1" });

                document.Root.Element("Variables").Add(audioTypeVariable);
            }



        }
    }
}
