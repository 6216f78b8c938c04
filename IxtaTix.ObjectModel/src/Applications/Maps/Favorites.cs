using System;
using System.ComponentModel;

using IxtaTix.ObjectModel.Framework;

using LanbeTro.Core;

namespace IxtaTix.ObjectModel.Applications.Maps
{
	/// <summary>
	/// A saved favorite location.
	/// </summary>
	public class Favorites : EntityBase
	{
		#region Properties

		/// <summary>
		/// Model Favorites meta data.
		/// </summary>
		public static readonly EntityClass FavoritesClass = new EntityClass( "Favorites" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Description</c>.
		/// </summary>
		public static readonly EntityProperty DescriptionProperty = new EntityProperty( 100, "Description" ) { DisplayOrdinal = 1, FixedSizeProperty = 100 };

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>FilePath</c>.
		/// </summary>
		public static readonly EntityProperty FilePathProperty = new EntityProperty( 101, "FilePath" ) { DisplayOrdinal = 2, FixedSizeProperty = 100 };

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Count</c>.
		/// </summary>
		public static readonly EntityProperty CountProperty = new EntityProperty( 102, "Count" ) { DisplayOrdinal = 3 };

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Latitude</c>.
		/// </summary>
		public static readonly EntityProperty LatitudeProperty = new EntityProperty( 103, "Latitude" ) { DisplayOrdinal = 4 };

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Longitude</c>.
		/// </summary>
		public static readonly EntityProperty LongitudeProperty = new EntityProperty( 104, "Longitude" ) { DisplayOrdinal = 5 };

		/// <summary>
		/// Gets or sets the value of the property <c>Description</c>.
		/// </summary>
		public Byte[] Description
		{
			// Description is kept as raw bytes rather than a string, and its property is declared
			// with a fixed size of 100. Any conversion to or from text is left to the caller.
			get { return this.GetValue<Byte[]>( DescriptionProperty ); }
			set { this.SetValue( DescriptionProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>FilePath</c>.
		/// </summary>
		public Byte[] FilePath
		{
			// FilePath is also kept as raw bytes, with the same fixed size of 100 as Description.
			get { return this.GetValue<Byte[]>( FilePathProperty ); }
			set { this.SetValue( FilePathProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>Count</c>.
		/// </summary>
		public int Count
		{
			// Count is a plain int with no range check in this class; zero or negative values are
			// stored as given.
			get { return this.GetValue<int>( CountProperty ); }
			set { this.SetValue( CountProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>Latitude</c>.
		/// </summary>
		public float Latitude
		{
			// Latitude and Longitude are single-precision floats. At around 100 degrees a float
			// keeps about 7 significant digits, so the position is resolved only to roughly 1e-5
			// degrees.
			get { return this.GetValue<float>( LatitudeProperty ); }
			set { this.SetValue( LatitudeProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>Longitude</c>.
		/// </summary>
		public float Longitude
		{
			get { return this.GetValue<float>( LongitudeProperty ); }
			set { this.SetValue( LongitudeProperty, value ); }
		}
		#endregion
	}
}
