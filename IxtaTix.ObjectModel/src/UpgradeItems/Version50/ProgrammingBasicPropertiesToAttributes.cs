using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version50
{
    /// <summary>
    /// Upgrades the programming configuration file at 5.692 by turning leaf elements of simple
    /// property type into attributes on their parent element.
    /// </summary>
    public class ProgrammingBasicPropertiesToAttributes : UpgradeMethod
    {
        public ProgrammingBasicPropertiesToAttributes() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "5.692")
        {

        }

        /// <summary>
        /// Only the root's direct children are considered here; any child that has elements is
        /// handed to ConvertElementsToAttributes, which walks its subtree.
        /// </summary>
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            XElement rootElement = document.Elements().First();
            List<XElement> removeElementList = new List<XElement>();
            List<XElement> removeAppActionElementList = new List<XElement>();
            IEnumerable<XElement> rootElements = from elementNode in rootElement.Elements()
                                                 select elementNode;
            EntityClass entityClass = EntityClass.GetEntityClass(rootElement.Name.LocalName);

            // Elements are only collected during the walk and removed afterwards, because removing
            // an element while enumerating its siblings would cut the enumeration short.
            foreach (var elementNode in rootElements)
            {
                if (elementNode.HasElements)
                {
                    removeAppActionElementList = ConvertElementsToAttributes(elementNode);
                    removeElementList.AddRange(removeAppActionElementList);
                }
                else
                {
                    // The property retrieval will work off a Type with many properties in one convenient place.
                    var entityClassProps = entityClass.GetEntityProperties(SerializerFormats.ConfigToolFormat);
                    // A leaf whose name is not a known XML property of the root class keeps its
                    // element form.
                    EntityProperty property = null;
                    // Check if its in the application config to _be_ moved to an Attribute
                    // or to remain as an element.
                    if (entityClassProps.TryGetValue(elementNode.Name.LocalName, out property))
                    {
                        // any EntityBase is really a child object, should custom serialize itself.
                        // All IList (and generic lists) are child collections, and should not become an Attribute.
                        // Color objects are a child object as well.
                        // ICustomSerializerData is an object that will be serialized custom
                        if (!typeof(EntityBase).IsAssignableFrom(property.PropertyType) &
                            !typeof(System.Collections.IList).IsAssignableFrom(property.PropertyType) &
                            !typeof(System.Collections.Generic.IList<string>).IsAssignableFrom(property.PropertyType) &
                            !typeof(System.Collections.Generic.IList<int>).IsAssignableFrom(property.PropertyType) &
                            !typeof(System.Drawing.Color).IsAssignableFrom(property.PropertyType) &
                            !typeof(System.Drawing.PointF).IsAssignableFrom(property.PropertyType) &
                            !typeof(ICustomSerializerData).IsAssignableFrom(property.PropertyType))
                        {
                            // The attribute keeps the element's name and text, so a leaf
                            // <Width>5</Width> becomes Width="5" on the parent. Adding a second
                            // attribute with the same name as an existing one throws.
                            XAttribute attributeNode = new XAttribute(elementNode.Name, elementNode.Value);
                            elementNode.Parent.Add(attributeNode);
                            removeElementList.Add(elementNode);
                        }
                    }
                }
            }

            // Removes the converted leaves from every level, including those collected by the
            // recursive calls.
            foreach (var elementNode in removeElementList)
            {
                elementNode.Remove();
            }
        }
        /// <summary>
        /// Walks one subtree, turning its leaves into attributes on their parents, and returns the
        /// converted leaves so the caller can remove them once the walk is done.
        /// </summary>
        private List<XElement> ConvertElementsToAttributes(XElement element)
        {
            List<XElement> removeAppActionElementList = new List<XElement>();
            List<XElement> removeChildren = new List<XElement>();
            var elementChildren = from elementNode in element.Elements()
                                  select elementNode;

            EntityClass entityClass = EntityClass.GetEntityClass(element.Name.LocalName);
            // Properties are looked up on the class of the element being walked, not on the class
            // of the leaf itself.
            foreach (var elementNode in elementChildren)
            {
                if (elementNode.HasElements)
                {

                    EntityClass childClass = EntityClass.GetEntityClass(elementNode.Name.LocalName); ;
                    // Nested results are added to this level's list so that a single removal pass
                    // at the top covers the whole tree.
                    removeChildren = ConvertElementsToAttributes(elementNode);
                    removeAppActionElementList.AddRange(removeChildren);
                }
                else
                {
                    EntityProperty property = null;
                    // If the element name maps to no entity class, its leaves are left as
                    // elements.
                    if (entityClass != null)
                    {
                        var entityClassProps = entityClass.GetEntityProperties(SerializerFormats.ConfigToolFormat);
                        // Check if its in the application config to _be_ moved to an Attribute
                        // or to remain as an element.
                        if (entityClassProps.TryGetValue(elementNode.Name.LocalName, out property))
                        {
                            // any EntityBase is really a child object, should custom serialize itself.
                            // All IList (and generic lists) are child collections, and should not become an Attribute.
                            // Color objects are a child object as well.
                            // ICustomSerializerData is an object that will be serialized custom
                            if (!typeof(EntityBase).IsAssignableFrom(property.PropertyType) &
                                !typeof(System.Collections.IList).IsAssignableFrom(property.PropertyType) &
                                !typeof(System.Collections.Generic.IList<string>).IsAssignableFrom(property.PropertyType) &
                                !typeof(System.Collections.Generic.IList<int>).IsAssignableFrom(property.PropertyType) &
                                !typeof(System.Drawing.Color).IsAssignableFrom(property.PropertyType) &
                                !typeof(System.Drawing.PointF).IsAssignableFrom(property.PropertyType) &
                                !typeof(ICustomSerializerData).IsAssignableFrom(property.PropertyType))
                            {
                                XAttribute attributeNode = new XAttribute(elementNode.Name, elementNode.Value);
                                elementNode.Parent.Add(attributeNode);
                                removeAppActionElementList.Add(elementNode);
                            }
                        }
                    }
                }
            }
            return removeAppActionElementList;
        }
    }
}
