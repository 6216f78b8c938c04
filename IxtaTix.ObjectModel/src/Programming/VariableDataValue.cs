/*
 * Holds one indexed numeric value together with a flag marking it valid.
 */
namespace IxtaTix.ObjectModel.Programming;

public class VariableDataValue
{
    public bool IsValid { get; set; }

    public double Value { get; set; }

    public int Index { get; set; }

    public VariableDataValue()
    {
    }
}
