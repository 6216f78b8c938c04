namespace IxtaTix.WindowsClient.Framework
{
    /// <summary>The palette's select tool: the view selects and moves items.</summary>
    public class SelectComponent : DiagramComponent
    {
        public SelectComponent(IDiagramView view) : base(view)
        {
            CommonName = "Select";
            ToolTipText = "Select and move items";
        }

        public override void ToolSelected()
        {
            View.DiagramView.Behavior = MindFusion.Diagramming.Behavior.Modify;
        }
    }
}
