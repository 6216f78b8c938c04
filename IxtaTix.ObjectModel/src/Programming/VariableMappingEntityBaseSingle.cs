/*
 * Mapping entity that exposes its mapped variable's InitialValue as DefaultValue.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming;

[EntityMap(Class = nameof(VariableMappingEntityBaseSingleClass))]
public class VariableMappingEntityBaseSingle : VariableMappingEntityBase
{
    public static readonly EntityClass VariableMappingEntityBaseSingleClass = new EntityClass("VariableMappingEntityBaseSingle");
 
    public double DefaultValue
    {
        get
        { 
            // Reads through to the variable found from MappedVariable; with no mapped variable it
            // reports 0.
            Variable v = Variable.FindVariable(MappedVariable);
            if(v != null)
            {
                return v.InitialValue;
            }
            return 0;
        }
        set
        {
            // Writes straight into the mapped variable; with nothing mapped the value is
            // discarded.
            Variable v = Variable.FindVariable(MappedVariable);
            if(v != null)
            {
                v.InitialValue = value;
            }
        }
    }
}
