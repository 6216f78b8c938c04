using System.IO;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.GaugeInformation;

namespace IxtaTix.Tests
{
    /// <summary>
    /// The default font group a display template carries (the shipped blank configurations carry one; the LoaderVG
    /// template these tests write has none), with DejaVu Sans, which libgdiplus's font packages install.
    /// </summary>
    static class DefaultFontGroup
    {
        internal static ApplicationFont AddTo(CultureConfiguration culture)
        {
            var font = new ApplicationFont { Name = "DejaVu Sans", FontUseResource = true };
            font.FontData = File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf");
            culture.Fonts.Add(font);
            var group = new FontGroup { Name = "Default Font Group", IsDefault = true };
            group.Fonts.Add(new FontGroupFont { Name = font.Name, Language = "English" });
            culture.FontGroups.Add(group);
            return font;
        }
    }
}
