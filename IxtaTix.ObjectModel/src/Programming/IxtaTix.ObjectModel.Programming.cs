/*
 * Defines the enumerations for expression constants, timer kinds, variable storage types and how
 * far a variable's value persists.
 */
using System;

using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming
{
    #region Enums

    public enum DefaultExpressionConstants
    {
        False,
        True
    }

    public enum TimerType
    {
        OneShot,
        Recurring
    }

    /// <summary>
    /// Values step by 4, from 4 to 24, and are not sequential.
    /// </summary>
    public enum VariableDataType : int
    {
        Double = 4,
        Float = 8,
        Int32 = 12,
        Int16 = 16,
        Int8 = 20,
        Uint = 24
    }

    public enum VariablePersistance
    {
        /// <summary>
        /// DoNotSave is 0, so a default value keeps nothing.
        /// </summary>
        DoNotSave = 0,
        SurvivesPowerCycle = 1,
        SurvivesUpgrade = 2
    }

    #endregion Enums
}
