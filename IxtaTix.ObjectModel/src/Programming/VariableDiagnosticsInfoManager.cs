using System.Collections.Generic;
using System;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;

namespace IxtaTix.ObjectModel.Programming;

public class VariableDiagnosticsInfoManager
{
    /// <summary>
    /// Keyed by variable ordinal, which is the index carried in each diagnostic record.
    /// </summary>
    Dictionary<int, Variable> variableDictionary = new Dictionary<int, Variable>();

    public VariableDiagnosticsInfoManager()
    {

    }


    /// <summary>
    /// Must run before UpdateVariables; records whose ordinal is absent here are silently skipped.
    /// Later duplicates of an ordinal overwrite earlier ones.
    /// </summary>
    public void Initialize()
    {
        foreach (var variable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
        {
            variableDictionary[variable.Ordinal] = variable;
        }
    }


    // The format of the data array here is:
    // UInt16 valid
    // UInt16 index
    // Double value
    //  repeat the above 3 items (12 bytes) for each variable whose value is returned
    // Return value is true if the device is the correct configuration id (ConfigID).
    // If not found, return false.
    //
    public bool UpdateVariables(GetDataMessageReceipt getDataMessageReceipt)
    {
        if (getDataMessageReceipt != null && getDataMessageReceipt.Data != null)
        {
            // Each record is 12 bytes: 2 valid, 2 index, 8 value. A trailing partial record makes
            // BitConverter throw ArgumentException.
            for (int i = 0; i < getDataMessageReceipt.Data.Length; i += 12)
            {
                // Only a valid field equal to exactly 1 counts as valid; any other value marks the
                // reading invalid.
                bool isValid = BitConverter.ToInt16(getDataMessageReceipt.Data, i) == 1;
                int index = BitConverter.ToInt16(getDataMessageReceipt.Data, i + 2);
                double value = BitConverter.ToDouble(getDataMessageReceipt.Data, i + 4);
                double hash = 0;

                // With no configuration identifier the expected hash stays 0, so the index 0
                // record must then carry a value of 0.
                if (!string.IsNullOrEmpty(ConfigurationService.CurrentConfiguration.ConfigurationIdentifier))
                {
                    hash = Convert.ToDouble(IxtaTix.Core.Framework.HashCode32.GetHashCode32(ConfigurationService.CurrentConfiguration.ConfigurationIdentifier));
                }                
                
                // Index 0 carries the configuration hash. The value is truncated to int before
                // comparing, so 12345.9 matches a hash of 12345. A mismatch stops processing, and
                // records already applied before it stay applied.
                if(index == 0 && (int)value != hash)
                {
                    return false;
                }

                Variable targetVariable;
                if(variableDictionary.TryGetValue(index, out targetVariable))
                {
                    targetVariable.PushDiagnosticsValue(isValid, value);
                }
            }
        }
        // Null receipts or null data also return true, as does any batch with no index 0 record.
        return true;
    }
}
