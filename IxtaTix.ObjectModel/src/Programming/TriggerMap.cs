using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming;

/// <summary>
/// The trigger mappings of one page view: PageView.TriggerMap holds this map's guid, and the
/// map lives in PageViewConfiguration.TriggerMaps.
/// </summary>
public class TriggerMap : EntityBase
{
    public static readonly EntityClass TriggerMapClass = new EntityClass("TriggerMap");
    public static readonly EntityProperty TriggerMappingsProperty = new EntityProperty(101, "TriggerMappings");

    public EntityCollection<TriggerMapping> TriggerMappings
    {
        get { return GetValue<EntityCollection<TriggerMapping>>(TriggerMappingsProperty); }
        private set { if (value != null) { SetValue(TriggerMappingsProperty, value); } }
    }

    public TriggerMap()
    {
        TriggerMappings = new EntityCollection<TriggerMapping>();
    }
}
