/*
 * Plain data row for one recorded parameter: its group and parameter GUIDs and descriptions,
 * device address, selection value, image and disabled flag. It has no behaviour of its own.
 */
using System;
using System.Drawing;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel
{
    public class RecordedParametersItem
    {
        public const string SelectAllText = "(Select All)";

        public string ParmGroupDesc { get; set; }
        public Int16 Selection { get; set; }
        public Image Bitmap { get; set; }
        public string ParameterDesc { get; set; }
        public string Info { get; set; }
        public Byte Address { get; set; }
        public Guid ParmGroupGuid { get; set; }
        public Guid ParmGuid { get; set; }
        public bool IsDisabled { get; set; }
   }
}
