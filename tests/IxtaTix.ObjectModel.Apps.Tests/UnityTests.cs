using System.IO;
using System.Linq;
using System.Reflection;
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
            Assert.Equal((7, 2, 4, 250), ((int)input.IOValueID, (int)input.Mode, (int)input.AverageCount, (int)input.SampleRate));
        }

        [Fact]
        public void AnObjectReplyReadsBackWithItsInput()
        {
            var bytes = new UnitySerializer().SerializeEntity(Response()).ToArray();

            Assert.Equal(UnityObjectResponse.UnityObjectQueryResponseClass.UnityTypeID, bytes[0]);
            AssertSameInput(new UnitySerializer().DeserializeEntity<UnityObjectResponse>(new MemoryStream(bytes)));
        }

        [Fact]
        public void AReplySentInTwoSegmentsIsJoinedAgain()
        {
            // The node sends the reply as segment 1 of 2 (type, index and count first) and then
            // segment 2 (the same 5-byte head and the rest of the data), as the conduits receive them.
            var response = Response();
            response.SegmentCount = 2;
            var bytes = new UnitySerializer().SerializeEntity(response).ToArray();
            int cut = bytes.Length / 2;
            var second = bytes.Take(5).Concat(bytes.Skip(cut)).ToArray();
            second[1] = 2;

            // The conduits call these internal members of UnitySerializer for each datagram.
            var accumulator = new UnitySerializer();
            var accumulate = typeof(UnitySerializer).GetMethod("AccumulateMultiSegmentMessage", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var segment in new[] { bytes.Take(cut).ToArray(), second })
            {
                var partial = (UnityObjectResponse)accumulate.Invoke(accumulator, new object[] { new MemoryStream(segment) { Position = 1 } });
                Assert.Equal(segment[1], partial.CurrentSegment);
            }
            var joined = (UnityObjectResponse)typeof(UnitySerializer).GetMethod("GetMultiSegmentResult", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(accumulator, null);

            AssertSameInput(joined);
        }
    }
}
