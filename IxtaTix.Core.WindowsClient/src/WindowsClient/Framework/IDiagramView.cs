/*
 * Exposes a diagram view together with the list of diagram components used as its tools.
 */
using System.Collections.Generic;
using MindFusion.Diagramming.WinForms;

namespace IxtaTix.WindowsClient.Framework
{
    public interface IDiagramView
    {
        DiagramView DiagramView { get; }
        List<DiagramComponent> DiagramToolComponents { get; }
    }
}
