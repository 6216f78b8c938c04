/*
 * Round-trip tests for UnitySerializer. A UnityObjectResponse wrapping an entity is serialized to
 * bytes, then read back from a MemoryStream, and the entity's type and fields are compared with
 * those sent. Configs.Start runs before each test builds its objects.
 */
using System.IO;
using IxtaTix.ObjectModel.Unity.UnityData;
using IxtaTix.ObjectModel.Unity.UnityHeaders;

namespace IxtaTix.ObjectModel.Apps.Tests
{
    public class UnityTests
    {
        static UnityObjectResponse Response()
        {
            Configs.Start();
            return new UnityObjectResponse
            {
                UnityEntity = new UnityAnalogInput { IOValueID = 7, Mode = 2, AverageCount = 4, SampleRate = 250 },
            };
        }

        static void AssertSameInput(UnityObjectResponse read)
        {
            var input = Assert.IsType<UnityAnalogInput>(read.UnityEntity);
            // The fields are cast to int so the four values can be compared as one tuple, whatever
            // their declared types are.
            Assert.Equal((7, 2, 4, 250), ((int)input.IOValueID, (int)input.Mode, (int)input.AverageCount, (int)input.SampleRate));
        }

        [Fact]
        public void AnObjectReplyReadsBackWithItsInput()
        {
            var bytes = new UnitySerializer().SerializeEntity(Response()).ToArray();

            // The first byte written is the type ID of the response class.
            Assert.Equal(UnityObjectResponse.UnityObjectQueryResponseClass.UnityTypeID, bytes[0]);
            AssertSameInput(new UnitySerializer().DeserializeEntity<UnityObjectResponse>(new MemoryStream(bytes)));
        }

        [Fact]
        public void AModbusTransmittersByteEnumsReadBackInPlace()
        {
            Configs.Start();
            // Both enum fields are non-default values, so reading them from the wrong place would
            // be caught.
            var sent = new UnityObjectResponse { UnityEntity = new UnityMODBUSTransmitter { Description = "Pump", TableTypeEnum = ModbusTableTypeEnum.HoldingRegisters, TableDataType = ModbusTableDataTypeEnum.Float } };
            var bytes = new UnitySerializer().SerializeEntity(sent).ToArray();

            var read = Assert.IsType<UnityMODBUSTransmitter>(new UnitySerializer().DeserializeEntity<UnityObjectResponse>(new MemoryStream(bytes)).UnityEntity);
            Assert.Equal((ModbusTableTypeEnum.HoldingRegisters, ModbusTableDataTypeEnum.Float), (read.TableTypeEnum, read.TableDataType));
        }
    }
}
