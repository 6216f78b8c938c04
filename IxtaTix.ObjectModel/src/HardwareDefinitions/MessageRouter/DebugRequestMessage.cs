using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Sends a debug request to the hardware
    /// </summary>
    public class DebugRequestMessage : Message
    {
        public static readonly EntityClass DebugRequestMessageClass = new EntityClass("DebugRequest");
        public static readonly EntityProperty DebugCommandProperty = new EntityProperty(201, "DebugCommand");

        /// <summary>
        /// Gets or sets the debug command
        /// </summary>
        public DebugRequestMessageTypes DebugCommand
        {
            get => GetValue<DebugRequestMessageTypes>(DebugCommandProperty);
            set => SetValue(DebugCommandProperty, value);

        }

        

        /// <summary>
        /// Initializes a new instance of the DebugRequestMessage object
        /// </summary>
        public DebugRequestMessage()
            : base(DebugRequestMessageClass.ClassName)
        {
            // Waits up to 10000 before the request is given up.
            this.WaitTime = 10000;
            this.CanCancel = true;
        }

    }
}
