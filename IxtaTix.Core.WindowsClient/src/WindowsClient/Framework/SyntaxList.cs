/*
 * Pairs a color with a collection of strings; the collection instance never changes, but callers
 * can add or remove strings through List.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace IxtaTix.WindowsClient.Framework
{
    public class SyntaxList
    {
        private Collection<string> list = new Collection<string>();

        public Collection<string> List
        {
            get { return list; }
        }

        private Color color;

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }
    }
}
