/*
 * Maps a line index to its grapheme line and drawing rectangle.
 */
using IxtaTix.ObjectModel.GaugeInformation;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.CultureInformation;
  public class StringDrawInfo : Dictionary<int, KeyValuePair<GraphemeLine, DrawingRect>>
        {

        }
