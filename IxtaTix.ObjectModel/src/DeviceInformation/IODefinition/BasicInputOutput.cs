/*
 * Plain input/output port that adds no properties to InputOutputPortBase and only names the
 * generic base panel as its editor, resolved through Type.GetType.
 */
using IxtaTix.ObjectModel.Framework;
using System;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class BasicInputOutput : InputOutputPortBase
    {
        public static readonly EntityClass BasicInputOutputClass = new EntityClass("BasicInputOutput");

        public override Type UserInterfaceType
        {
            get { return Type.GetType("IxtaTix.WindowsClient.DeviceInformation.IOPanels.InputOutputPanelBase, IxtaTix.WindowsClient"); }
        }
    }
}
