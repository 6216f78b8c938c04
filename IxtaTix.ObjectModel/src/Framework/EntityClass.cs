/*
 * Keeps a process-wide registry of entity classes, filled by reflection the first time any lookup
 * runs, together with each class's properties per serializer format. LoadEntityList registers
 * ListClass. Then, for every EntityBase subclass that ClassLoader reports, it takes the
 * EntityClass held in a public static field and sorts the type's static EntityProperty fields by
 * Ordinal into one map per format, minus any formats filtered out for a property.
 * GenerateMetaData, CalculateSize and CalculateOffset all read those maps, so their output follows
 * the same property order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Reflection;
using System.Runtime.InteropServices;

using IxtaTix.Core.Framework;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Framework
{	
    /// <summary>
    /// One entity class: its name, an identifier hashed from that name, the type that declares it,
    /// and the property maps LoadTypes builds for it.
    /// </summary>
    public class EntityClass
    {
        /// <summary>
        /// These maps are keyed by PropertyName and filled once by LoadTypes in ascending Ordinal
        /// order; they stay empty until the registry loads.
        /// </summary>
        private Dictionary<string, EntityProperty> configToolEntityProperties = new Dictionary<string, EntityProperty>();
        private Dictionary<string, EntityProperty> largeDevicEntityProperties = new Dictionary<string, EntityProperty>();
        private Dictionary<string, EntityProperty> smallDeviceEntityProperties = new Dictionary<string, EntityProperty>();

        /// <summary>
        /// Formats in which a property is left out despite its SerializationType. Only LoadTypes
        /// reads this, so entries added after the load change nothing.
        /// </summary>
        private Dictionary<EntityProperty, SerializerFormats> filteredProperties = new Dictionary<EntityProperty, SerializerFormats>();

        /// <summary>
        /// Triggers the registry load first because the maps are filled as a side effect of it. An
        /// unknown format falls back to the ConfigTool map.
        /// </summary>
        public Dictionary<string, EntityProperty> GetEntityProperties(SerializerFormats format)
        {
            if (entityListByName.Count == 0)
            {
                LoadEntityList();
            }

            switch (format)
            {
                case SerializerFormats.ConfigToolFormat:
                    return this.configToolEntityProperties;
                case SerializerFormats.LargeDeviceFormat:
                    return this.largeDevicEntityProperties;
                case SerializerFormats.SmallDeviceFormat:
                    return this.smallDeviceEntityProperties;
                default:
                    return this.configToolEntityProperties;
            }
        }

        /// <summary>
        /// Set by LoadTypes to the scanned type; GetEntityClass(Type) and GenerateMetaData match on
        /// it.
        /// </summary>
        public Type DeclaringType { get; set; } 

        public EntityClass(string className)
        {
            this.ClassName = className;
        }

        /// <summary>
        /// For classes also exchanged with Unity devices, which know them by a number of their
        /// own.
        /// </summary>
        public EntityClass(string className, int unityTypeId)
            : this(className)
        {
            this.UnityTypeID = unityTypeId;
        }

        /// <summary>
        /// The number Unity devices identify the class by; 0 when it has none.
        /// </summary>
        public int UnityTypeID { get; private set; }

        public string ClassName { get; private set; }

        public string LegacyName { get; set; }

        /// <summary>
        /// Recomputed from ClassName on each read. LoadTypes rejects two classes with equal
        /// identifiers, so within a loaded registry it identifies one class.
        /// </summary>
        public int BinaryIdentifier
        {
            get
            {
                return HashCode32.GetHashCode32(this.ClassName);
            }
        }

        public string Label { get; set; }

        /// <summary>
        /// Registered ahead of the scanned types and backed by no static property fields, so its
        /// property maps stay empty.
        /// </summary>
        public static readonly EntityClass ListClass = new EntityClass("List") { DeclaringType = typeof(object) };

        /// <summary>
        /// An empty registry is the only signal that loading has not happened; once loaded it holds
        /// at least ListClass.
        /// </summary>
        private static Dictionary<string, EntityClass> entityListByName = new Dictionary<string, EntityClass>();

        /// <summary>
        /// Returns null for an unknown name, whereas the identifier and type overloads throw.
        /// </summary>
        public static EntityClass GetEntityClass(string className)
        {
            if (entityListByName.Count == 0)
            {
                LoadEntityList();
            }

            EntityClass entityClass = null;
            
            if (entityListByName.TryGetValue(className, out entityClass))
            {
                return entityClass;
            }

            return null;
        }

        /// <summary>
        /// Linear search; First throws InvalidOperationException when no class has the identifier.
        /// </summary>
        public static EntityClass GetEntityClass(int binaryIdentifier)
        {
            if (entityListByName.Count == 0)
            {
                LoadEntityList();
            }

            return entityListByName.Values.Where(item => item.BinaryIdentifier == binaryIdentifier).First();
        }

        /// <summary>
        /// Matches DeclaringType exactly, so a subclass of the declaring type does not match;
        /// throws like the identifier overload when nothing matches.
        /// </summary>
        public static EntityClass GetEntityClass(Type type)
        {
            if (entityListByName.Count == 0)
            {
                LoadEntityList();
            }

            return entityListByName.Values.Where(item => item.DeclaringType == type).First();
        }

        /// <summary>
        /// Returns a lazy view of the registry's values, evaluated when it is enumerated.
        /// </summary>
        public static IEnumerable<EntityClass> AllEntityClasses()
        {
            if (entityListByName.Count == 0)
            {
                LoadEntityList();
            }

            return entityListByName.Values.Select(item => item);
        }

        /// <summary>
        /// Registers ListClass before the scan so it takes part in the duplicate name and
        /// identifier checks.
        /// </summary>
        private static void LoadEntityList()
        {
            entityListByName[ListClass.ClassName] = ListClass;
            LoadTypes(ClassLoader.GetSubclasses(typeof(EntityBase)));
        }

        /// <summary>
        /// For each type, the last EntityClass found among its public static fields (inherited ones
        /// included through FlattenHierarchy) owns that type's properties. A type with no such
        /// field adds no properties.
        /// </summary>
        private static void LoadTypes(Type[] types)
        {
            foreach (Type type in types)
            {
                FieldInfo[] fieldList = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
                
                EntityClass entityClass = null;

                foreach (FieldInfo field in fieldList)
                {
                    if (field.FieldType == typeof(EntityClass))
                    {
                        // Writes DeclaringType onto the shared static instance read from the
                        // field.
                        entityClass = field.GetValue(null) as EntityClass;
                        entityClass.DeclaringType = type;
                        
                        // A repeated name, or a different name hashing to an identifier already
                        // present, aborts the load with ArgumentException.
                        if (entityListByName.ContainsKey(entityClass.ClassName))
                        {
                            throw new ArgumentException("An entity with the name " + entityClass.ClassName + " already exists in the enitity dictionary");
                        }

                        if (entityListByName.Values.Where(item => item.BinaryIdentifier == entityClass.BinaryIdentifier).Count() > 0)
                        {
                            throw new ArgumentException("An entity with the binary id " + entityClass.BinaryIdentifier + " already exists in the enitity dictionary");
                        }

                        entityListByName[entityClass.ClassName] = entityClass;
                    }
                }

                // SortedList.Add throws ArgumentException when two properties of one type share an
                // Ordinal.
                SortedList<int,EntityProperty> sortedProperties = new SortedList<int, EntityProperty>();

                if (entityClass != null)
                {
                    foreach (FieldInfo propDef in fieldList)
                    {
                        if (typeof(EntityProperty).IsAssignableFrom(propDef.FieldType))
                        {
                            EntityProperty entityProperty = propDef.GetValue(null) as EntityProperty;

                            sortedProperties.Add(entityProperty.Ordinal, entityProperty);

                            // PropertyType is taken from the CLR property of the same name when
                            // one exists. Otherwise the value the property set for itself, such as
                            // int for address properties, stays.
                            PropertyInfo typeDef = type.GetProperty(entityProperty.PropertyName);

                            if (typeDef != null)
                            {
                                entityProperty.PropertyType = typeDef.PropertyType;
                            }
                        }
                    }

                    // A property enters a format's map only when its SerializationType has the
                    // format and its filter entry, if any, does not. Example: a property with all
                    // three formats and a SmallDeviceFormat filter lands in the ConfigTool and
                    // LargeDevice maps only.
                    foreach (EntityProperty entityProperty in sortedProperties.Values)
                    {
                        if (entityClass.filteredProperties.ContainsKey(entityProperty))
                        {
                            if (!entityClass.filteredProperties[entityProperty].HasFlag(SerializerFormats.ConfigToolFormat) &&
                                entityProperty.SerializationType.HasFlag(SerializerFormats.ConfigToolFormat))
                            {
                                entityClass.configToolEntityProperties[entityProperty.PropertyName] = entityProperty;
                            }

                            if (!entityClass.filteredProperties[entityProperty].HasFlag(SerializerFormats.SmallDeviceFormat) &&
                                entityProperty.SerializationType.HasFlag(SerializerFormats.SmallDeviceFormat))
                            {
                                entityClass.smallDeviceEntityProperties[entityProperty.PropertyName] = entityProperty;
                            }

                            if (!entityClass.filteredProperties[entityProperty].HasFlag(SerializerFormats.LargeDeviceFormat) &&
                                entityProperty.SerializationType.HasFlag(SerializerFormats.LargeDeviceFormat))
                            {
                                entityClass.largeDevicEntityProperties[entityProperty.PropertyName] = entityProperty;
                            }
                        }
                        else
                        {
                            if (entityProperty.SerializationType.HasFlag(SerializerFormats.ConfigToolFormat))
                            {
                                entityClass.configToolEntityProperties[entityProperty.PropertyName] = entityProperty;
                            }

                            if (entityProperty.SerializationType.HasFlag(SerializerFormats.SmallDeviceFormat))
                            {
                                entityClass.smallDeviceEntityProperties[entityProperty.PropertyName] = entityProperty;
                            }

                            if (entityProperty.SerializationType.HasFlag(SerializerFormats.LargeDeviceFormat))
                            {
                                entityClass.largeDevicEntityProperties[entityProperty.PropertyName] = entityProperty;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// By default excludes the property from all three formats; Dictionary.Add throws if the
        /// same property is filtered twice.
        /// </summary>
        public void AddPropertyFilterProperty(EntityProperty property, SerializerFormats format = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat)
        {
            this.filteredProperties.Add(property, format);
        }

        /// <summary>
        /// Emits one ClassDef per matching class, sorted by name, where "(All)" selects every
        /// class. The identifier prints as unsigned in decimal and hex, so -1 becomes 4294967295
        /// (0xFFFFFFFF).
        /// </summary>
        public static string GenerateMetaData(SerializerFormats format, string className)
        {
            StringBuilder metadataBuilder = new StringBuilder();

            metadataBuilder.AppendLine("<BinaryClassDefs>");
            foreach (EntityClass entity in AllEntityClasses().Where(n => n.ClassName == className || className == "(All)").OrderBy(n => n.ClassName))
            {
                metadataBuilder.AppendLine("<ClassDef name='" + entity.ClassName + "' ConfTypeId='" + ((uint)entity.BinaryIdentifier) + " (0x" + ((uint)entity.BinaryIdentifier).ToString("X") + ")'>");
                
                foreach (KeyValuePair<string, EntityProperty> entityDef in entity.GetEntityProperties(format))
                {
                    if (entityDef.Value.SerializationType.HasFlag(format))
                    {
                        // Guid properties are described as dataType Int32; pointer properties get
                        // a typeDescriptor naming their CLR property type.
                        if (entityDef.Value is EntityGuidProperty)
                        {
                            EntityClass.AddPropDescription(metadataBuilder, entityDef.Value, entityDef.Value.PropertyName, typeof(int).Name, string.Empty, string.Empty);
                        }
                        else if (entityDef.Value is EntityPointerProperty)
                        {
                            EntityClass.AddPropDescription(metadataBuilder, entityDef.Value, entityDef.Value.PropertyName, typeof(int).Name, string.Empty, entityDef.Value.PropertyType.Name);
                        }
                        else if (typeof(EntityBase).IsAssignableFrom(entityDef.Value.PropertyType))
                        {
                            // Each registered class declaring the property's type adds a
                            // PropertyDef naming that class. When there is none, the CLR type name
                            // is used instead.
                            bool foundEntityType = false;
                            //first search for a member class represented as an EntityBase.
                            foreach (EntityClass c in AllEntityClasses())
                            {
                                if (c.DeclaringType == entityDef.Value.PropertyType)
                                {
                                    foundEntityType = true;
                                    EntityClass.AddPropDescription(metadataBuilder, entityDef.Value, entityDef.Value.PropertyName, typeof(int).Name, string.Empty, c.ClassName);
                                }
                            }

                            if (!foundEntityType)
                            {
                                EntityClass.AddPropDescription(metadataBuilder, entityDef.Value, entityDef.Value.PropertyName, entityDef.Value.PropertyType.Name, string.Empty, entityDef.Value.PropertyType.Name);
                            }
                        }
                        else if (entityDef.Value.PropertyType.IsGenericType)
                        {
                            // For a generic type, the first type argument names the element,
                            // giving for example 'Int32[]'.
                            Type t = entityDef.Value.PropertyType.GetGenericArguments()[0];
                            EntityClass.AddPropDescription(metadataBuilder, entityDef.Value, entityDef.Value.PropertyName, typeof(int).Name, string.Empty, t.Name + "[]");
                        }
                        else
                        {
                            EntityClass.AddPropDescription(metadataBuilder, entityDef.Value, entityDef.Value.PropertyName, entityDef.Value.PropertyType.Name, string.Empty, entityDef.Value.PropertyType.Name);
                        }
                    }
                }

                metadataBuilder.AppendLine("</ClassDef>");
            }

            metadataBuilder.AppendLine("</BinaryClassDefs>");

            return metadataBuilder.ToString();
        }

        /// <summary>
        /// Picks one descriptor in priority order: fixedSize, then dataType when no type class or
        /// pointer type is given, then externalPointerTo, then typeDescriptor. Example: a String
        /// property with FixedSizeProperty 32 gives fixedSize='String[32]'.
        /// </summary>
        private static void AddPropDescription(StringBuilder builder, EntityProperty prop, string propName, string propType, string pointerType, string propertyTypeClass)
        {
            builder.Append("<PropertyDef name='" + propName);
            if (prop.FixedSizeProperty > 0)
            {
                builder.Append("' fixedSize='" + propertyTypeClass + (prop.FixedSizeProperty > 0 ? "[" + prop.FixedSizeProperty + "]" : string.Empty));
            }
            else if (string.IsNullOrEmpty(pointerType) && string.IsNullOrEmpty(propertyTypeClass))
            {
                builder.Append("' dataType='" + propType + (prop.FixedSizeProperty > 0 ? "[" + prop.FixedSizeProperty + "]" : string.Empty));
            }
            else if (!string.IsNullOrEmpty(pointerType))
            {
                builder.Append("'  externalPointerTo='" + pointerType);
            }
            else
            {
                builder.Append("'  typeDescriptor='" + propertyTypeClass);
            }

            // Any subclass adds its runtime type name, e.g. transformation='EntityGuidProperty'.
            if (prop.GetType().Name != "EntityProperty")
            {
                builder.Append("'  transformation='" + prop.GetType().Name);
            }

            builder.Append("'/>");
        }

        /// <summary>
        /// Starts from a 4-byte header. It adds each written property's size, by the
        /// GetPropertySize rule, plus the padding ByteBuilder.GetPadLength returns for that size.
        /// </summary>
        public int CalculateSize(SerializerFormats format)
        {
            int definitionSize = 4;

            foreach (EntityProperty prop in GetEntityProperties(format).Values)
            {
                if (prop.SerializationType.HasFlag(format))
                {
                    int propSize = 0;

                    if (prop.FixedSizeProperty > 0)
                    {
                        propSize += prop.FixedSizeProperty;
                    }
                    else if (prop.PropertyType.IsValueType &&
                        prop.PropertyType != typeof(System.Guid) &&
                        !prop.PropertyType.IsEnum &&
                        prop.PropertyType != typeof(System.Drawing.Color))
                    {
                        propSize += Marshal.SizeOf(prop.PropertyType);
                    }
                    else
                    {
                        propSize += 4;
                    }

                    definitionSize += propSize + ByteBuilder.GetPadLength(propSize);
                }
            }

            return definitionSize;
        }

        /// <summary>
        /// Walks properties in the same order and adds sizes the same way as CalculateSize,
        /// returning the running total on reaching the property. Example: with an int before a
        /// double, the double's offset is 4 + 4 + GetPadLength(4). A property not written in the
        /// format yields the full record size.
        /// </summary>
        public int CalculateOffset(SerializerFormats format, EntityProperty property)
        {
            int definitionSize = 4;

            foreach (EntityProperty prop in GetEntityProperties(format).Values)
            {
                if (prop.SerializationType.HasFlag(format))
                {
                    if (prop == property)
                    {
                        return definitionSize;
                    }

                    int propSize = 0;

                    propSize += this.GetPropertySize(prop);

                    definitionSize += propSize + ByteBuilder.GetPadLength(propSize);
                }
            }

            return definitionSize;
        }

        /// <summary>
        /// FixedSizeProperty wins. Other value types use their marshalled size, such as 8 for
        /// double and 4 for bool; Guid, enums, Color and reference types take a 4-byte slot.
        /// </summary>
        public int GetPropertySize(EntityProperty prop)
        {
            if (prop.FixedSizeProperty > 0)
            {
                return prop.FixedSizeProperty;
            }
            else if (prop.PropertyType.IsValueType &&
                prop.PropertyType != typeof(System.Guid) &&
                !prop.PropertyType.IsEnum &&
                prop.PropertyType != typeof(System.Drawing.Color))
            {
                return Marshal.SizeOf(prop.PropertyType);
            }
            else
            {
                return 4;
            }
        }
    }
}
