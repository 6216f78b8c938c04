/*
 * Converts an entity tree to and from an XML document or a binary image, choosing between them by
 * the Format given at construction. XML writing walks entity properties recursively: scalar values
 * become attributes, while nested entities, lists, byte arrays, colors and points become child
 * elements. XML reading rebuilds instances by class name through Activator. Binary writing gathers
 * every reachable object into a table of contents, writes a 16-byte header, then (unless
 * OptimizedFormat is set) an offset table, then each object, and afterwards patches the length and
 * offsets in place. Binary reading splits the image into table entries, rebuilds the tree from
 * entry 0 and then resolves queued pointer properties. Entity hooks receive this serializer, and
 * the per-call maps and SharedContext are emptied in finally blocks, except that allEntities can
 * persist when ClearAllEntitiesOnSerialize is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Framework
{
    public class EntityDataSerializer: IDisposable, IEntitySerializer
    {
        /// <summary>
        /// Static and shared by every serializer instance. The three cache getters throw while it
        /// is unset; otherwise they fill SharedContext from it on first use within a call.
        /// </summary>
        public static ICultureInformation CultureInfo { get; set; }

        #region Fields

        /// <summary>
        /// Entities belonging to the current binary call, keyed by GuidAsString;
        /// GetGuidFromObjectid and HeaderSize read it. It is filled as each instance is created
        /// while reading, and from the table of contents while writing.
        /// </summary>
        private Dictionary<string, EntityBase> binaryEntities = new Dictionary<string, EntityBase>();
        /// <summary>
        /// Guid-to-entity map over the whole tree under rootEntity, built lazily by
        /// GetObjectIdFromGuid when empty. It survives a serialize call only when
        /// ClearAllEntitiesOnSerialize is false.
        /// </summary>
        private Dictionary<string, EntityBase> allEntities = new Dictionary<string, EntityBase>();
        /// <summary>
        /// Entity and pointer-property pairs registered through AddToBinaryProcessingQueue. Each
        /// pair gets FixKey only after the whole binary tree exists, so a pointer can reach an
        /// entity that was read later.
        /// </summary>
        private List<KeyValuePair<EntityBase, EntityPointerProperty>> entityProcessingQueue = new List<KeyValuePair<EntityBase, EntityPointerProperty>>();
        /// <summary>
        /// Top of the parent chain of the entity being serialized, set by SerializeToStream;
        /// GetObjectIdFromGuid gathers entities from it.
        /// </summary>
        private EntityBase rootEntity = null;
        private static Stopwatch watch = new Stopwatch();

        /// <summary>
        /// Per-call storage: the cache getters store "Strings", "Images" and "Expressions" here,
        /// and unknown enum values are reported through the "UpgradeReportItems" entry. Both public
        /// entry points clear it in their finally blocks.
        /// </summary>
        public Dictionary<string, object> SharedContext { get; } = new Dictionary<string, object>();

        #endregion Fields

        #region Properties

        /// <summary>
        /// Byte position of the table-entry count inside the binary header; the header itself is 16
        /// bytes, and the offset table starts right after it.
        /// </summary>
        public const int BinaryHeaderSize = 12;

        /// <summary>
        /// When false, allEntities is kept after SerializeToStream, so later calls to
        /// GetObjectIdFromGuid reuse the map instead of gathering the tree again.
        /// </summary>
        public bool ClearAllEntitiesOnSerialize { get; set; }

        public SerializerFormats Format { get; private set; }

        /// <summary>
        /// When true, the binary writer stores Format where the entry count would go and writes no
        /// offset table. It also writes list counts multiplied by 4, and it patches each recorded
        /// pointer slot with its target's offset.
        /// </summary>
        public bool OptimizedFormat { get; set; }

        public long HeaderSize
        {
            get
            {
                // One 4-byte slot per entity known in the current binary call, plus 12; for
                // example 5 entities give 32. Outside a call binaryEntities is empty, so this
                // yields 12.
                return (this.binaryEntities.Count * 4) + BinaryHeaderSize;
            }
        }

        #endregion Properties

        #region Contructor

        /// <summary>
        /// Defaults to the table-based binary layout and to clearing allEntities after each
        /// serialize. The optional report collection receives a warning for each unknown enum value
        /// found while reading XML.
        /// </summary>
        public EntityDataSerializer(SerializerFormats format, ValidationItemCollection upgradeReportItems=null)
        {
            this.Format = format;
            OptimizedFormat = false;
            ClearAllEntitiesOnSerialize = true;
            this.SharedContext["UpgradeReportItems"] = upgradeReportItems;
        }

        /// <summary>
        /// Keeps the other constructor's defaults and lets the caller choose the optimized binary
        /// layout.
        /// </summary>
        public EntityDataSerializer(SerializerFormats format, bool optimizedFormat)
            :this(format,null)
        {
            this.OptimizedFormat = optimizedFormat;
        }

        #endregion Contructor

        #region Deserialize

        /// <summary>
        /// Casts the reader's result to T, so a root of another type gives null rather than an
        /// exception. The finally block empties every per-call map and SharedContext whether
        /// reading succeeds or throws.
        /// </summary>
        public T DeserializeEntity<T>(Stream bytes)
            where T : EntityBase
        {
            try
            {
                if (bytes == null)
                {
                    throw new ArgumentNullException("bytes");
                }

                // A non-seekable stream is read from wherever it currently stands.
                if (bytes.CanSeek)
                {
                    bytes.Seek(0, SeekOrigin.Begin);
                }

                // Only ConfigToolFormat is read as XML; every other format value goes to the
                // binary reader.
                if (this.Format == SerializerFormats.ConfigToolFormat)
                {
                    return this.XmlDeserializeStream(bytes) as T;
                }
                else
                {
                    return this.BinaryDeserializeStream(bytes) as T;
                }
            }
            finally
            {
                binaryEntities.Clear();
                allEntities.Clear();
                entityProcessingQueue.Clear();
                this.SharedContext.Clear();
            }
        }

        #endregion Deserialize

        #region Serialize

        /// <summary>
        /// Serializes
        /// </summary>
        public MemoryStream SerializeEntity(EntityBase entity)
        {
            Arg.ValidateNotNull("entity", entity);
            // The stream is returned where the writer left it, just after the last bytes written
            // or patched rather than at position 0, so callers rewind before reading.
            MemoryStream ret = new MemoryStream();

            SerializeToStream(entity, ret);

            return ret;
        }

        /// <summary>
        /// Wraps the format writer in entity hooks: PrepareForSerialization on every gathered
        /// entity, a fresh gather, SerializationStarted on each, the write itself, then
        /// SerializationCompleted. A requested cancellation throws OperationCanceledException
        /// between entities and skips the completion hooks, but the finally block still clears the
        /// per-call maps.
        /// </summary>
        public void SerializeToStream(EntityBase entity, Stream stream,System.Threading.CancellationTokenSource cancellationTokenSource=null)
        {
            ICollection<EntityBase> entityCollection = null;

            try
            {
                entityCollection = entity.GatherEntities();
                // Set before any hook runs, so GetObjectIdFromGuid can gather from the whole tree
                // even when the entity passed in is a child.
                rootEntity = this.GetRoot(entity);

                //This loop is so that we can serilaize and compile expressions
                foreach (EntityBase item in entityCollection)
                {
                    if (cancellationTokenSource!=null)
                    {
                        if (cancellationTokenSource.IsCancellationRequested)
                        {
                            throw new OperationCanceledException(cancellationTokenSource.Token);
                        }
                    }
                    item.PrepareForSerialization(this, cancellationTokenSource);
                }

                //We have to recollect because seralization may have change the entities
                entityCollection = entity.GatherEntities();
                foreach (EntityBase item in entityCollection)
                {
                    if (cancellationTokenSource != null)
                    {
                        if (cancellationTokenSource.IsCancellationRequested)
                        {
                            throw new OperationCanceledException(cancellationTokenSource.Token);
                        }
                    }
                    {
                        item.SerializationStarted(this);
                    }
                }

                if (entity != null)
                {
                    if (this.Format == SerializerFormats.ConfigToolFormat)
                    {
                        XmlSerializeStream(stream, entity);
                    }

                    if (this.Format == SerializerFormats.LargeDeviceFormat || this.Format == SerializerFormats.SmallDeviceFormat)
                    {
                        BinarySerializeEntity(entity, stream, cancellationTokenSource);
                    }
                }

                // Runs over the same regathered collection that received SerializationStarted, so
                // the start and completion calls pair up per entity.
                foreach (EntityBase item in entityCollection)
                {
                    item.SerializationCompleted(this);
                }
            }
            finally
            {
                binaryEntities.Clear();
                // allEntities may outlive the call so that repeated serializations share one Guid
                // map; GetObjectIdFromGuid rebuilds it only when it is empty.
                if (ClearAllEntitiesOnSerialize)
                {
                    allEntities.Clear();
                }
                entityProcessingQueue.Clear();
                this.SharedContext.Clear();
            }
        }

        /// <summary>
        /// Gives the root element's version attribute, or an empty string when the attribute is
        /// missing. Bytes that are not XML make XDocument.Load throw.
        /// </summary>
        public static string GetFileVersion(byte[] file)
        {
            string ret = string.Empty;

            using (MemoryStream ms = new MemoryStream(file))
            {
                var doc = XDocument.Load(ms);
                ret = doc.Root.Attribute("version")?.Value ?? string.Empty;
            }

            return ret;
        }

        /// <summary>
        /// Serializes the specified entity to xml stream.
        /// </summary>
        private void XmlSerializeStream(Stream returnStream, EntityBase entity)
        {
            // Writes an XML declaration naming UTF-8 and standalone, followed by the root element,
            // into the caller's stream.
            XDocument root = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), XmlSerializeEntity(entity));
            root.Save(returnStream);
        }

        private XElement XmlSerializeEntity(EntityBase entity)
        {
            // Only the root element carries a version attribute; nested entities go straight
            // through XmlSerializeProperties and get none.
            EntityClass entityClass = EntityClass.GetEntityClass(entity.GetType());

            XElement element = new XElement(entityClass.ClassName);

            //Add the version to all files
            element.Add(new XAttribute("version", VersionNumber()));

            XmlSerializeProperties(element, entityClass, entity);

            return element;
        }

        private void XmlSerializeProperties(XElement element, EntityClass entityClass, EntityBase entity)
        {
            // Properties come from the map for the current Format and are filtered again by their
            // SerializationType flags, so one class can expose a different set per format.
            foreach (EntityProperty property in entityClass.GetEntityProperties(this.Format).Values)
            {
                if( property.SerializationType.HasFlag(this.Format))
                {
                    bool addProperty = true;

                    object propertyValue = property.GetValue(entity, this);

                    // element2 is attached to the parent only when the value needs its own
                    // element; scalars clear addProperty and become an attribute on element
                    // instead.
                    XElement element2 = new XElement(property.PropertyName);

                    if (typeof(byte[]).IsAssignableFrom(property.PropertyType))
                    {
                        // A null byte array leaves the element empty.
                        if (propertyValue is byte[])
                        {
                            element2.Value = Convert.ToBase64String(propertyValue as byte[]);
                        }
                    }
                    else if (typeof(IList<string>).IsAssignableFrom(property.PropertyType))
                    {
                    }
                    else if (typeof(IList<int>).IsAssignableFrom(property.PropertyType))
                    {
                    }
                    else if (typeof(IList).IsAssignableFrom(property.PropertyType))
                    {
                        IList childEntityCollection = propertyValue as IList;
                        // Each item is cast to EntityBase and written as an element named after
                        // its own class, which lets the reader pick the class per item. The item's
                        // start and completion hooks run around its own write.
                        if (childEntityCollection != null && !(childEntityCollection is byte[]))
                        {
                            foreach (var childEntity in childEntityCollection)
                            {
                                EntityBase arrayEntity = childEntity as EntityBase;

                                arrayEntity.SerializationStarted(this);

                                EntityClass childEntityClass = EntityClass.GetEntityClass(arrayEntity.GetType());
                                XElement childEntityElement = new XElement(childEntityClass.ClassName);
                                XmlSerializeProperties(childEntityElement, childEntityClass, arrayEntity);
                                element2.Add(childEntityElement);
                                arrayEntity.SerializationCompleted(this);
                            }
                        }
                    }
                    else if (typeof(ICustomSerializerData).IsAssignableFrom(property.PropertyType))
                    {
                        if (propertyValue!=null)
                        {
                            // The value renders itself as text through GetData; the reader
                            // restores it with SetData on a fresh instance.
                            element2.Value = ((ICustomSerializerData)propertyValue).GetData();
                        }

                    }
                    else if (typeof(EntityBase).IsAssignableFrom(property.PropertyType))
                    {
                        EntityBase childEntity = propertyValue as EntityBase;

                        if (childEntity != null)
                        {
                            EntityClass childEntityClass = EntityClass.GetEntityClass(childEntity.GetType());
                            // A type attribute is added only when the runtime class differs from
                            // the declared property type; the reader uses it to create the
                            // subclass.
                            if (childEntityClass.DeclaringType != property.PropertyType)
                            {
                                //item type is different we need to capture that
                                XAttribute typeAttribute = new XAttribute("type", childEntityClass.ClassName);
                                element2.Add(typeAttribute);
                            }

                            childEntity.SerializationStarted(this);

                            // Recursing with element2 as the parent puts the child's scalar
                            // properties on element2 as attributes, so a child element usually has
                            // attributes even without a type attribute.
                            XmlSerializeProperties(element2, childEntityClass, childEntity);

                            childEntity.SerializationCompleted(this);
                        }
                    }
                    else if (typeof(System.Drawing.PointF).IsAssignableFrom(property.PropertyType))
                    {
                        PointF pointValue = (PointF)propertyValue;
                        // X and Y are fixed-pattern decimals joined by "||", the separator the
                        // reader splits on.
                        element2.Value = pointValue.X.ToString("000000.000000") + "||" + pointValue.Y.ToString("00000.00000");
                    }
                    else if (typeof(System.Drawing.Color).IsAssignableFrom(property.PropertyType))
                    {
                        if (propertyValue != null)
                        {
                            // Stored as the signed ARGB integer in decimal; for example opaque red
                            // is -65536. A null value writes White.
                            element2.Value = ((Color)propertyValue).ToArgb().ToString();
                        }
                        else
                        {
                            element2.Value = Color.White.ToArgb().ToString();
                        }
                    }
                    else
                    {
                        XAttribute attribute;

                        // Enums and Guids are written as their ToString text, which the reader
                        // parses back with Enum.Parse and Guid.Parse.
                        if (typeof(Enum).IsAssignableFrom(property.PropertyType))
                        {
                            attribute = new XAttribute(property.PropertyName, propertyValue.ToString());
                        }
                        else if (typeof(Guid).IsAssignableFrom(property.PropertyType))
                        {
                            attribute = new XAttribute(property.PropertyName, propertyValue.ToString());
                        }
                        else
                        {
                            // Everything else is converted to a string with Convert.ChangeType,
                            // and null becomes an empty attribute. On reading, an empty attribute
                            // gives false for bools, an empty string for strings and null for
                            // other types.
                            attribute = new XAttribute(
                                    property.PropertyName, propertyValue != null ? Convert.ChangeType(propertyValue, typeof(string)) as string : string.Empty);
                        }

                        element.Add(attribute);
                        addProperty = false;
                    }

                    if (addProperty)
                    {
                        element.Add(element2);
                    }
                }
            }
        }

        #endregion Serialize

        #region XML Deserialize

        private object XmlDeserializeStream(Stream bytes)
        {
            XDocument doc = XDocument.Load(bytes);

            // Without a version attribute, the running assembly's two-part version is assumed.
            // Dropping the dots makes it an integer, so "3.1" gives 31.
            int version = int.Parse(new Version(VersionNumber()).ToString().Replace(@".", ""));
            XElement rootElement = doc.Elements().First();
            XAttribute fileVer = rootElement.Attribute("version");
            if (fileVer!=null)
            {
                // The file's own version text is reduced the same way before it is passed down to
                // every nested read.
                version = int.Parse(fileVer.Value.ToString().Replace(@".", ""));
            }

            return this.XmlDeserializeEntity(version, rootElement);
        }

        /// <summary>
        /// Creates the instance from the element's local name through EntityClass and Activator, so
        /// the class needs a public parameterless constructor. DeserializationComplete runs after
        /// all properties are set and receives the source element.
        /// </summary>
        public object XmlDeserializeEntity(int fileVersion, XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            EntityClass entityClass = EntityClass.GetEntityClass(element.Name.LocalName);

            EntityBase entity = Activator.CreateInstance(entityClass.DeclaringType) as EntityBase;

            XmlDeserializeProperties(fileVersion, element, entityClass, entity);
            entity.DeserializationComplete(this, element);

            return entity;
        }

        private void XmlDeserializeProperties(int fileVersion, XElement element, EntityClass entityClass, EntityBase entity)
        {
            // Attributes are applied before child elements, so an element whose name matches an
            // attribute's property overrides that value.
            if (element.HasAttributes)
            {
                XmlDeserializeAttributes(fileVersion, element, entityClass, entity);
            }

            foreach (XElement element2 in element.Elements())
            {
                EntityProperty property = null;
                // Child elements whose names are not properties in the current format's map are
                // skipped, and properties without an element keep the value the constructor gave
                // them.
                if (entityClass.GetEntityProperties(this.Format).TryGetValue(element2.Name.LocalName, out property))
                {
                    object value = null;

                    if (typeof(byte[]).IsAssignableFrom(property.PropertyType))
                    {
                        value = Convert.FromBase64String(element2.Value);
                    }
                    else if (typeof(IList<string>).IsAssignableFrom(property.PropertyType))
                    {
                    }
                    else if (typeof(IList<int>).IsAssignableFrom(property.PropertyType))
                    {
                    }
                    else if (typeof(IList).IsAssignableFrom(property.PropertyType))
                    {
                        // A new list of the declared property type is created and filled; each
                        // child element names its own class, so a list can hold mixed subclasses.
                        IList entityCollection = Activator.CreateInstance(property.PropertyType) as IList;
                        foreach (XElement element3 in element2.Elements())
                        {
                            entityCollection.Add(XmlDeserializeEntity(fileVersion, element3));
                        }

                        value = entityCollection;
                    }
                    else if (typeof(Guid).IsAssignableFrom(property.PropertyType))
                    {
                        value = Guid.Parse(element2.Value);
                    }
                    else if (typeof(ICustomSerializerData).IsAssignableFrom(property.PropertyType))
                    {
                        var customData = Activator.CreateInstance(property.PropertyType) as ICustomSerializerData;
                        customData.SetData(element2.Value);
                        value = customData;
                    }
                    else if (typeof(EntityBase).IsAssignableFrom(property.PropertyType))
                    {

                        // Three cases: a non-empty element without attributes is read as the
                        // declared type; an element with attributes uses its type attribute when
                        // present; an empty element without attributes leaves value null, and null
                        // is set.
                        if (!element2.IsEmpty && !element2.HasAttributes)
                        {
                            EntityBase childEntity = Activator.CreateInstance(property.PropertyType) as EntityBase;

                            XmlDeserializeProperties(fileVersion, element2, EntityClass.GetEntityClass(property.PropertyType), childEntity);

                            value = childEntity;
                            childEntity.DeserializationComplete(this, element2);
                        }
                        else if (element2.HasAttributes)
                        {
                            // An empty-named class stands for a missing type attribute, and the
                            // check below then falls back to the declared property type.
                            EntityClass itemEntityClass = new EntityClass(string.Empty);

                            XAttribute typeAttribute = element2.Attribute(XName.Get("type"));
                            if (typeAttribute != null)
                            {
                                itemEntityClass = EntityClass.GetEntityClass(typeAttribute.Value);
                            }

                            EntityBase childEntity;
                            //downlevel items may not have an item type
                            if (itemEntityClass.ClassName.Equals(string.Empty))
                            {
                                childEntity = Activator.CreateInstance(property.PropertyType) as EntityBase;

                                XmlDeserializeProperties(fileVersion, element2, EntityClass.GetEntityClass(property.PropertyType), childEntity);
                            }
                            else
                            {
                                childEntity = Activator.CreateInstance(itemEntityClass.DeclaringType) as EntityBase;

                                XmlDeserializeProperties(fileVersion, element2, itemEntityClass, childEntity);
                            }


                            value = childEntity;

                            childEntity.DeserializationComplete(this, element2);
                        }
                    }
                    else if (typeof(System.Drawing.PointF).IsAssignableFrom(property.PropertyType))
                    {
                        string[] pointValue = element2.Value.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
                        // Text that does not split into exactly two parts leaves the value null.
                        if (pointValue.Length == 2)
                        {
                            value = new PointF(float.Parse(pointValue[0]), float.Parse(pointValue[1]));
                        }
                    }
                    else
                    {
                        if (typeof(Enum).IsAssignableFrom(property.PropertyType))
                        {
                            try
                            {
                                // Empty text gives the first value Enum.GetValues returns, which
                                // is ordered by underlying value. Enum.Parse also accepts numeric
                                // text, so "7" parses even when no member has that value.
                                if (!string.IsNullOrEmpty(element2.Value))
                                {
                                    value = Enum.Parse(property.PropertyType, element2.Value);
                                }
                                else
                                {
                                    value = Enum.GetValues(property.PropertyType).GetValue(0);
                                }
                            }
                            catch
                            {
                                // An unknown name falls back the same way and, when SharedContext
                                // holds an UpgradeReportItems collection, adds a warning naming
                                // the element and the owning entity.
                                value = Enum.GetValues(property.PropertyType).GetValue(0);
                                if (SharedContext.TryGetValue("UpgradeReportItems", out var container))
                                {
                                    var validationReport = container as ValidationItemCollection;
                                    validationReport?.Add(new ValidationError($"Enumerated value not found {element2.Value}.  Value is not valid", element2.Name.ToString(), ErrorLevel.Warning,entity));                                }
                            }
                        }
                        else if (typeof(System.Drawing.Color).IsAssignableFrom(property.PropertyType))
                        {
                            // Reads back the ARGB integer the writer stored; for example -65536
                            // becomes opaque red.
                            value = System.Drawing.Color.FromArgb((int)Convert.ChangeType(element2.Value, typeof(int)));
                        }
                        else if (typeof(bool).IsAssignableFrom(property.PropertyType))
                        {
                            //Conversion of a string "False" to a bool not reliably supported
                            if (element2.IsEmpty)
                            {
                                value = false;
                            }
                            else
                            {
                                value = Convert.ChangeType(element2.Value, property.PropertyType);
                            }
                        }
                        else if (typeof(string).IsAssignableFrom(property.PropertyType))
                        {
                            //To handle both legacy files and newer files both parts of the if statement are needed because
                            //Windows conveted \n to \r\n.   That has been fixed but both sets of tests are still needed.
                            if(!element2.IsEmpty)
                            {
                                // XML parsing turns line breaks into \n, so multi-line text is
                                // turned back into \r\n. An empty element leaves the property null
                                // rather than an empty string.
                                if (!element2.Value.Contains("\n"))
                                {
                                    value = element2.Value;
                                }
                                else
                                {
                                    value = element2.Value.Replace("\n", "\r\n");
                                }
                            }
                        }
                        else
                        {
                            // Other types are converted from their text with Convert.ChangeType;
                            // an empty element leaves null.
                            if (!element2.IsEmpty)
                            {
                                value = Convert.ChangeType(element2.Value, property.PropertyType);
                            }
                        }
                    }

                    // SetValue runs for every matched element, even when value stayed null.
                    property.SetValue(entity, value, this);
                }
            }
        }

        /// <summary>
        /// Matches attributes by local name against the current format's properties, so the "type"
        /// and "version" attributes are ignored unless a property carries those names.
        /// </summary>
        private void XmlDeserializeAttributes(int fileVersion, XElement element, EntityClass entityClass, EntityBase entity)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                EntityProperty property = null;
                if (entityClass.GetEntityProperties(this.Format).TryGetValue(attribute.Name.LocalName, out property))
                {
                    object value = null;

                    if (typeof(Guid).IsAssignableFrom(property.PropertyType))
                    {
                        value = Guid.Parse(attribute.Value);
                    }
                    else if (typeof(byte[]).IsAssignableFrom(property.PropertyType))
                    {
                        value = Convert.FromBase64String(attribute.Value);
                    }
                    else
                    {
                        if (typeof(Enum).IsAssignableFrom(property.PropertyType))
                        {
                            try
                            {

                                // Same first-value fallback and report warning as for enum
                                // elements.
                                if (!string.IsNullOrEmpty(attribute.Value))
                                {
                                    value = Enum.Parse(property.PropertyType, attribute.Value);
                                }
                                else
                                {
                                    value = Enum.GetValues(property.PropertyType).GetValue(0);
                                }
                            }
                            catch
                            {
                                value = Enum.GetValues(property.PropertyType).GetValue(0);
                                if (SharedContext.TryGetValue("UpgradeReportItems", out var container))
                                {
                                    var validationReport = container as ValidationItemCollection;
                                    validationReport?.Add(new ValidationError($"Enumerated value not found {attribute.Value}.  Value is not valid", attribute.Name.ToString(), ErrorLevel.Warning, entity));
                                }
                            }
                        }
                        else if (typeof(bool).IsAssignableFrom(property.PropertyType))
                        {
                            //Conversion of a string "False" to a bool not reliably supported
                            if (string.IsNullOrEmpty(attribute.Value))
                            {
                                value = false;
                            }
                            else
                            {
                                value = Convert.ChangeType(attribute.Value, property.PropertyType);
                            }
                        }
                        else if (typeof(string).IsAssignableFrom(property.PropertyType))
                        {
                            if (attribute.Value != null)//Attribute and elements nulls are "Empty" so same handlng
                            {
                                // Removes every \r and then turns each \n into \r\n, so "a\r\nb"
                                // and "a\nb" both become "a\r\nb".
                                value = attribute.Value.Replace("\r", "").Replace("\n", "\r\n");
                            }
                        }
                        else
                        {
                            // Empty text leaves null for the remaining types.
                            if (!string.IsNullOrEmpty(attribute.Value))
                            {
                                //All the "other" property types
                                value = Convert.ChangeType(attribute.Value, property.PropertyType);
                            }
                        }
                    }

                    property.SetValue(entity, value, this);
                }
            }
        }

        #endregion XML Deserialzie

        #region Binary Serialize

        /// <summary>
        /// The image is one header of 16 bytes, then tableEntryCount Int32 offsets, then the objects in
        /// offset order. Each object's length is the next offset minus its own, and the last object
        /// runs to totalBytes. For example, offsets 56 and 80 with a total of 100 give lengths 24
        /// and 20.
        /// </summary>
        private object BinaryDeserializeStream(Stream stream)
        {
            // Clearing first keeps entities from an earlier read out of this image's lookups and
            // pointer queue.
            this.binaryEntities.Clear();
            this.entityProcessingQueue.Clear();

            byte[] headerBuffer = new byte[16];
            // The header holds the root's class identifier, the total length, the version integer
            // and the entry count at byte positions 0, 4, 8 and 12. The class identifier isn't
            // used here because entry 0 carries its own.
            stream.Read(headerBuffer, 0, headerBuffer.Length);

            var totalBytes = BitConverter.ToInt32(headerBuffer, 4);
            var fileVer = BitConverter.ToInt32(headerBuffer, 8);

            int tableEntryCount = BitConverter.ToInt32(headerBuffer, BinaryHeaderSize);

            // For example, tableEntryCount 3 gives a first object offset of 16 + 12 = 28. Any offset
            // below that would point into the header.
            long firstObjectOffset = headerBuffer.Length + (long)tableEntryCount * 4;
            // Rejects a non-positive count, a total too small to hold the offset table, and a
            // total longer than a seekable stream.
            if (tableEntryCount <= 0 || totalBytes < firstObjectOffset || (stream.CanSeek && totalBytes > stream.Length))
            {
                throw new ArgumentException("Binary file could not be read");
            }

            byte[] tableOfContentsBuffer = new byte[tableEntryCount * 4];
            stream.Read(tableOfContentsBuffer, 0, tableOfContentsBuffer.Length);

            List<byte[]> objectTableOfContents = new List<byte[]>();
            // Entries are read back to back from the current position, so the image must store
            // them in table order with no gaps; each entry's length comes from the next offset.
            for (int i = 0; i < tableEntryCount; i++)
            {
                int offset = BitConverter.ToInt32(tableOfContentsBuffer, i * 4);
                int objectLength = -1;
                if (i == tableEntryCount - 1)
                {
                    objectLength = totalBytes - offset;
                }
                else
                {
                    objectLength = BitConverter.ToInt32(tableOfContentsBuffer, (i+1) * 4) - offset;
                }

                // Each entry must start after the offset table, have a non-negative length and end
                // within totalBytes. For example, offsets 40 then 30 give a negative first length
                // and are rejected.
                if (offset < firstObjectOffset || objectLength < 0 || (long)offset + objectLength > totalBytes)
                {
                    throw new ArgumentException("Binary file could not be read");
                }

                byte[] heapBuffer = new byte[objectLength];

                int readTotal = 0;
                // Stream.Read may return fewer bytes than asked for, so reading repeats until the
                // entry is full; a zero return means the stream ended early.
                while (readTotal < objectLength)
                {
                    int readCount = stream.Read(heapBuffer, readTotal, objectLength - readTotal);
                    if (readCount <= 0)
                    {
                        throw new ArgumentException("Binary file could not be read");
                    }
                    readTotal += readCount;
                }

                objectTableOfContents.Add(heapBuffer);
            }

            // Entry 0 is the root. Other entries are reached only through indices stored in it and
            // its descendants, so unreferenced entries never become objects.
            var ret = BinaryDeserializeEntity(fileVer, objectTableOfContents[0], objectTableOfContents);

            // Pointer properties are fixed only now, after every entity is registered in
            // binaryEntities, so a pointer can refer to an entity read after it.
            foreach (var kv in this.entityProcessingQueue)
            {
                kv.Value.FixKey(kv.Key, this);
            }

            return ret;
        }

        /// <summary>
        /// Builds one entity from its table entry: the first 4 bytes pick the class, and property
        /// values follow in the order GetEntityProperties gives for this Format, which has to match
        /// the writer's order. Child entities, lists, strings and byte arrays are stored as table
        /// indices and read recursively.
        /// </summary>
        private EntityBase BinaryDeserializeEntity(int fileVersion, byte[] objectData, List<byte[]> objectTableOfContents)
        {
            int classIdentifier = BitConverter.ToInt32(objectData, 0);
            if (classIdentifier == EntityClass.ListClass.BinaryIdentifier)
            {
                throw new ArgumentException("Binary file could not be read");
            }

            EntityClass entityClass = EntityClass.GetEntityClass(classIdentifier);
            EntityBase entity = Activator.CreateInstance(entityClass.DeclaringType) as EntityBase;
            // Registered as soon as the instance exists so later lookups can find it;
            // Dictionary.Add throws if two entities share a Guid string.
            this.binaryEntities.Add(entity.GuidAsString, entity);

            int bufferOffset = 4;

            foreach (EntityProperty property in entityClass.GetEntityProperties(this.Format).Values)
            {
                // Properties past the end of the record are not read and keep their constructor
                // values, so a record shorter than the property list still loads.
                if (bufferOffset < objectData.Length)
                {

                    object value = null;
                    // Guid and pointer slots hold an int that goes to the property's SetValue
                    // unchanged; any conversion to a reference happens inside the property.
                    if (property is EntityGuidProperty)
                    {
                        value = BitConverter.ToInt32(objectData, bufferOffset);
                        bufferOffset += 4;
                    }
                    else if (property is EntityPointerProperty)
                    {
                        value = BitConverter.ToInt32(objectData, bufferOffset);
                        bufferOffset += 4;
                    }
                    else if (property is EntityTcpipAddressProperty)
                    {
                        value = BitConverter.ToUInt32(objectData, bufferOffset);
                        bufferOffset += 4;
                    }
                    else if (property.PropertyType == typeof(StringInstanceSet))
                    {
                        value = BitConverter.ToInt32(objectData, bufferOffset);
                        bufferOffset += 4;
                    }
                    else if (property.PropertyType == typeof(int))
                    {
                        value = BitConverter.ToInt32(objectData, bufferOffset);
                        bufferOffset += 4;
                    }
                    else if (property.PropertyType == typeof(uint))
                    {
                        value = BitConverter.ToUInt32(objectData, bufferOffset);
                        bufferOffset += 4;
                    }
                    else if (property.PropertyType == typeof(short))
                    {
                        // Shorts and bools are read from the start of a 4-byte slot; double is the
                        // only type that takes 8 bytes.
                        value = BitConverter.ToInt16(objectData, bufferOffset);
                        bufferOffset += 4;
                    }
                    else if (property.PropertyType == typeof(bool))
                    {
                        value = BitConverter.ToBoolean(objectData, bufferOffset);
                        bufferOffset += 4;
                    }
                    else if (property.PropertyType == typeof(double))
                    {
                        value = BitConverter.ToDouble(objectData, bufferOffset);
                        bufferOffset += 8;
                    }
                    else if (property.PropertyType == typeof(float))
                    {
                        value = BitConverter.ToSingle(objectData, bufferOffset);
                        bufferOffset += 4;
                    }
                    else if (typeof(Enum).IsAssignableFrom(property.PropertyType))
                    {
                        int enumVal = BitConverter.ToInt32(objectData, bufferOffset);
                        value = Enum.ToObject(property.PropertyType, enumVal);
                        bufferOffset += 4;
                    }
                    else if (typeof(EntityBase).IsAssignableFrom(property.PropertyType))
                    {
                        //Entity maybe null
                        int childIndex = BitConverter.ToInt32(objectData, bufferOffset);
                        bufferOffset += 4;

                        // -1 marks a null child; any other value is a table index.
                        if (childIndex != -1)
                        {
                            byte[] arrayObject = GetTableEntry(objectTableOfContents, childIndex);
                            value = this.BinaryDeserializeEntity(fileVersion, arrayObject, objectTableOfContents);
                        }
                    }
                    else if (typeof(byte[]).IsAssignableFrom(property.PropertyType))
                    {
                        //Not much data only 4 bytes have been read.
                        int rawDataIndex = BitConverter.ToInt32(objectData, bufferOffset);
                        // -1 gives an empty array rather than null. Otherwise the entry starts
                        // with the list class identifier and the byte count, so the payload begins
                        // at byte 8; for example a 20-byte entry gives a 12-byte array.
                        if (rawDataIndex == -1)
                        {
                            bufferOffset += 4;
                            value = new byte[0];
                        }
                        else
                        {
                            byte[] arrayObject = GetTableEntry(objectTableOfContents, rawDataIndex);
                            bufferOffset += 4;

                            if (arrayObject.Length < 8)
                            {
                                throw new ArgumentException("Binary file could not be read");
                            }

                            value = new byte[arrayObject.Length - 8];
                            // The MemoryStream wraps the new array, so writing to it fills value
                            // in place.
                            using var rawStream = new MemoryStream(value as byte[]);
                            rawStream.Write(arrayObject, 8, arrayObject.Length - 8);
                        }
                    }
                    else if (typeof(IList).IsAssignableFrom(property.PropertyType))
                    {
                        // List properties take a 4-byte table index slot; -1 keeps the instance the
                        // new entity already holds. Entity lists are read from their table entry.
                        int listIndex = BitConverter.ToInt32(objectData, bufferOffset);
                        bufferOffset += 4;
                        value = property.GetValue(entity, this);
                        if (listIndex != -1 && typeof(IEnumerable<EntityBase>).IsAssignableFrom(property.PropertyType))
                        {
                            byte[] listObject = GetTableEntry(objectTableOfContents, listIndex);
                            value = this.BinaryDeserializeVariableLengthObject(fileVersion, listObject, objectTableOfContents, property);
                        }
                    }
                    else
                    {
                        //Some kind of object array offset
                        int arrayIndex = BitConverter.ToInt32(objectData, bufferOffset);
                        // The remaining types, such as strings, use -1 for null and otherwise an
                        // index to an entry that is read as a variable-length object.
                        if (arrayIndex == -1)
                        {
                            bufferOffset += 4;
                            value = null;
                        }
                        else
                        {
                            byte[] arrayObject = GetTableEntry(objectTableOfContents, arrayIndex);
                            bufferOffset += 4;
                            value = this.BinaryDeserializeVariableLengthObject(fileVersion, arrayObject, objectTableOfContents, property);
                        }
                    }

                    property.SetValue(entity, value, this);
                }
            }

            return entity;
        }

        [DebuggerStepThrough]
        private object BinaryDeserializeVariableLengthObject(int fileVersion, byte[] objectData, List<byte[]> objectTableOfContents, EntityProperty property)
        {
            int classIdentifier = BitConverter.ToInt32(objectData, 0);
            if (classIdentifier != EntityClass.ListClass.BinaryIdentifier)
            {
                throw new ArgumentException("Binary file could not be read");
            }

            int position = 4;
            if (typeof(IList).IsAssignableFrom(property.PropertyType))
            {
                //Collection of entities or collection of lists or int list or string list
                IList entityCollection = Activator.CreateInstance(property.PropertyType) as IList;

                int itemCount = BitConverter.ToInt32(objectData, position);
                position += 4;
                for (int i = 0; i < itemCount; i++)
                {
                    int offset = BitConverter.ToInt32(objectData, position);
                    position += 4;
                    byte[] heapBuffer = GetTableEntry(objectTableOfContents, offset);
                    entityCollection.Add(this.BinaryDeserializeEntity(fileVersion, heapBuffer, objectTableOfContents));
                }
                return entityCollection;
            }
            else if (typeof(EntityBase).IsAssignableFrom(property.PropertyType))
            {
                return this.BinaryDeserializeEntity(fileVersion, objectData, objectTableOfContents);
            }
            else if (typeof(string).IsAssignableFrom(property.PropertyType))
            {
                // Subtracting 1 drops the terminator, so "abc" is stored with length 4 and read as
                // 3 bytes. A stored length of zero, or one beyond the entry's remaining bytes, is
                // rejected.
                int stringLen = BitConverter.ToInt32(objectData, position) - 1;
                position += 4;
                if (stringLen < 0 || stringLen > objectData.Length - position)
                {
                    throw new ArgumentException("Binary file could not be read");
                }
                byte[] strBytes = new byte[stringLen];

                for (int i = 0; i < stringLen; i++)
                {
                    strBytes[i] = objectData[position + i];
                }

                return System.Text.Encoding.UTF8.GetString(strBytes);
            }

            // Any other property type gives null.
            return null;
        }

        /// <summary>
        /// Every index lookup goes through here, so a bad index raises the same ArgumentException
        /// as other malformed input instead of ArgumentOutOfRangeException.
        /// </summary>
        private static byte[] GetTableEntry(List<byte[]> objectTableOfContents, int index)
        {
            if (index < 0 || index >= objectTableOfContents.Count)
            {
                throw new ArgumentException("Binary file could not be read");
            }

            return objectTableOfContents[index];
        }

        /// <summary>
        /// Defers a pointer property; BinaryDeserializeStream calls FixKey for each queued pair, in
        /// the order they were added, once the tree is built.
        /// </summary>
        internal void AddToBinaryProcessingQueue(EntityBase entity, EntityPointerProperty entityPointerProperty)
        {
            this.entityProcessingQueue.Add(new KeyValuePair<EntityBase, EntityPointerProperty>(entity, entityPointerProperty));
        }

        /// <summary>
        /// Writes the whole binary image. It gathers objects into the table of contents and
        /// registers entities for Guid lookups. It then writes the header and, for the table
        /// layout, a zeroed offset table, followed by each object with its offset recorded. Finally
        /// it copies the bytes to the stream and patches the length and offsets in place.
        /// </summary>
        private void BinarySerializeEntity(EntityBase entity, Stream stream,System.Threading.CancellationTokenSource cancellationTokenSource)
        {
            binaryEntities.Clear();
            entityProcessingQueue.Clear();
            if (ClearAllEntitiesOnSerialize)
            {
                allEntities.Clear();
            }

            BinaryTableOfContents toc = new BinaryTableOfContents();

            this.BinarySerializeGatherObjects(entity, toc,cancellationTokenSource);

            // Registering the entities being written lets GetGuidFromObjectid resolve ObjectIds
            // while property values are turned into bytes.
            foreach (var tocItem in toc.Items)
            {
                EntityBase entityBase = tocItem.DataObject as EntityBase;
                if (entityBase != null)
                {
                    this.binaryEntities.Add(entityBase.GuidAsString, entityBase);
                }
            }

            ByteBuilder objectsWriter = new ByteBuilder();

            // The header begins with the root's class identifier; the reader skips it and takes
            // the root from entry 0.
            var buffer = BitConverter.GetBytes(EntityClass.GetEntityClass(entity.GetType()).BinaryIdentifier);
            objectsWriter.AddBytes(buffer);

            //This file header gets updated in the file later (file length)
            buffer = BitConverter.GetBytes(0);
            objectsWriter.AddBytes(buffer);

            // The version becomes an integer by dropping the dot, so "3.1" gives 31, the same
            // value the XML reader computes.
            buffer = BitConverter.GetBytes(int.Parse(new Version(VersionNumber()).ToString().Replace(@".","")));
            objectsWriter.AddBytes(buffer);

            // The table layout stores the entry count here, which the reader depends on; the
            // optimized layout stores the Format value instead.
            buffer = OptimizedFormat ? BitConverter.GetBytes((int)Format) : BitConverter.GetBytes(toc.Count);
            objectsWriter.AddBytes(buffer);

            //Pad out the headers so we can replace the positions after the file contents are established
            if (!OptimizedFormat)
            {
                // One 4-byte slot per entry; for example 3 entries reserve bytes 16 to 27.
                objectsWriter.AddBytes(new byte[toc.Count * 4]);
            }

            //This is the actual serializations
            foreach (var tocItem in toc.Items)
            {
                if (cancellationTokenSource != null)
                {
                    if (cancellationTokenSource.IsCancellationRequested)
                    {
                        throw new OperationCanceledException(cancellationTokenSource.Token);
                    }
                }

                // Objects are appended in table-of-contents order, and each records its own
                // starting offset as it is written.
                this.BinarySerializeInternal(toc, tocItem, objectsWriter);
            }

            //Optimize the buffer copying in WP app from statically non growing MemoryStream.
            var m = stream as MemoryStream;
            if (m != null)
            {
                // Sizing the MemoryStream to the exact length avoids reallocation during the copy;
                // a capacity smaller than the stream's current length would throw, so the stream
                // is expected to start empty.
                m.Capacity = objectsWriter.CurrentPosition;
            }

            //This loads the stream so we can update the file header with the file length
            objectsWriter.LoadStream(stream);

            //Update the file header with the file length
            this.ReplaceBytes(stream, 4, BitConverter.GetBytes(objectsWriter.CurrentPosition));

            //Update all the header pointers.
            foreach (var tocItem in toc.Items)
            {
                if (OptimizedFormat)
                {
                    if (tocItem.ReplacementPointers != null)
                    {
                        foreach (var pointer in tocItem.ReplacementPointers)
                        {
                            // Every slot recorded for this item receives the item's final offset.
                            this.ReplaceBytes(stream, pointer, BitConverter.GetBytes(tocItem.FileOffset));
                        }
                    }
                }
                else
                {
                    //List of pointersOffsets
                    this.ReplaceBytes(stream, tocItem.Index * 4 + 16, BitConverter.GetBytes(tocItem.FileOffset));
                }
            }
        }

        /// <summary>
        /// Overwrites bytes at an absolute position and leaves the stream just after them; the
        /// stream must support seeking.
        /// </summary>
        public void ReplaceBytes(Stream stream, int index, byte[] buffer)
        {
            stream.Seek(index, SeekOrigin.Begin);
            stream.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Appends one table item: its offset is recorded first for later patching, then its class
        /// identifier, then either list content (a string, a byte array or a list) or the entity's
        /// property values in GetEntityProperties order.
        /// </summary>
        private void BinarySerializeInternal(BinaryTableOfContents toc, BinaryTableOfContentsItem tocItem, ByteBuilder objectsWriter)
        {
            byte[] buffer = null;

            tocItem.FileOffset = objectsWriter.CurrentPosition;

            objectsWriter.AddBytes(BitConverter.GetBytes(tocItem.EntityClass.BinaryIdentifier));

            // Strings, byte arrays and lists are all written under the list class identifier; what
            // follows the identifier depends on the runtime type of the data object.
            if (tocItem.EntityClass == EntityClass.ListClass)
            {
                if (tocItem.DataObject is string)
                {
                    //Add Null Terminator to the end of the string
                    buffer = Encoding.UTF8.GetBytes(tocItem.DataObject.ToString()+"\0");

                    // The stored length counts the terminator: "ab" is written as length 3
                    // followed by the bytes a, b and 0.
                    objectsWriter.AddBytes(BitConverter.GetBytes(buffer.Length));
                    objectsWriter.AddBytes(buffer);
                }
                else if (typeof(byte[]).IsAssignableFrom(tocItem.DataObject.GetType()))
                {
                    var rawData = tocItem.DataObject as byte[];
                    // A byte array is stored as its count followed by the raw bytes; with the
                    // class identifier this makes the 8-byte prefix the reader skips.
                    objectsWriter.AddBytes(BitConverter.GetBytes(rawData.Length));
                    objectsWriter.AddBytes(rawData);
                }
                else if (typeof(IList).IsAssignableFrom(tocItem.DataObject.GetType()))
                {
                    //Data object is an array of stuff
                    IList list = tocItem.DataObject as IList;

                    // Get type of elements.
                    // If it's an array, it has type information - 
                    // you'll use type array.GetElementType().
                    // If you don't have an array,
                    // element type doesn't exist so you create it as
                    // Type elementType = typeof(object).
                    Type listElementType = null;
                    if(list is Array)
                    {
                        listElementType = list.GetType().GetElementType();
                    }
                    else
                    {
                        // For non-array lists the first generic argument is taken as the element
                        // type, so the list type has to be generic.
                        listElementType = tocItem.DataObject.GetType().GetGenericArguments()[0];
                    }

                    // Entities flagged IgnoreInBinaryFormats are left out; items of any other
                    // element type all pass.
                    var bufferList = list?.Cast<object>().Where(n => (typeof(EntityBase).IsAssignableFrom(listElementType) && !((EntityBase)n).IgnoreInBinaryFormats) || !(typeof(EntityBase).IsAssignableFrom(listElementType)));

                    // The table layout writes the item count, while the optimized layout writes
                    // the count times 4, so 3 items give 12.
                    objectsWriter.AddBytes(BitConverter.GetBytes(bufferList.Count() * (OptimizedFormat ? 4 : 1)));

                    // Value types are written inline through GetValueTypeBytes and get no table
                    // entries of their own.
                    if (typeof(ValueType).IsAssignableFrom(listElementType))
                    {
                        //its a value type so just add is 4 bytes at a time as little endian
                        foreach (object value in list)
                        {
                            objectsWriter.AddBytes(EntityProperty.GetValueTypeBytes(value));
                        }
                    }
                    else if (typeof(IList).IsAssignableFrom(listElementType)
                        || typeof(string).IsAssignableFrom(listElementType)
                        || typeof(EntityBase).IsAssignableFrom(listElementType))
                    {
                        //its a variable length  type so just add is 4 bytes at a time as little endian
                        foreach (object value in bufferList)
                        {
                            // Each item becomes a 4-byte reference. The optimized layout hands
                            // over the current write position so the slot can be patched with the
                            // item's offset later; the table layout writes the item's table index.
                            if (this.OptimizedFormat)
                            {
                                objectsWriter.AddBytes(toc.CapturePointerToObject(value, objectsWriter.CurrentPosition));
                            }
                            else
                            {
                                objectsWriter.AddBytes(toc.CaptureTocEntryForItem(value));
                            }
                        }
                    }
                }
            }

            if (tocItem.EntityClass != null)
            {
                EntityBase entity = tocItem.DataObject as EntityBase;
                //Serialize out the fixed length stuff first
                foreach (EntityProperty property in tocItem.EntityClass.GetEntityProperties(this.Format).Values)
                {
                    byte[] propertyValue = null;
                    // A fixed-size property occupies exactly FixedSizeProperty bytes: shorter
                    // values are zero-padded and longer ones are cut, so 2 bytes in a 4-byte slot
                    // become those 2 bytes followed by 2 zeros.
                    if (property.FixedSizeProperty>0)
                    {
                        propertyValue = new byte[property.FixedSizeProperty];
                        byte[] bytes = property.GetByteValue(this,entity);
                        if (bytes.Length !=0)
                        {
                            Array.Copy(bytes, 0, propertyValue, 0, Math.Min(propertyValue.Length, bytes.Length));
                        }
                    }
                    else if (!property.IsObjectPointer)
                    {
                        //This will throw exception for actual object pointers, we just don't handle that its not a bug.
                        propertyValue = property.GetByteValue(this,entity);
                    }
                    else
                    {
                        //Add toc entry, list or class, then records 4 bytes of the offset of where the 4 byte "pointer" for toc entry is added,
                        //when outputing a serialized file, we revisit theses holes and insert the actual final offset for the object
                        var value = property.GetValue(entity,this);
                        // An empty list is written as -1 and has no table item, so on reading the
                        // property keeps the list its owner was constructed with.
                        if (value is IList list && list.Count == 0)
                        {
                            propertyValue = BitConverter.GetBytes(-1);
                        }
                        else if (this.OptimizedFormat)
                        {
                            propertyValue = toc.CapturePointerToObject(value, objectsWriter.CurrentPosition);
                        }
                        else
                        {
                            propertyValue = toc.CaptureTocEntryForItem(value);
                        }
                    }

                    objectsWriter.AddBytes(propertyValue);
                }
            }
        }

        /// <summary>
        /// Walks the tree depth first, adding this entity and then, for each pointer property, the
        /// objects its slot will refer to, so each referenced object has a table item before
        /// writing begins.
        /// </summary>
        private void BinarySerializeGatherObjects(EntityBase entity, BinaryTableOfContents toc, System.Threading.CancellationTokenSource cancellationTokenSource)
        {
            EntityClass entityClass = EntityClass.GetEntityClass(entity.GetType());
            toc.AddObject(entity, entityClass);

            foreach (EntityProperty property in entityClass.GetEntityProperties(this.Format).Values)
            {
                // Cancellation is checked per property, so a deep tree can stop partway through
                // the walk with OperationCanceledException.
                if (cancellationTokenSource != null)
                {
                    if (cancellationTokenSource.IsCancellationRequested)
                    {
                        throw new OperationCanceledException(cancellationTokenSource.Token);
                    }
                }

                // Only pointer properties lead to further items; fixed-size and inline values are
                // written inside the owning entity's record.
                if (property.IsObjectPointer)
                {
                    var propertyValue = property.GetValue(entity,this);
                    if (propertyValue != null )
                    {
                        // Strings get their own list-class item that holds the UTF-8 text.
                        if (propertyValue is string)
                        {
                            toc.AddObject(propertyValue, EntityClass.ListClass);
                        }

                        //All Entities and only real entities are added in this step
                        EntityBase entityObject = propertyValue as EntityBase;
                        if (entityObject != null)
                        {
                            // Entities flagged IgnoreInBinaryFormats, and everything below them,
                            // are left out.
                            if (entityObject is EntityBase && !entityObject.IgnoreInBinaryFormats)
                            {
                                //Serializing reference types.
                                BinarySerializeGatherObjects(entityObject, toc, cancellationTokenSource);
                            }
                        }

                        IList childEntityCollection = propertyValue as IList;
                        // Empty lists get no item; the writer stores -1 for them.
                        if (childEntityCollection != null && childEntityCollection.Count > 0)
                        {
                            // Arrays are added as a single item, and their elements get no items
                            // of their own.
                            if (childEntityCollection is Array)
                            {
                                //array we have to add the array itself and all the children
                                toc.AddObject(childEntityCollection, EntityClass.ListClass);
                            }
                            else
                            {
                                //Note: This is a hacked way of determination
                                Type genericType = childEntityCollection.GetType().GetGenericArguments()[0];
                                if (typeof(ValueType).IsAssignableFrom(genericType))
                                {
                                    //We don't need each one of these added to the table of contents since within the array its just as quick to add
                                    //the actual values we don't need to jump to the toc and so what not.
                                    toc.AddObject(childEntityCollection, EntityClass.ListClass);
                                }
                                else if (typeof(Array).IsAssignableFrom(genericType) || typeof(string).IsAssignableFrom(genericType))
                                {
                                    toc.AddObject(childEntityCollection, EntityClass.ListClass);

                                    foreach (var value in childEntityCollection)
                                    {
                                        toc.AddObject(value, EntityClass.ListClass);
                                    }
                                }
                                else if (typeof(EntityBase).IsAssignableFrom(genericType))
                                {
                                    //Add childEntitycollection object to the toc this will print the toc entry which will contain pointers to child objects
                                    toc.AddObject(childEntityCollection, EntityClass.ListClass);

                                    foreach (EntityBase value in childEntityCollection)
                                    {
                                        // Each non-ignored child is gathered together with its
                                        // descendants; ignored children are also filtered out when
                                        // the list itself is written.
                                        if (!value.IgnoreInBinaryFormats)
                                        {
                                            BinarySerializeGatherObjects(value, toc, cancellationTokenSource);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion Binary Serialize

        #region Methods

        public static string VersionNumber()
        {
            // Two-part version of the assembly containing this class, for example "3.1"; both
            // formats store it.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString(2);
        }

        /// <summary>
        /// Follows Parent links to the top, so an entity without a parent is its own root. The
        /// method is virtual, so a subclass can pick another root.
        /// </summary>
        public virtual EntityBase GetRoot(EntityBase entity)
        {
            EntityBase ret = null;

            if (entity.Parent == null)
            {
                ret = entity;
            }
            else
            {
                ret = entity.Parent;
                while (ret.Parent != null)
                {
                    ret = ret.Parent;
                }
            }

            return ret;
        }

        /// <summary>
        /// Maps a Guid string to the entity's ObjectId and gives 0 when the Guid is unknown. The
        /// map is rebuilt from rootEntity only when it is empty, so rootEntity has to be set, and
        /// the map reflects the tree as it was when the map was built.
        /// </summary>
        public int GetObjectIdFromGuid(string guid)
        {
            int ret = 0;
            EntityBase instance = null;

            //Rebuild the array on demand -- could get expensive.
            if (this.allEntities.Count == 0)
            {
                foreach (EntityBase item in this.rootEntity.GatherEntities())
                {
                    this.allEntities.Add(item.GuidAsString, item);
                }
            }

            if (this.allEntities.TryGetValue(guid, out instance))
            {
                if (instance != null)
                {
                    ret = instance.ObjectId;
                }
            }

            return ret;
        }

        public string GetGuidFromObjectid(int value)
        {
            string guidString = string.Empty;

            // Linear scan over the entities of the current binary call; gives an empty string when
            // no entity has that ObjectId.
            EntityBase entity = this.binaryEntities.Values.Where(n => n.ObjectId == value).FirstOrDefault();
            if (entity != null)
            {
                guidString = entity.GuidAsString;
            }
            return guidString;
        }

        /// <summary>
        /// Gathers strings from CultureInfo once per call and keeps them in SharedContext under
        /// "Strings"; the next serialize or deserialize starts empty and gathers them again. Throws
        /// while CultureInfo is unset.
        /// </summary>
        public StringsList GetStringsCache()
        {
            if (CultureInfo == null)
            {
                throw new ArgumentNullException("Culture Information has been set.   Initialize CultureInfo prior to initialization");
            }

            object container = null;

            if (!SharedContext.TryGetValue("Strings", out container))
            {
                container = SharedContext["Strings"] = CultureInfo.GatherStrings();
            }

            return (container as StringsList);
        }

        public ImagesList GetImagesListCache()
        {
            if (CultureInfo == null)
            {
                throw new ArgumentNullException("Culture Information has been set.   Initialize CultureInfo prior to initialization");
            }

            object container = null;

            // Images are cached under "Images" with the same per-call lifetime as the strings.
            if (!SharedContext.TryGetValue("Images", out container))
            {
                container = SharedContext["Images"] = CultureInfo.GatherImages();
            }

            return container as ImagesList;
        }

        /// <summary>
        /// Return the Master Expressions Dictionary either from the shared context or from the ..Data.cs file
        /// </summary>
        public Dictionary<string, int> GetExpressionCache()
        {
            if (CultureInfo == null)
            {
                throw new ArgumentNullException("Culture Information has been set.   Initialize CultureInfo prior to initialization");
            }

            object container = null;
            // Cached under "Expressions" for the rest of the call; callers get null if the
            // gathered object is not a Dictionary<string, int>.
            if (!this.SharedContext.TryGetValue("Expressions", out container))
            {
                container = this.SharedContext["Expressions"] = CultureInfo.GatherExpressions();
            }
            return container as Dictionary<string, int>;
        }

        /// <summary>
        /// Empties both entity maps; SharedContext and the pointer queue are cleared by the finally
        /// blocks of each call.
        /// </summary>
        public void Dispose() 
        {
            this.allEntities?.Clear();
            this.binaryEntities?.Clear();
        }
        #endregion Methods
    }
}
