using System.Xml;

namespace IxtaTix.ObjectModel.Framework.Utility
{
    /// <summary>
    /// Helpers for building System.Xml documents.
    /// </summary>
    public static class XmlUtilities
    {
        /// <summary>
        /// Appends a new element to a node (a document or an element) and returns it.
        /// </summary>
        public static XmlElement AddXmlElement(XmlNode parent, string name)
        {
            XmlDocument document = parent as XmlDocument ?? parent.OwnerDocument;
            XmlElement element = document.CreateElement(name);
            parent.AppendChild(element);
            return element;
        }

        public static XmlAttribute AddXmlAttribute(XmlElement element, string name, string value)
        {
            XmlAttribute attribute = element.OwnerDocument.CreateAttribute(name);
            attribute.Value = value;
            element.Attributes.Append(attribute);
            return attribute;
        }
    }
}
