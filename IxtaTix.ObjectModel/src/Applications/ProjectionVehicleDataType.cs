/*
 * ProjectionVehicleDataItem resolves the String kind against reserved strings and the other kinds
 * against variables.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum ProjectionVehicleDataType : int
    {
        Boolean = 0x00,
        Numeric = 0x01,
        String = 0x02
    }
}
