/*
 * Writes a reserved string reference as an int string ID from the serializer's strings cache.
 * GetObjectId finds the configured reserved string whose GUID string equals the stored value and
 * returns its string's ID, or 0 when none matches. GetByteValue writes the value returned by
 * GetValue as four bytes.
 */
using System;
using System.Linq;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.Structures;

namespace IxtaTix.ObjectModel.Framework
{
    public class ReservedStringProperty:EntityPointerProperty
    {
        public override bool IsObjectPointer
        {
            get
            {
                return false;
            }
        }

        public ReservedStringProperty(int ordinal, string propertyName):base(ordinal, propertyName)
        {
        }


        protected override int GetObjectId(EntityDataSerializer serializer, string value)
        {
            if (serializer == null)
                throw new ArgumentNullException("serializer");

            StringsList cache = serializer.GetStringsCache();

            ReservedString reservedString = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(item => item.GuidAsString == value).FirstOrDefault();

            if (reservedString != null)            
                return cache.GetStringID(reservedString.StringInstance);
            
            // 0 covers both an unknown GUID and a null or empty value, since no reserved string
            // matches either.
            return 0;
        }

        public override byte[] GetByteValue(EntityDataSerializer serializer, EntityBase entity)
        {
            // The cast requires GetValue to return a boxed int. Any other type throws
            // InvalidCastException.
            byte[] bytes = BitConverter.GetBytes((int)GetValue(entity, serializer));

            return bytes;
        }
    }
}
