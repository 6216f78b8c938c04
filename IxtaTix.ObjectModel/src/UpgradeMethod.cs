/*
 * Base class for one upgrade step. It names the section Path it applies to and the Version that
 * section reaches, and UpgradeData edits the parsed document in place. The helpers read or write a
 * property that may be stored as either an attribute or a child element. UpgradeXElementExtensions
 * exposes them as extension methods through internal wrappers.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel
{
    public abstract class UpgradeMethod
    {
        public string Path { get; private set; }
        public NamedVersion Version { get; private set; }

        protected UpgradeMethod(string path, long version)
        {
            this.Path = path;
            // The digit string is split as major, minor, then five patch digits. For example,
            // 1203456 becomes "1.2.03456". Fewer than seven digits makes Substring throw, and
            // digits past the seventh are dropped.
            this.Version = new NamedVersion(version.ToString()[0] + "." + version.ToString()[1] + "." + version.ToString().Substring(2, 5));
        }

        protected UpgradeMethod(string path, string version)
        {
            this.Path = path;
            this.Version = new NamedVersion(version);
        }


        /// <summary>
        /// Called by UpgradeEngine for each section on this Path that is older than Version, with
        /// that run's shared context.
        /// </summary>
        public abstract void UpgradeData(XDocument document, Dictionary<string, object> context);

        /// <summary>
        /// An attribute wins over a child element of the same name. Returns null when neither
        /// exists or the parent is null.
        /// </summary>
        protected static string GetAttributeOrElementValue(XElement parentElement, string propertyName)
        {
            XAttribute attrib = parentElement?.Attribute(propertyName);
            if (attrib != null)
                return attrib.Value;

            XElement element = parentElement?.Element(propertyName);
            return element?.Value;
        }

        /// <summary>
        /// Internal wrappers so the extension class can reach the protected helpers.
        /// </summary>
        internal static string GetValue(XElement parentElement, string propertyName)
        {
            return GetAttributeOrElementValue(parentElement, propertyName);
        }

        internal static void SetValue(XElement parentElement, string propertyName, string propertyValue)
        {
            SetAttributeOrElementValue(parentElement, propertyName, propertyValue);
        }

        /// <summary>
        /// Updates the attribute and the element when both exist. When neither exists it creates
        /// nothing and does nothing.
        /// </summary>
        protected static void SetAttributeOrElementValue(XElement parentElement, string propertyName, string propertyValue)
        {
            var attrib = parentElement?.Attribute(propertyName);
            if (attrib != null)
                attrib.Value = propertyValue;
            XElement element = parentElement?.Element(propertyName);
            if (element != null)
                element.Value = propertyValue;
        }
    }

    /// <summary>
    /// Lets upgrade steps call GetAttributeOrElementValue on an element.
    /// </summary>
    public static class UpgradeXElementExtensions
    {
        public static string GetAttributeOrElementValue(this XElement parentElement, string propertyName)
        {
            return UpgradeMethod.GetValue(parentElement, propertyName);
        }

        public static void SetAttributeOrElementValue(this XElement parentElement, string propertyName, string propertyValue)
        {
            UpgradeMethod.SetValue(parentElement, propertyName, propertyValue);
        }
    }
}
