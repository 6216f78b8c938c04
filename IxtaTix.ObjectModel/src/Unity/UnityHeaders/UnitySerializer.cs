/*
 * Converts Unity entities to and from bytes in BitConverter's byte order, and splits or rejoins
 * messages that exceed a size limit. SerializeEntity writes the top entity, then drains a context
 * queue of nested UnityEntityBase objects into a second stream, patches their 4-byte offsets and
 * appends that stream. Each entity starts with a type ID, then has fixed-width values and 4-byte
 * offsets for variable strings and byte arrays. UnityEntityBase types are followed by the
 * length-prefixed blocks those offsets point to. DeserializeEntity reverses this through
 * UnityDeserializeEntity, keyed by start position. The segment helpers share accumulatedStreams,
 * so one instance must receive every segment before GetMultiSegmentResult is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using IxtaTix.ObjectModel.Unity.UnityData;
using System.Xml.Serialization;
using System.Diagnostics;

namespace IxtaTix.ObjectModel.Unity.UnityHeaders
{
    public class UnitySerializer : IEntitySerializer
    {
        /// <summary>
        /// The context is created per call, so queued objects and recorded offsets never carry over
        /// between calls; the stream comes back positioned at its end.
        /// </summary>
        public MemoryStream SerializeEntity(EntityBase unityMessage)
        {
            var context = new UnitySerializeContext();
            var mainMemStream = new MemoryStream();
            UnitySerializeEntity(unityMessage,mainMemStream,context);

            var objectQueueStream = new MemoryStream();
            
            // Writing a queued object can enqueue its own nested objects onto the same queue, so
            // this loop also walks deeper levels, breadth first.
            while (context.ObjectQueue.Count>0) {
                var aUnityMsg = context.ObjectQueue.Dequeue();
                UnitySerializeEntity(aUnityMsg, objectQueueStream,context);
            }

            // Only placeholders whose target object was written, and so has an entry in
            // ObjectIndexes, are patched; the rest keep -1. The offsets written here are positions
            // counted from the start of objectQueueStream.
            foreach (var theObject in context.IndexesToUpdate.Where(x => context.ObjectIndexes.ContainsKey(x.Value)))
            {
                //write the other blocks
                objectQueueStream.Seek(theObject.Key, SeekOrigin.Begin);
                objectQueueStream.Write(BitConverter.GetBytes(context.ObjectIndexes[theObject.Value]), 0, 4);
            }
           
            // The queued objects go after the top entity, so the result is the top entity followed
            // by every nested object in queue order.
            mainMemStream.Write(objectQueueStream.ToArray(), 0, (int) objectQueueStream.Length);
            return mainMemStream;
        }

        /// <summary>
        /// Writes one entity at the stream's current position. String and byte-array blocks are
        /// tracked in local collections, so their offsets are resolved before returning, while
        /// offsets of nested entities are left in the shared context for SerializeEntity.
        /// </summary>
        private void UnitySerializeEntity(EntityBase unityMessage, MemoryStream memStream, UnitySerializeContext context)
        {

            // Kept for the size patch after the properties and for the ObjectIndexes entry.
            var objectStartIndex = (int) memStream.Position;
            var byteObjectIndexes = new Dictionary<List<byte>, int>();
            var byteArrayObjectQueue = new Queue<List<byte>>();
            var byteObjectIndexesToUpdate = new Dictionary<int, List<byte>>();
            var entityClass = EntityClass.GetEntityClass(unityMessage.GetType());
            //Write the entity type to the stream
            if (typeof(UnityMessage).IsAssignableFrom(entityClass.DeclaringType) ||
                typeof(UnityMessageReceipt).IsAssignableFrom(entityClass.DeclaringType))
            {
				// Messages and receipts get a 1-byte type ID, and the cast keeps only the low 8
				// bits. UnityEntityBase types get 2 bytes, matching the 2-byte read
				// UnityDeserializeEntity does for non-header objects.
				memStream.WriteByte((byte)entityClass.UnityTypeID);
            }
            else if (typeof(UnityEntityBase).IsAssignableFrom(entityClass.DeclaringType))
            {
                memStream.Write(BitConverter.GetBytes(entityClass.UnityTypeID), 0, 2);
            }
            else
            {
                // Nothing has been written to the stream for this entity when this throws.
                throw new ApplicationException("Can't serialize non-unity types with Unity Serializer");

            }
            // UnityDeserializeEntity walks the same LargeDeviceFormat collection, so both sides
            // rely on it yielding properties in the same order.
            foreach (var entityProperty in entityClass.GetEntityProperties(SerializerFormats.LargeDeviceFormat).Values)
            {
                if (entityProperty.PropertyType.IsValueType)
                {
                    // Value types go inline at the widths GetValueTypeBytes picks; for example, an
                    // Int16 adds 2 bytes and an Int32 adds 4.
                    var valueBytes = GetValueTypeBytes(((IEntity)unityMessage).GetValue(entityProperty));
                    memStream.Write(valueBytes, 0, valueBytes.Length);
                }
				else if (typeof(UnityEntityBase).IsAssignableFrom(entityProperty.PropertyType))
                {
                    //Write the offset for the object. Queue the object up
                    var theEntityBase = ((IEntity)unityMessage).GetValue(entityProperty) as EntityBase;
                    // The child is queued whatever its Parent is, so SerializeEntity writes it
                    // later into the object stream.
                    context.ObjectQueue.Enqueue(theEntityBase);
                    
                    // A 4-byte -1 placeholder is written only when the child's Parent is a
                    // UnityEntityBase; otherwise the property adds no bytes here. On the reading
                    // side, an owner that is not a UnityEntityBase reads no offset and takes the
                    // current position instead.
                    if (theEntityBase.Parent is UnityEntityBase)
                    {
                        //If this is the root-level object, let the serializer mark where 
                        //this portion goes
                        context.IndexesToUpdate.Add((int)memStream.Position, theEntityBase);
                        byte[] dbyte = BitConverter.GetBytes(-1);
                        memStream.Write(dbyte, 0, dbyte.Length);

                    }
                }
                else if (entityProperty.FixedSizeProperty == 0)
                {
                    //Assuming if there is no fixed size, that the length is variable. Therefore the string or byte[] length prefixed.
                    byte[] propertyBytes = null;
                    // IsAssignableFrom on the declared type means a property typed as object or
                    // Array also takes the byte-array branch.
                    if (entityProperty.PropertyType.IsAssignableFrom(typeof(Byte[])))
                    {
                        propertyBytes = ((IEntity)unityMessage).GetValue(entityProperty) as Byte[];
                    }
                    else if (entityProperty.PropertyType.IsAssignableFrom(typeof(String)))
                    {
                        var strVal = ((IEntity)unityMessage).GetValue(entityProperty) as String;
                        propertyBytes = Encoding.UTF8.GetBytes(strVal);
                    }
                                        
                    //Create a byte array for the object
                    var buffer = new List<byte>();
					
                    // Each block is a 2-byte length followed by the bytes; on a little-endian
                    // machine the string "hello" becomes 05 00 followed by its 5 bytes, 7 bytes in
                    // all.
                    buffer.AddRange(BitConverter.GetBytes((short)propertyBytes.Length));
                    buffer.AddRange(propertyBytes);
                    // The block is held back until all of this entity's properties are written,
                    // and the position of the -1 placeholder below is recorded so the block's real
                    // start can be written over it.
                    byteArrayObjectQueue.Enqueue(buffer);
                    //add an entry to update the index once we know it
                    byteObjectIndexesToUpdate.Add((int)memStream.Position, buffer);
                    byte[] dbyte = BitConverter.GetBytes(-1);
                    memStream.Write(dbyte, 0, dbyte.Length);
                    
                }
                else if(entityProperty.FixedSizeProperty > 0){ //This is a fixed size property 
                    byte[] propertyBytes = null;
                    if (entityProperty.PropertyType.IsAssignableFrom(typeof(Byte[])))
                    {
                        propertyBytes = ((IEntity)unityMessage).GetValue(entityProperty) as Byte[];
                    }
                    else if (entityProperty.PropertyType.IsAssignableFrom(typeof(String)))
                    {
                        var strVal = ((IEntity)unityMessage).GetValue(entityProperty) as String;
                        propertyBytes = Encoding.UTF8.GetBytes(strVal);
                    }
                    // Longer values are cut and shorter ones are zero-padded, so the field always
                    // takes exactly FixedSizeProperty bytes; with a size of 8, "ABC" is written as
                    // its 3 bytes plus five zeros.
                    if (propertyBytes.Length >= entityProperty.FixedSizeProperty)
                        memStream.Write(propertyBytes, 0, entityProperty.FixedSizeProperty);
                    else{
                        memStream.Write(propertyBytes, 0, propertyBytes.Length);
                        //pad with 0's to the fixed size
                        for (int i = propertyBytes.Length; i < entityProperty.FixedSizeProperty; i++)
                            memStream.WriteByte(0);
                    }
                }
                else
                {
                    // Reached only when FixedSizeProperty is negative for a property that is
                    // neither a value type nor a UnityEntityBase.
                    throw new ApplicationException("The property type of "+entityProperty.PropertyName+" is not a supported  type for unity");
                }
               
            }
            //We've updated all the byte arrays and strings for the entity. Mark how long the unity entity is, and add it to the objectIndexes dictionary
            if (typeof(UnityEntityBase).IsAssignableFrom(entityClass.DeclaringType))
            {
                // Only UnityEntityBase objects get an ObjectIndexes entry and have their held-back
                // blocks written; for messages and receipts the blocks are not written and their
                // placeholders stay -1.
                context.ObjectIndexes.Add(unityMessage, objectStartIndex);
                var startIndex = objectStartIndex;
                while (byteArrayObjectQueue.Count > 0)
                {
                    var aByteObject = byteArrayObjectQueue.Dequeue();
                    // Blocks are keyed by their List instance, which compares by reference, so two
                    // blocks with equal bytes still get separate entries.
                    objectStartIndex = (int)memStream.Position;
                    byteObjectIndexes.Add(aByteObject, objectStartIndex);
                    memStream.Write(aByteObject.ToArray(), 0, aByteObject.Count);
                }
                var currentPosition = (int)memStream.Position;
				
                // Overwrites the two bytes after the 2-byte type ID with the entity's total size,
                // fixed part plus blocks; for an entity starting at 10 and ending at 40, 30 goes
                // into bytes 12 and 13.
                memStream.Seek(startIndex+2, SeekOrigin.Begin);
                memStream.Write(BitConverter.GetBytes((short)currentPosition - startIndex), 0, 2);
                //now, prepare the data which contains the offsets for the byte objects 

                foreach (var theByteObject in byteObjectIndexesToUpdate.Where(x => byteObjectIndexes.ContainsKey(x.Value)))
                {
                    //write the other blocks
                    memStream.Seek(theByteObject.Key, SeekOrigin.Begin);
                    // Block offsets are absolute positions in memStream, so for queued objects
                    // they count from the start of objectQueueStream.
                    memStream.Write(BitConverter.GetBytes(byteObjectIndexes[theByteObject.Value]), 0, 4);
                }
                // Returns to the end so the next entity is appended after the blocks, not written
                // over them.
                memStream.Seek(0, SeekOrigin.End);
            }
        }
		
		/// <summary>
		/// Needs a MemoryStream, since the trailing-data step casts the stream to one; the entity
		/// at index 0 is read as a header with a 1-byte type ID.
		/// </summary>
		public T DeserializeEntity<T>(Stream stream) where T: EntityBase{
			
			//let's start by setting up the dictionaries
			UnityDeserializeContext deSerializeObject = new UnityDeserializeContext();
            var startIndex = 0;
			UnityDeserializeEntity(stream, startIndex, deSerializeObject, true);
            //One last check. If we have a UnityEntityBase object as a property, there could be refreshed binary data for that as well.
            var completedEntity = deSerializeObject.CompletedEntities[0];
            // Runs only when more than two bytes remain after the top entity's fixed part.
            if (stream.Position + 2 < stream.Length)  
            {
                var memStream = new MemoryStream();
                byte[] streamData = ((MemoryStream)stream).ToArray();
                //if the entity has a refreshed UnityEntityBase section, let's read it in one by one.
               
                if (streamData[1] != 0xFF)
                {
                    // The bytes after the top entity are copied into a fresh stream, so offsets
                    // inside them are read as counting from 0 in that stream.
                    memStream.Write(streamData, (int)stream.Position, (int)stream.Length-(int)stream.Position);
                    // The property from the first IndexesToUpdate entry receives the rebuilt
                    // object; First throws if no offset was recorded while the top entity was
                    // read.
                    var entityProperty = deSerializeObject.IndexesToUpdate.First().Value.Value;
                    deSerializeObject = new UnityDeserializeContext ();
                    // A new context starts at index 0, where the first nested object begins in the
                    // copied bytes.
                    deSerializeObject.IndexesToDeserialize.Enqueue(0);

                    // Reading one object can enqueue further offsets, so the loop runs until none
                    // remain.
                    while(deSerializeObject.IndexesToDeserialize.Count >0){
                        var nextIndexToDeserialize = deSerializeObject.IndexesToDeserialize.Dequeue();
                        this.UnityDeserializeEntity(memStream, nextIndexToDeserialize, deSerializeObject, false);
                    }
                    // Children are linked to their owners only after every object exists; offsets
                    // that produced no entity are skipped.
                    foreach (var completedIndex in deSerializeObject.IndexesToUpdate)
                    {
                        if (deSerializeObject.CompletedEntities.ContainsKey(completedIndex.Key))
                            ((IEntity)completedIndex.Value.Key).SetValue(completedIndex.Value.Value, deSerializeObject.CompletedEntities[completedIndex.Key], false);
                    }
                    // The object read at position 0 replaces the property value on the top entity.
                    var newEntity = deSerializeObject.CompletedEntities[0];
                    ((IEntity)completedEntity).SetValue(entityProperty, newEntity, false);
                }
                
            }

			// The as cast gives null when the top entity is not a T.
			return completedEntity as T;
		}
		
		/// <summary>
		/// Reads one entity starting at index and stores it in context.CompletedEntities under that
		/// index; nested objects are only recorded, not read.
		/// </summary>
		private void UnityDeserializeEntity(Stream stream, int index, UnityDeserializeContext context, bool isHeader)
		{
            stream.Seek(index, SeekOrigin.Begin);
            var docType = 0;

            // Header entities carry a 1-byte type ID, nested ones a 2-byte ID.
            if (isHeader)
                docType = stream.ReadByte();
            else {
                var buffer = new byte[2];
                stream.Read(buffer, 0, 2);
                docType = BitConverter.ToInt16(buffer, 0);
                // A nested ID below 255 ends the read without adding an entity, so that offset
                // stays out of CompletedEntities and its owner's property is never set.
                if (docType < 255)
                    return;
            }

            //we will determine how much to read, based on type parameters from the document

            //Read the type of document from the stream
            var theEntityClass = EntityClass.AllEntityClasses().FirstOrDefault(x => x.UnityTypeID == docType);

			
			// The first registered EntityClass with this UnityTypeID wins; no match, or a class
			// outside messages, receipts and UnityEntityBase, throws.
			if (theEntityClass == null 
                || (!typeof(UnityMessage).IsAssignableFrom(theEntityClass.DeclaringType)
				&& !typeof(UnityMessageReceipt).IsAssignableFrom(theEntityClass.DeclaringType) && !typeof(UnityEntityBase).IsAssignableFrom(theEntityClass.DeclaringType)))
			{
				throw new ApplicationException("Can't serialize non-unity types with Unity Serializer");

			}
			
			// The entity is created through ClassLoader, then filled by walking the same property
			// collection the serializer writes from.
			var theEntity = ClassLoader.CreateType(theEntityClass.DeclaringType) as EntityBase;
            
			foreach (var entityProperty in theEntityClass.GetEntityProperties(SerializerFormats.LargeDeviceFormat).Values)
			{
				// GetValueForBytes picks the width from the property type and advances the stream
				// by that many bytes.
				if (entityProperty.PropertyType.IsValueType)
				{
                   ((IEntity)theEntity).SetValue(entityProperty, GetValueForBytes(stream, entityProperty), false);
                }
                else if (typeof(UnityEntityBase).IsAssignableFrom(entityProperty.PropertyType))
                {
                    // find out where to read it from
                    var dOffsetIndex = 0;
                    // Only an owner that is itself a UnityEntityBase carries a 4-byte offset; -1
                    // means no child, and any other value must lie inside the stream.
                    if (theEntity is UnityEntityBase)
                    {
                        var bOffset = new byte[4];
                        stream.Read(bOffset, 0, 4);
                        dOffsetIndex = BitConverter.ToInt32(bOffset, 0);
                        if (dOffsetIndex != -1 && (dOffsetIndex < 0 || dOffsetIndex >= stream.Length))
                            throw new ApplicationException("The offset of " + entityProperty.PropertyName + " lies outside the unity message");
                    }
                    else
                    {
                        // For messages and receipts no bytes are read; the child is taken to start
                        // at the current position.
                        dOffsetIndex = (int)stream.Position;
                    }

                    if (dOffsetIndex != -1)
                    {
                        // Owner and property are recorded under the child's offset, so the child
                        // can be assigned once it has been read.
                        context.IndexesToUpdate.Add(dOffsetIndex, new KeyValuePair<EntityBase, EntityProperty>(theEntity, entityProperty));
                        // An offset that has already been read is not queued again, so a child
                        // reached by the same offset is read only once.
                        if (!context.CompletedEntities.ContainsKey(dOffsetIndex))
                        {
                            context.IndexesToDeserialize.Enqueue(dOffsetIndex);
                        }

                        //else if already deserialized set it below later
                    }

                    //we will process the offset of the sub-object at the end
                 }
                //had to put the variable size check first, because most of the time we don't know
                //what the len of the string will be so the default size will be zero
                else if (entityProperty.FixedSizeProperty == 0)
                {
                  
                    //We should get the offset for our array
                    var arrayOffset = new byte[4];
                    stream.Read(arrayOffset, 0, 4);
                    var nOffsetIndex = BitConverter.ToInt32(arrayOffset, 0);
                    // The offset must leave room for the 2-byte length prefix.
                    if (nOffsetIndex < 0 || nOffsetIndex > stream.Length - 2)
                        throw new ApplicationException("The offset of " + entityProperty.PropertyName + " lies outside the unity message");
                    // The position after the offset is saved so the following properties continue
                    // from there once the block has been read.
                    var startIndex = (int)stream.Position;
                    //find where we can read the array byte len
                    stream.Seek(nOffsetIndex, SeekOrigin.Begin);
                    var arrayLenBytes = new byte[2];
                    stream.Read(arrayLenBytes, 0, 2);
                    var arrayLen = BitConverter.ToInt16(arrayLenBytes, 0);
                    // The length must fit in the bytes after the prefix; a length of 0 gives an
                    // empty array or string.
                    if (arrayLen < 0 || arrayLen > stream.Length - stream.Position)
                        throw new ApplicationException("The length of " + entityProperty.PropertyName + " lies outside the unity message");
                    var arrayPropBytes = new byte[arrayLen];
                    stream.Read(arrayPropBytes, 0, arrayLen);
                    if (entityProperty.PropertyType.IsAssignableFrom(typeof(Byte[])))
                    {
                       ((IEntity)theEntity).SetValue(entityProperty, arrayPropBytes, false);
                       
                    }
                    else if (entityProperty.PropertyType.IsAssignableFrom(typeof(String)))
                    {
                       // Trim removes NULs at both ends, including any padding.
                       var strArray = Encoding.UTF8.GetString(arrayPropBytes).Trim('\0');
                       ((IEntity)theEntity).SetValue(entityProperty, strArray, false);
                       
                    }
                   //move back into place
                    stream.Seek(startIndex, SeekOrigin.Begin);
                } //the easy case: known value property length
                else if(entityProperty.FixedSizeProperty > 0)
                {                 
                    // Fixed-size fields are read inline at exactly FixedSizeProperty bytes;
                    // strings then have their zero padding trimmed.
                    if (entityProperty.PropertyType.IsAssignableFrom(typeof(Byte[])))
                    {
                        var arrayPropertyBytes = new byte[entityProperty.FixedSizeProperty];
                        stream.Read(arrayPropertyBytes, 0, entityProperty.FixedSizeProperty);
                        ((IEntity)theEntity).SetValue(entityProperty, arrayPropertyBytes, false);
                    }
                    else if (entityProperty.PropertyType.IsAssignableFrom(typeof(String)) && entityProperty.FixedSizeProperty > 0)
                    {
                        var stringBytes = new byte[entityProperty.FixedSizeProperty];
                        stream.Read(stringBytes, 0, entityProperty.FixedSizeProperty);
                        var stringVal = Encoding.UTF8.GetString(stringBytes).Trim('\0');
                        ((IEntity)theEntity).SetValue(entityProperty, stringVal, false);
                        
                    }
                    //else we aren't going to even deserialize this field is the array size specified isn't right 
                }

            }

            // Keying by start index lets DeserializeEntity and the IndexesToUpdate pass match
            // children to owners.
            context.CompletedEntities.Add(index, theEntity);
            
		}
        /// <summary>
        /// This method is a basic look up to convert values into byte arrays consistent with the conversion method below
        /// </summary>
        public byte[] GetValueTypeBytes(Object value)
        {
            // Widths: Int32, UInt32 and Single take 4 bytes, Int16 takes 2, Boolean and Byte take 1, and
            // Double, Int64 and UInt64 take 8. Any other type returns null.
            if (value.GetType() == typeof(Int32))
                return BitConverter.GetBytes((Int32)value);
            else if (value.GetType() == typeof(UInt32))
                return BitConverter.GetBytes((UInt32)value);
            else if (value.GetType() == typeof(Int16))
                return BitConverter.GetBytes((Int16)value);
            else if (value.GetType() == typeof(Boolean))
                return new Byte[] { Convert.ToByte((Boolean)value) };
            else if (value.GetType() == typeof(Byte))
                return new Byte[] { (Byte)value };
            else if (value.GetType() == typeof(Double))
                return BitConverter.GetBytes((Double)value);
            else if (value.GetType() == typeof(Int64))
                return BitConverter.GetBytes((Int64)value);
            else if (value.GetType() == typeof(Single))
                return BitConverter.GetBytes((Single)value);
            else if (value.GetType() == typeof(UInt64))
                return BitConverter.GetBytes((UInt64)value);
            else if (typeof(Enum).IsAssignableFrom(value.GetType()))
            {
                // Enum width follows the underlying type: 1-byte enums are written as 1 byte,
                // 2-byte enums as Int16 and all others as Int32.
                var underlyingType = Enum.GetUnderlyingType(value.GetType());
                var sizeOfEnum = Marshal.SizeOf(underlyingType);
                if (sizeOfEnum == 1)
                    return new Byte[] { (Byte)value };
                else if (sizeOfEnum == 2)
                    return BitConverter.GetBytes((Int16)value);
                else
                    return BitConverter.GetBytes((Int32)value);
            }
            return null;
        }
        /// <summary>
        /// Reads into an 8-byte buffer that starts zeroed, at the same widths GetValueTypeBytes
        /// writes; for any other type it reads nothing and returns null.
        /// </summary>
        public object GetValueForBytes(Stream stream, EntityProperty prop)
        {
			byte[] valueArray = new byte[8];
            if (prop.PropertyType == typeof(Int32))
            {
				stream.Read(valueArray, 0, 4);
                return BitConverter.ToInt32(valueArray, 0);
            }
            else if (prop.PropertyType == typeof(UInt32))
            {
                stream.Read(valueArray, 0, 4);
                return BitConverter.ToUInt32(valueArray, 0);
            }
            else if (prop.PropertyType == typeof(Int16))
            {
                stream.Read(valueArray, 0, 2);
                return BitConverter.ToInt16(valueArray, 0);
            }
            else if (prop.PropertyType == typeof(Boolean))
            {
				stream.Read(valueArray, 0, 1);
                // ToBoolean returns true for any nonzero byte.
                return BitConverter.ToBoolean(valueArray, 0);
            }
            else if (prop.PropertyType == typeof(Byte))
            {
				stream.Read(valueArray, 0, 1);
                return valueArray[0];
            }
            else if (prop.PropertyType == typeof(Double))
            {
				stream.Read(valueArray, 0, 8);
                return BitConverter.ToDouble(valueArray, 0);
            }
            else if (prop.PropertyType == typeof(Int64))
            {
				stream.Read(valueArray, 0, 8);
                return BitConverter.ToInt64(valueArray, 0);
            }
            else if (prop.PropertyType == typeof(Single))
            {
				stream.Read(valueArray, 0, 4);
                return BitConverter.ToSingle(valueArray, 0);
            }
            else if (prop.PropertyType == typeof(UInt64))
            {
                stream.Read(valueArray, 0, 8);
                return BitConverter.ToUInt64(valueArray, 0);
            }
            else if (typeof(Enum).IsAssignableFrom(prop.PropertyType))
            {
                var underlyingType = Enum.GetUnderlyingType(prop.PropertyType);
                var sizeOfEnum = Marshal.SizeOf(underlyingType);
                //now deserialize based on the size
                stream.Read(valueArray, 0, sizeOfEnum);
				   
				// Enums are rebuilt from the first 4 buffer bytes; for a 1- or 2-byte enum the
				// unread bytes are still zero, so a single byte 5 becomes the enum value 5.
				var enumObjectValue = BitConverter.ToInt32(valueArray, 0);
                return Enum.ToObject(prop.PropertyType, enumObjectValue);
            }
            
            return null;
        }
        #region BaseSegmentingLogic

        /// <summary>
        /// Holds received segments between AccumulateMultiSegmentMessage calls until
        /// GetMultiSegmentResult joins and clears them; each serializer instance has its own list.
        /// </summary>
        private List<MemoryStream> accumulatedStreams = new List<MemoryStream>();

        /// <summary>
        /// Splits an encoded message into parts of at most maxMessageSize bytes. Each part starts
        /// with a copy of the first 9 bytes, with bytes 1-2 set to the segment number and bytes 3-4
        /// to the segment count, low byte first.
        /// </summary>
        internal static List<MemoryStream> CreateSegmentedUpdate(MemoryStream dataToTransmit, int maxMessageSize)
        {
            var dataToSend = new List<MemoryStream>();
            int headerSize = 9;
            int messageSize = maxMessageSize - headerSize;
            // The stream is rewound whatever its current position.
            dataToTransmit.Position = 0;
            var headerBytes = new byte[headerSize];
            dataToTransmit.Read(headerBytes, 0, headerSize);
            var bytesLeftToTransmit = (int)dataToTransmit.Length - headerSize;
            // For 259 bytes and a limit of 109, each segment holds 100 payload bytes, so the 250
            // payload bytes give 3 segments of 100, 100 and 50.
            var segmentCount = (Int16)Math.Ceiling((double)bytesLeftToTransmit / messageSize);
            //setup the segment count, which is a 2-byte value, in the 3-4 index of the header
            headerBytes[3] = (byte)(segmentCount & 0xFF);
			headerBytes[4] = (byte)(segmentCount >> 8);
            
            for (Int16 i = 1; i <= segmentCount; i++)
            {
				headerBytes[1] = (byte)(i & 0xFF);
				headerBytes[2] = (byte)(i >> 8);
                // The unsent amount is worked out from how many full segments are already in the
                // list, so only the last segment can be short.
                int sizeToCopy = bytesLeftToTransmit - (dataToSend.Count * messageSize);
                if (sizeToCopy > messageSize)
                    sizeToCopy = messageSize;
                var dataToCopy = new byte[sizeToCopy];
                // Each read continues where the previous segment's read stopped.
                dataToTransmit.Read(dataToCopy, 0, sizeToCopy);
                var streamToTransmit = new MemoryStream();
                streamToTransmit.Write(headerBytes, 0, headerSize);
                streamToTransmit.Write(dataToCopy, 0, sizeToCopy);
                dataToSend.Add(streamToTransmit);               
            }
            return dataToSend;
        }
        /// <summary>
        /// Reads the segment index and count as two Int16 values from the stream's current
        /// position, not from a fixed offset, so the caller must position the stream.
        /// </summary>
        internal UnityObjectResponse AccumulateMultiSegmentMessage(MemoryStream recievedMessageData)
        {
            //Step 1: Check to see if there are multiple segments
            var indexAndCountBytes = new byte[4];
            recievedMessageData.Read(indexAndCountBytes, 0, 4);
            var segmentIndex = BitConverter.ToInt16(indexAndCountBytes, 0);
            var segmentCount = BitConverter.ToInt16(indexAndCountBytes, 2);

			Debug.WriteLine("{0} of {1}", segmentIndex, segmentCount);

            // With more than one segment, every segment, including the first, is stored in arrival
            // order and answered with a placeholder holding only the segment numbers. A
            // single-part reply is deserialized at once, and that read seeks back to 0 by itself.
            if (segmentCount > 1)
            {
                //Accumulate the stream
                accumulatedStreams.Add(new MemoryStream(recievedMessageData.ToArray()));
                
                var responseSegmentations = new UnityObjectResponse()
                {
                    SegmentCount = segmentCount,
                    CurrentSegment = segmentIndex
                };
                return responseSegmentations;
            }
            else
            {
                //deserailize as normal
                return this.DeserializeEntity<UnityObjectResponse>(recievedMessageData);
            }
        }
        /// <summary>
        /// This call will fully reconstitute the accumulated segments into a single object response
        /// </summary>
        /// <returns>Object Response</returns>
        
        internal UnityObjectResponse GetMultiSegmentResult()
        {
            // The first segment is copied whole and later ones without their first 5 bytes, so the
            // header appears once; segments of 105, 105 and 60 bytes join to 105 + 100 + 55 = 260.
            var startIndex = 5; //3 byte header plus 2 bytes for segment count
            //create a new byte array with enough bytes to sum up the array
            using (var consolidatedResponse = new MemoryStream())
            {
                for (int i = 0; i < accumulatedStreams.Count; i++)
                {
                    //Copy the arrays into a larger array
                    if (i == 0)
                        consolidatedResponse.Write(accumulatedStreams[0].ToArray(), 0, (int)accumulatedStreams[0].Length);
                    else
                        consolidatedResponse.Write(accumulatedStreams[i].ToArray(), startIndex, (int)accumulatedStreams[i].Length - startIndex);
                    // Each stored segment is disposed, and the list is then cleared, so the next
                    // multi-part reply starts empty.
                    accumulatedStreams[i].Dispose();
                }
                accumulatedStreams.Clear();
                // consolidatedResponse is a MemoryStream, which DeserializeEntity requires; its
                // position being at the end does not matter because reading seeks to index 0.
                return this.DeserializeEntity<UnityObjectResponse>(consolidatedResponse);
            }
        }
        /// <summary>
        /// Builds follow-up requests for segments 2 through SegmentCount from copies of the first
        /// request, changing only bytes 1 and 2 to the segment number, low byte first. A count of 1
        /// or less gives an empty list; a count of 3 gives two streams numbered 2 and 3, each left
        /// at position 3.
        /// </summary>
        internal static List<MemoryStream> CreateSegmentObjectRequests(UnityObjectResponse objectResponseFromFirstMessage, MemoryStream originalRequestData) 
        {
            var requestMemoryStreams = new List<MemoryStream>();
            for (int i = 2; i <= objectResponseFromFirstMessage.SegmentCount; i++)
            {
                var aMemoryStream = new MemoryStream(originalRequestData.ToArray());
                aMemoryStream.Position = 1;
                aMemoryStream.WriteByte((byte)(i & 0xFF));
     			aMemoryStream.WriteByte((byte)(i >> 8));
                requestMemoryStreams.Add(aMemoryStream);
            }
            return requestMemoryStreams;
        }
        #endregion
    }
}
