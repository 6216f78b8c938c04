/*
 * Protobuf message carrying a brightness percentage and whether the new level should be saved.
 * Persist is backed by a nullable field, so an unset value reads as false.
 */
using ProtoBuf;

namespace Ahsoka.Services.System
{
    [ProtoContract]
    public class BrightnessInfo : IExtensible
    {
        private IExtension __pbn__extensionData;

        public BrightnessInfo()
        {

            // Setting Persist here makes the backing field non-null. ShouldSerializePersist then
            // returns true until ResetPersist clears it.
            this.Persist = true;
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = "percentage")]
        public int Percentage { get; set; }

        [ProtoMember(2, Name = "persist")]
        public bool Persist
        {
            get => __pbn__Persist ?? false;
            set => __pbn__Persist = value;
        }
        public bool ShouldSerializePersist() => __pbn__Persist != null;
        public void ResetPersist() => __pbn__Persist = null;
        private bool? __pbn__Persist;
    }
}
