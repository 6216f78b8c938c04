/*
 * Event data that carries a list of diagram items keyed by text, plus one diagram item.
 */
using System;
using System.Collections.Generic;
using MindFusion.Diagramming;

namespace IxtaTix.WindowsClient.Framework
{
    public class FindListEventArgs: EventArgs
    {
        public List<KeyValuePair<string, DiagramItem>> FindList { get; set; }

        public DiagramItem DiagramItem { get; set; }
    }
}
