/*
 * Holds one row of the signal lookup resource as plain properties, filled column by column by
 * VectorCANData and stored in its dictionary under Key.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public class VectorCANRawItem
    {
        public string Name { get; set; }
        public string ValueType { get; set; }
        public double InitialValue { get; set; }
        public double Factor { get; set; }
        public int Offset { get; set; }
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public string Unit { get; set; }
        public string Message { get; set; }
        public int CycleTime { get; set; }
        public int MessageType { get; set; }
        public int Key { get; set; }
    }//end VectorCANRawItem
}
