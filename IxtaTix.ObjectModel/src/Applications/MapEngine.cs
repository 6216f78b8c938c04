/*
 * Names three map engines, numbered 0 to 2. Each carries a caption and the same second caption
 * string.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public enum MapEngine
    {
        [CaptionValue("Navionics", "PvVGPSMapEngineType")]
        Navionics = 0,
        [CaptionValue("OSM", "PvVGPSMapEngineType")]
        OSM = 1,
        [CaptionValue("NNG", "PvVGPSMapEngineType")]
        NNG = 2
    }
}
