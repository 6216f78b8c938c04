using IxtaTix.Core;

using System;
namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// PV7xx CAN bus Specification
    /// </summary>
    public class CANPortDefinition
    {
        /// <summary>
        /// CAN Port Id
        /// </summary>
        public CanPortId CanPortId { get; set; }
        /// <summary>
        /// Chip Name - eg J1939
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Has a public setter, so it can differ from the mode passed to the constructor.
        /// </summary>
        public SupportMode SupportMode { get; set; }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="portID"></param>
        /// <param name="portName"></param>
        /// <param name="supportMode"></param>
        public CANPortDefinition(CanPortId portID, string portName, SupportMode supportMode)
        {
            // Values are stored as given and not checked, so a null or empty name is kept.
            // ToString prints only the port id.
            CanPortId = portID;
            Name = portName;
            SupportMode = supportMode;
        }

        /// <summary>
        /// Returns a String based on the CanPortID
        /// </summary>
        /// <returns></returns>
        public override string ToString()=>CanPortId.ToString();
    }
}
