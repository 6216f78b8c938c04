/*
 * Modbus mapping settings: word order, direction, register bit, data order, data type, register
 * type, and a flags set of unsupported function codes.
 */
using System;

using Newtonsoft.Json;

using IxtaTix.ObjectModel;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public enum ModbusDeviceWordOrder
    {
        MSW_LSW,
        LSW_MSW,
    }

    public enum ModbusMappingDirection
    {
        None,
        Read,
        Write
    }

    public enum ModbusRegisterBitNumber
    {
        /// <summary>
        /// All is -1, set apart from the bit numbers 0 to 15 that follow it in order.
        /// </summary>
        All = -1,

        Zero = 0,
        One,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
        Ten,
        Eleven,
        Twelve,
        Thirteen,
        Fourteen,
        Fifteen
    }

    public enum ModbusRegisterDataOrder
    {
        LittleEndian,
        BigEndian,
        WordSwap
    }

    public enum ModbusRegisterDataType
    {
        None,
        Short,
        UShort,
        Long,
        ULong,
        Float,
        Bool
    }

    /// <summary>
    /// Register type values skip 2: InputRegister is 3 and HoldingRegister is 4, with None at -1.
    /// </summary>
    public enum ModbusRegisterType
    {
        None = -1,
        Coil = 0,
        DiscreteInput = 1,
        InputRegister = 3,
        HoldingRegister = 4
    }

    /// <summary>
    /// Each unsupported code is its own bit, so Code06 | Code16 is 1 | 2 = 3.
    /// </summary>
    [Flags]
    public enum UnsupportedFunctionCodes
    {
        None = 0,
        Code06 = 1 << 0,
        Code16 = 1 << 1,
        Code05 = 1 << 2,
        Code15 = 1 << 3
    }
}
