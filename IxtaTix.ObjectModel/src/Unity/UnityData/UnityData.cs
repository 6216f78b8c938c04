/*
 * Declares byte-sized enums for Modbus table kinds, Modbus data types and protocol address types,
 * an Int16-based data type enum, and IUnityDataProvider, which only exposes a read-only
 * Description.
 */
using System;

namespace IxtaTix.ObjectModel.Unity.UnityData
{
    public enum ModbusTableTypeEnum : byte
    {
        DescretesInput = 0,           // Read - Only 1 - Bit Inputs
        Coils = 1,                // Read – Write 1 - Bit Outputs
        InputRegisters = 2,       // Read - Only 16 - Bit Registers
        HoldingRegisters = 3,      // Read – Write 16 - Bit Registers
    }

    public enum ModbusTableDataTypeEnum : byte
    {
        None = 0,
        Short = 1,
        UShort = 2,
        Long = 3,
        ULong = 4,
        Float = 5,
        Bool = 6,
    }

    public enum UnityProtocolAddressTypeEnum : byte
    {
        CAN = 0,
        MODBUS = 1,
        TCPIP = 2
    }

    /// <summary>
    /// Integer32 at 0 through CharArray at 6 use the same numbers as the protobuf ListDataType, so
    /// values carry over between the two by number.
    /// </summary>
    public enum UnityDataTypeEnum : Int16
    {
        Integer32 = 0,
        Float = 1,
        Double = 2,
        Bool = 3,
        Integer16 = 4,
        Integer8 = 5,
        CharArray = 6,
    }

    public interface IUnityDataProvider
    {
        String Description { get; }
    }
}
