/*
 * Holds a map setup: the chosen map engine, a MapData object and a per-language set of dealer
 * category names. The constructor fills both reference-typed values, so they exist as soon as the
 * object does. It also uses the current configuration to match the name set to the configured
 * languages. The validation and serialization hooks add nothing of their own and forward to
 * ApplicationDataBase.
 */
using System.Xml.Serialization;

using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Application data holding the map engine choice, the chart data and a per-language dealer
    /// category name, serialized to the ConfigToolFormat (XML) and large device formats.
    /// </summary>
    public class M2MapData : ApplicationDataBase
    {
        public static readonly EntityClass MapDataClass = new EntityClass("M2MapData");

        /// <summary>
        /// These three descriptors pass a serializer-format mask and set no DisplayOrdinal or fixed
        /// size, unlike the other entity classes in this document.
        /// </summary>
        public static readonly EntityProperty MapEngineProperty = new EntityProperty(100, "MapEngine", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty NavionicsMapDataProperty = new EntityProperty(101, "NavionicsMapData", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty DealerCategoryNameProperty = new EntityProperty(102, "DealerCategoryName", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public MapEngine MapEngine
        {
            get { return GetValue<MapEngine>(M2MapData.MapEngineProperty); }
            set { SetValue(M2MapData.MapEngineProperty, value); }
        }

        public MapData NavionicsMapData
        {
            get { return GetValue<MapData>(M2MapData.NavionicsMapDataProperty); }
            set { SetValue(M2MapData.NavionicsMapDataProperty, value); }
        }

        public StringInstanceSet DealerCategoryName
        {
            get { return GetValue<StringInstanceSet>(M2MapData.DealerCategoryNameProperty); }
            set { SetValue(M2MapData.DealerCategoryNameProperty, value); }
        }

        public M2MapData()
        {
            // Each instance gets its own new MapData, so NavionicsMapData is already set before
            // any caller reads it.
            this.NavionicsMapData = new MapData();

            //set dealer access name
            this.DealerCategoryName = new StringInstanceSet();
            // ConfigurationService.CurrentConfiguration must be reachable whenever an M2MapData is
            // constructed. The set handed to VerifyLanguages is the same object just stored in
            // DealerCategoryName.
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(this.DealerCategoryName);
        }

        protected override void OnValidate(ValidationItemCollection validationItems)
        {
            // The argument is checked under the name ValidationItemCollection, and only then does
            // base validation run. This class adds no validation items of its own.
            Utility.Arg.ValidateNotNull("ValidationItemCollection", validationItems);

            base.OnValidate(validationItems);
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
        }

        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);
        }
    }
}
