using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Applications.Maps;
using System.Diagnostics.Contracts;

using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;

namespace IxtaTix.ObjectModel.Applications.Maps
{
	/// <summary>
	/// A satellite that is being used for navigation.
	/// </summary>
	public class NavigationSatellite : ApplicationDataBase
	{
		/// <summary>
		/// Model NavigationSatellite meta data.
		/// </summary>
		public static readonly EntityClass NavigationSatelliteClass = new EntityClass( "NavigationSatellite" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Id</c>.
		/// </summary>
		public static readonly EntityProperty IdProperty = new EntityProperty( 100, "Id" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>GnssConstellation</c>.
		/// </summary>
		public static readonly EntityProperty GnssConstellationProperty = new EntityProperty( 101, "GnssConstellation" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Snr</c>.
		/// </summary>
		public static readonly EntityProperty SnrProperty = new EntityProperty( 102, "Snr" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Elevation</c>.
		/// </summary>
		public static readonly EntityProperty ElevationProperty = new EntityProperty( 103, "Elevation" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Azimuth</c>.
		/// </summary>
		public static readonly EntityProperty AzimuthProperty = new EntityProperty( 104, "Azimuth" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Prn</c>.
		/// </summary>
		public static readonly EntityProperty PrnProperty = new EntityProperty( 105, "Prn" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>LastUpdate</c>.
		/// </summary>
		public static readonly EntityProperty LastUpdateProperty = new EntityProperty( 106, "LastUpdate" );

		/// <summary>
		/// Gets or sets the value of the property <c>Id</c>.
		/// </summary>
		public int Id
		{
			// Id and Prn are kept as separate values and nothing here ties one to the other.
			get { return this.GetValue<int>( IdProperty ); }
			set { this.SetValue( IdProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>Snr</c>.
		/// </summary>
		public int Snr
		{
			// Snr is stored as a whole number; any fractional part has to be dropped before it is
			// set.
			get { return this.GetValue<int>( SnrProperty ); }
			set { this.SetValue( SnrProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>GnssConstellation</c>.
		/// </summary>
		public GnssConstellation GnssConstellation
		{
			get { return this.GetValue<GnssConstellation>( GnssConstellationProperty ); }
			set { this.SetValue( GnssConstellationProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>Elevation</c>.
		/// </summary>
		public double Elevation
		{
			// Elevation and Azimuth are doubles with no range check, so any value the receiver
			// supplies is stored unchanged.
			get { return this.GetValue<double>( ElevationProperty ); }
			set { this.SetValue( ElevationProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>Azimuth</c>.
		/// </summary>
		public double Azimuth
		{
			get { return this.GetValue<double>( AzimuthProperty ); }
			set { this.SetValue( AzimuthProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>Prn</c>.
		/// </summary>
		public int Prn
		{
			get { return this.GetValue<int>( PrnProperty ); }
			set { this.SetValue( PrnProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>LastUpdate</c>.
		/// </summary>
		public int LastUpdate
		{
			// LastUpdate is a plain int; this class does not fix its unit or its epoch.
			get { return this.GetValue<int>( LastUpdateProperty ); }
			set { this.SetValue( LastUpdateProperty, value ); }
		}
	}
}
