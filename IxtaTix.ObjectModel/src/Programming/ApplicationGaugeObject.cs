/*
 * Stores a gauge object's device name together with a pointer-typed property naming its gauge.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming;

public class ApplicationGaugeObject : EntityBase
{
    public static readonly EntityClass ApplicationGaugeObjectClass = new EntityClass("ApplicationGaugeObject") { LegacyName = "Application GaugeObject" };
    /// <summary>
    /// Declared as a pointer property, unlike the plain device name property, though both are
    /// exposed as strings.
    /// </summary>
    public static readonly EntityPointerProperty GaugeProperty = new EntityPointerProperty(100, "Gauge");
    public static readonly EntityProperty GaugeObjectDeviceNameProperty = new EntityProperty(101, "GaugeObjectDeviceName");

    public string GaugeObjectDeviceName
    {
        get { return GetValue<string>(GaugeObjectDeviceNameProperty); }
        set { SetValue(GaugeObjectDeviceNameProperty, value); }
    }

    public string Gauge
    {
        get { return GetValue<string>(GaugeProperty); }
        set { SetValue(GaugeProperty, value); }
    }
}
