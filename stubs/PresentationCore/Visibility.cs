// PresentationCore stand-in: WPF's PresentationCore assembly, which has no Linux runtime (the Windows desktop
// runtime packs hold Windows-only ReadyToRun images that Linux refuses to load). It is not part of the product.
// Only Linux test runs load it, so that view models whose fields are WPF types (System.Windows.Visibility)
// can be built and driven without a window. It carries only those types, with WPF's names and values.
namespace System.Windows
{
    public enum Visibility
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2
    }
}
