/*
 * Formats a byte count as a short readable string in 1024-based units.
 */
using System;

namespace LanbeTro.Core.Framework
{
    public class ByteSizes
    {
        public static string BytesToString(long byteCount)
        {
            string[] suf = { " B", " KB", " MB", " GB", " TB", " PB", " EB" }; //Longs run out around EB
            if (byteCount == 0)
                return "0" + suf[0];
            long bytes = Math.Abs(byteCount);
            // The floor of the base-1024 log picks the unit; 1536 gives place 1 and prints 1.5 KB.
            int place = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
            double num = Math.Round(bytes / Math.Pow(1024, place), 1);
            return (Math.Sign(byteCount) * num).ToString() + suf[place];
        }
    }
}
