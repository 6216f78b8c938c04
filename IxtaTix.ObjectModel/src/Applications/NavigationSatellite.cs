using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Satellite, based on https://www.gps.gov/technical/icwg/meetings/2017/09/SV-Nomenclature-20170921-FINAL.pdf
    /// </summary>
    public class NavigationSatellite : ApplicationDataBase
    {
        /// <summary>
        /// Navigation Satellite Entity Class.
        /// </summary>
        public static readonly EntityClass NavigationSatelliteClass = new EntityClass("NavigationSatellite");

        /// <summary>
        /// The Id Property.
        /// </summary>
        public static readonly EntityProperty IdProperty = new EntityProperty(100, "Id");
        /// <summary>
        /// The Gnss Constellation Property.
        /// </summary>
        public static readonly EntityProperty GnssConstellationProperty = new EntityProperty(101, "GnssConstellation");
        /// <summary>
        /// The SNR Property.
        /// </summary>
        public static readonly EntityProperty SnrProperty = new EntityProperty(102, "Snr");
        /// <summary>
        /// The Elevation Property.
        /// </summary>
        public static readonly EntityProperty ElevationProperty = new EntityProperty(103, "Elevation");
        /// <summary>
        /// The Azimuth Property.
        /// </summary>
        public static readonly EntityProperty AzimuthProperty = new EntityProperty(104, "Azimuth");
        /// <summary>
        /// The PRN Property.
        /// </summary>
        public static readonly EntityProperty PrnProperty = new EntityProperty(105, "Prn");
        /// <summary>
        /// The Last Update (power on tics) Property.
        /// </summary>
        public static readonly EntityProperty LastUpdateProperty = new EntityProperty(106, "LastUpdate");

        /// <summary>
        /// The sequence number (AKA the index) of the satellite NMEA message.
        /// </summary>
        public int Id { get => GetValue<int>(IdProperty); set => SetValue(IdProperty, value); }
        /// <summary>
        /// The GNSS constellation this satellite belongs to.
        /// </summary>
        public GnssConstellation GnssConstellation { get => GetValue<GnssConstellation>(GnssConstellationProperty); set => SetValue(GnssConstellationProperty, value); }
        /// <summary>
        /// The signal-to-noise ratio (or -1 if not in view).
        /// </summary>
        public int Snr { get => GetValue<int>(SnrProperty); set => SetValue(SnrProperty, value); }
        /// <summary>
        /// The vertical angle of the satellite relative to horizon in degrees (or -1 if not in view).
        /// </summary>
        public double Elevation { get => GetValue<double>(ElevationProperty); set => SetValue(ElevationProperty, value); }
        /// <summary>
        /// The horizontal angle of the satellite relative to true north in degrees (or -1 if not in view).
        /// </summary>
        public double Azimuth { get => GetValue<double>(AzimuthProperty); set => SetValue(AzimuthProperty, value); }
        /// <summary>
        /// The PRN identifier of the satellite.
        /// </summary>
        public int Prn { get => GetValue<int>(PrnProperty); set => SetValue(PrnProperty, value); }
        /// <summary>
        /// The last update (power on tics) for the satellite.
        /// </summary>
        public int LastUpdate { get => GetValue<int>(LastUpdateProperty); set => SetValue(LastUpdateProperty, value); }
    }
}
