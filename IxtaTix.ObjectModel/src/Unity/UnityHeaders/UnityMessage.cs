/*
 * Abstract base for Unity request messages. It names every instance "UnityMessage" through Message
 * and serializes itself with a new UnitySerializer. It also offers a helper that derived static
 * constructors call on their own EntityClass.
 */
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using System.IO;

namespace IxtaTix.ObjectModel.Unity.UnityHeaders
{
    public abstract class UnityMessage :Message
    {
        public UnityMessage()
            : base("UnityMessage")
        {

        }
        public virtual Stream GetMessageStream()
        {
            var serializer = new UnitySerializer();
            // The returned MemoryStream is left positioned at its end, so a reader must seek back
            // to 0 before reading it.
            return serializer.SerializeEntity(this);
        }

        public static void RemoveEntityProperties(EntityClass entityClass)
        {
            entityClass.AddPropertyFilterProperty(EntityBase.GuidProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
            entityClass.AddPropertyFilterProperty(Message.NameProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        }
    }
}
