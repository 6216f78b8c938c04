/*
 * Writes an entity's font group reference as a four-byte font group ID. GetByteValue builds the
 * fonts list once per serializer and stores it in SharedContext under "FontGroups", so later calls
 * in the same run reuse it. It then scans the configured font groups for one whose GUID string or
 * name equals the stored value. If the value is null or nothing matches, the default font group's
 * ID is written instead.
 */
using System;
using System.Linq;
using System.Text;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.CultureInformation;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// Maps a font group GUID or name to its font group ID
    /// </summary>
    public class FontGroupProperty : EntityProperty, ICacheableReference
    {
        public override bool IsObjectPointer
        {
            get { return false; }
        }

        public bool ThrowsOnCacheMiss
        {
            get;
            set;
        } = true;

        public FontGroupProperty(int ordinal, string propertyName) : base(ordinal, propertyName)
        {
        }

        public FontGroupProperty(int ordinal, string propertyName, string label, string group) : base (ordinal, propertyName, label, group)
        {
        }

        public override byte[] GetByteValue(EntityDataSerializer serializer, EntityBase entity)
        {
            Arg.ValidateNotNull("serializer", serializer);
            object fontsListObject;
            FontsList fontsList;
            object fontGroupToLocate = GetValue(entity, serializer);

            // Get Fonts Groups from configuration if not already collected.
            if (!serializer.SharedContext.TryGetValue("FontGroups", out fontsListObject))
            {
                // The chained assignment fills the local and the shared cache together, so later
                // properties serialized by this serializer skip GatherFonts.
                serializer.SharedContext["FontGroups"] = fontsList = ConfigurationService.CurrentConfiguration.CultureConfiguration.GatherFonts();
            }
            else
            {
                fontsList = fontsListObject as FontsList;
            }

            // Locate the correct index from Guid
            if (fontGroupToLocate != null)
            {
                foreach (GaugeInformation.FontGroup fontGroup in ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups)
                {
                    // Check the GUID then the Name
                    if (fontGroup.GuidAsString == fontGroupToLocate.ToString() ||
                        fontGroup.Name == fontGroupToLocate.ToString())
                    {
                        // The GUID and the name are tested in one condition, so the first group in
                        // configuration order that matches either one wins.
                        return BitConverter.GetBytes(fontsList.GetFontGroupID(fontGroup));
                    }
                }
            }

            // Reached when the value is null or no configured group matches, so output always
            // holds a valid ID rather than failing.
            return BitConverter.GetBytes(fontsList.GetFontGroupID(ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup));
         }
    }
}
