/*
 * Holds the details of one protocol: text fields plus a list of speed strings, which starts empty.
 */
using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Framework.Utility.RP1210
{
    public class ProtocolInfo
    {
        public String ProtocolString { get; set; }
        public String ProtocolDescription { get; set; }
        public List<string> ProtocolSpeed { get; set; }
        public String ProtocolParams { get; set; }

        public ProtocolInfo()
        {
            // Only ProtocolSpeed is set here, so the three string properties start as null.
            ProtocolSpeed = new List<string>();
        }
    }
}
