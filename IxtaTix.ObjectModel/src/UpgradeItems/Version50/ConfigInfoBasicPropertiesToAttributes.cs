/*
 * Flattens ConfigurationInfo XML by moving leaf elements that hold simple entity property values
 * into attributes of their parent. The root's direct children are handled in UpgradeData. Nested
 * elements go through the recursive ConvertElementsToAttributes, which resolves each level's
 * entity class from that element's local name. Converted elements are only collected during the
 * walk, and the one Remove call at the end detaches them after enumeration is done.
 */
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version50
{
    public class ConfigInfoBasicPropertiesToAttributes : UpgradeMethod
    {
        /// <summary>
        /// Targets ConfigurationInfo/ConfigurationInfo.xml with version string 5.692.
        /// </summary>
        public ConfigInfoBasicPropertiesToAttributes() : base("ConfigurationInfo/ConfigurationInfo.xml", "5.692")
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // First throws on a document without a root; the root's local name selects the entity
            // class used for its direct leaf children.
            XElement rootNode = document.Elements().First();
            List<XElement> removeElements = new List<XElement>();
            List<XElement> resultElements = new List<XElement>();

            var elementChildren = from elementNode in rootNode.Elements() select elementNode;
            var entityClass = EntityClass.GetEntityClass(rootNode.Name.LocalName);

            foreach (var element in elementChildren)
            {
                if (element.HasElements)
                {
                    resultElements = ConvertElementsToAttributes(element);
                    removeElements.AddRange(resultElements);
                }
                else
                {
                    EntityProperty prop = null;
                    // A leaf whose name is not in the ConfigToolFormat property table is left as
                    // an element.
                    if (entityClass.GetEntityProperties(SerializerFormats.ConfigToolFormat).TryGetValue(element.Name.LocalName, out prop))
                    {
                        // Entity, list, Color and custom-serialized property types keep element
                        // form. Example: <Info><Count>2</Count></Info> with an int Count property
                        // becomes <Info Count="2"/>.
                        if (!typeof(EntityBase).IsAssignableFrom(prop.PropertyType) &&
                           !typeof(System.Collections.IList).IsAssignableFrom(prop.PropertyType) &&
                           !typeof(IList<string>).IsAssignableFrom(prop.PropertyType) &&
                           !typeof(IList<int>).IsAssignableFrom(prop.PropertyType) &&
                           !typeof(Color).IsAssignableFrom(prop.PropertyType) &&
                           !typeof(ICustomSerializerData).IsAssignableFrom(prop.PropertyType))
                        {
                            // Only the element's name and text value carry over; Add throws if the
                            // parent already holds an attribute with the same name.
                            XAttribute newAttrib = new XAttribute(element.Name, element.Value);
                            element.Parent.Add(newAttrib);
                            removeElements.Add(element);
                        }
                    }
                }
            }
            // Detaching happens only after the loop, so the children query is not changed while it
            // is being enumerated.
            removeElements.Remove();
        }

        /// <summary>
        /// Walks element's subtree, converting qualifying leaves into attributes on their own
        /// parent, and returns all converted leaves without removing them; the caller owns removal.
        /// </summary>
        private List<XElement> ConvertElementsToAttributes(XElement element)
        {
            List<XElement> results = new List<XElement>();
            List<XElement> resultElements = new List<XElement>();
            var elementChildren = from elementNode in element.Elements() select elementNode;
            var entityClass = EntityClass.GetEntityClass(element.Name.LocalName);
            foreach (var elem in elementChildren)
            {
                if (elem.HasElements)
                {
                    var childEclass = EntityClass.GetEntityClass(elem.Name.LocalName);
                    resultElements = ConvertElementsToAttributes(elem);
                    results.AddRange(resultElements);
                }
                else
                {
                    EntityProperty prop = null;
                    // A missing entity class for element leaves its leaf children untouched, but
                    // deeper elements are still visited.
                    if (entityClass != null && entityClass.GetEntityProperties(SerializerFormats.ConfigToolFormat).TryGetValue(elem.Name.LocalName, out prop))
                    {
                        if (!typeof(EntityBase).IsAssignableFrom(prop.PropertyType) &&
                            !typeof(System.Collections.IList).IsAssignableFrom(prop.PropertyType) &&
                            !typeof(IList<string>).IsAssignableFrom(prop.PropertyType) &&
                            !typeof(IList<int>).IsAssignableFrom(prop.PropertyType) &&
                            !typeof(Color).IsAssignableFrom(prop.PropertyType) &&
                            !typeof(ICustomSerializerData).IsAssignableFrom(prop.PropertyType))
                        {
                            XAttribute newAttrib = new XAttribute(elem.Name, elem.Value);
                            elem.Parent.Add(newAttrib);
                            results.Add(elem);
                        }
                    }
                }
            }
            return results;
        }
    }
}
