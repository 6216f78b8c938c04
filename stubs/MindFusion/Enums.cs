// Stand-in for MindFusion's diagram enumerations (see MindFusion.csproj): only the values IxtaTix.Core.WindowsClient uses.
namespace MindFusion.Diagramming
{
    /// <summary>What a mouse drag on the view does.</summary>
    public enum Behavior { Modify, SelectOnly, DrawShapes, DrawLinks, LinkTables }
    public enum HandlesStyle { DashFrame, ColorMarker }
    public enum ControlMouseAction { ForwardToControl }
    public enum DelKeyAction { None, DeleteSelectedItems }
    public enum MouseButtonActions { None, Context }
    public enum ModificationStart { SelectedOnly, AutoHandles }
    public enum Anchoring { Keep }
    public enum ShadowsStyle { None, OneLevel }
    public enum ArrowHeads { None, Triangle }
    public enum LinkStyle { Polyline, Bezier }
    public enum Orientation { Auto }
    public enum LinkTextStyle { Rotated }
    public enum AutoResize { None, RightAndDown }
    public enum RestrictToBounds { No, InsideOnly }
    public enum FitSize { OnlyEnlarge }
}

namespace MindFusion.Diagramming.Layout
{
    public enum MultipleGraphsPlacement { MinimalArea }
}
