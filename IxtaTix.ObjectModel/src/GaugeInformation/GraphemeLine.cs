/*
 * A line of text held as a list of string elements, with a right-to-left flag. Clone copies the
 * elements and the flag into a new line. TrimRight removes trailing elements that are exactly one
 * space.
 */
using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.GaugeInformation;

public class GraphemeLine : List<String>
{
    public bool IsRightToLeft
    {
        get;
        set;
    }

    internal GraphemeLine Clone()
    {
        var newLine = new GraphemeLine();
        newLine.IsRightToLeft = this.IsRightToLeft;
        newLine.AddRange(this.ToArray());
        return newLine;
    }

    internal void TrimRight()
    {
        for(int i = this.Count - 1; i >= 0; i--)
        {
            if(this[i] == " ")
            {
                this.RemoveAt(i);
            }
            else
            {
                break;
            }
        }
    }
}
