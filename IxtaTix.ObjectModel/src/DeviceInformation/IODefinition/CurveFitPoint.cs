/*
 * A curve-fit sample as a float X,Y pair, ordered by X alone so lists of points sort by input
 * value.
 */
using System;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class CurveFitPoint : IComparable
    {
        public float X { get; set; }
        public float Y { get; set; }
        public int CompareTo(object obj)
        {
            return this.X.CompareTo(((CurveFitPoint)obj).X);
        }
    }
}
