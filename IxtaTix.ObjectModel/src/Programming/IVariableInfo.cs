namespace IxtaTix.ObjectModel.Programming
{
    /// <summary>
    /// Many types of programming Items require specific information to be 
    /// exposed as a standard interface
    /// </summary>
    public interface IVariableInfo
    {
        //encapsulates the storage type
        object StaticSimulationValue { get; set; }
        //provides a human readable description of the system variable value
        string SimulationValueDescription { get; }
        //returns the string description of the storage type
        string SimulationDataType { get; }
        //a uniquename that identifies this variable
        string NameIdentifier { get; }
        //the simple name of the variable that will be visible to the user
        string Name { get; }
    }
}
