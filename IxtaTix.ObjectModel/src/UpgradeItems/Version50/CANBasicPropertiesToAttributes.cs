/*
 * Flattens the CAN configuration XML by turning leaf elements that hold simple entity property
 * values into attributes on their parent element. UpgradeData walks the root's direct children. It
 * checks leaves against the root's entity class. It hands elements with children to
 * ConvertElementsToAttributes, which recurses and looks up each nested element's own entity class.
 * Both paths add the attribute at once but only collect the converted elements, and the single
 * Remove call at the end detaches them all after the Elements() enumeration has finished.
 */
using IxtaTix.ObjectModel.CANbusInformation;
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version50
{
    public class CANBasicPropertiesToAttributes : UpgradeMethod
    {
        /// <summary>
        /// Registers the CAN configuration file path and the version string 5.692 with the base
        /// UpgradeMethod.
        /// </summary>
        public CANBasicPropertiesToAttributes() : base(CANConfiguration.CANConfigFilePath, "5.692")
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // First throws if the document has no root element; the root's local name also picks
            // the entity class whose property table decides which leaves convert.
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
                    // A leaf with no matching entry in the ConfigToolFormat property table stays
                    // an element.
                    if (entityClass.GetEntityProperties(SerializerFormats.ConfigToolFormat).TryGetValue(element.Name.LocalName, out prop))
                    {
                        // Only scalar-like property types convert, while entity references, lists,
                        // Color and custom-serialized values keep element form. Example:
                        // <Root><Timeout>5</Timeout></Root> with an int Timeout property becomes
                        // <Root Timeout="5"/>.
                        if (!typeof(EntityBase).IsAssignableFrom(prop.PropertyType) && 
                           !typeof(System.Collections.IList).IsAssignableFrom(prop.PropertyType) && 
                           !typeof(IList<string>).IsAssignableFrom(prop.PropertyType) && 
                           !typeof(IList<int>).IsAssignableFrom(prop.PropertyType) &&
                           !typeof(Color).IsAssignableFrom(prop.PropertyType) && 
                           !typeof(ICustomSerializerData).IsAssignableFrom(prop.PropertyType))
                        {
                            // The attribute keeps the element's full XName and only its text
                            // value, so any attributes on the leaf are lost when it is removed;
                            // Add throws if the parent already has an attribute of that name.
                            XAttribute newAttrib = new XAttribute(element.Name, element.Value);
                            element.Parent.Add(newAttrib);
                            removeElements.Add(element);
                        }
                    }                  
                }
            }
            // Removal waits until here so that no child is detached while the lazily enumerated
            // children are still being walked.
            removeElements.Remove();
        }

        /// <summary>
        /// Converts qualifying leaves under element, using element's local name as the entity
        /// class, and returns every converted leaf of the whole subtree for the caller to remove;
        /// nothing is detached here.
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
                    // When no entity class matches element's name, its leaf children stay as
                    // elements, though nested elements are still recursed.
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
