/*
 * A panel that draws all of itself during the paint message with double buffering and repaints on
 * every resize. It owns a component container, which it disposes along with itself.
 */
namespace IxtaTix.WindowsClient.Framework;

public class GradientBar : System.Windows.Forms.Panel
{
    public GradientBar()
    {
        InitializeComponent();

        SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint
              | System.Windows.Forms.ControlStyles.ResizeRedraw
              | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // The container is only released on an explicit Dispose, not on the finalizer path where
        // disposing is false.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
    }

    private System.ComponentModel.IContainer? components;
}
