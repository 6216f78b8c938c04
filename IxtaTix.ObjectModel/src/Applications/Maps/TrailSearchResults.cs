using System;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

using LanbeTro.Core;

namespace IxtaTix.ObjectModel.Applications.Maps
{
	/// <summary>
	/// Results from a search.
	/// </summary>
	public class TrailSearchResults : ApplicationDataBase
	{
		#region Properties

		/// <summary>
		/// Model TrailSearchResults meta data.
		/// </summary>
		public static readonly EntityClass TrailSearchResultsClass = new EntityClass( "TrailSearchResults" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Name</c>.
		/// </summary>
		public static readonly EntityProperty NameProperty = new EntityProperty( 100, "Name" ) { DisplayOrdinal = 1, FixedSizeProperty = 256 };

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Uid</c>.
		/// </summary>
		public static readonly EntityProperty UidProperty = new EntityProperty( 101, "Uid" ) { DisplayOrdinal = 2, FixedSizeProperty = 64 };

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Distance</c>.
		/// </summary>
		public static readonly EntityProperty DistanceProperty = new EntityProperty( 102, "Distance" ) { DisplayOrdinal = 3 };

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Length</c>.
		/// </summary>
		public static readonly EntityProperty LengthProperty = new EntityProperty( 103, "Length" ) { DisplayOrdinal = 4 };

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Type</c>.
		/// </summary>
		public static readonly EntityProperty TypeProperty = new EntityProperty( 104, "Type" ) { DisplayOrdinal = 5 };

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>Following</c>.
		/// </summary>
		public static readonly EntityProperty FollowingProperty = new EntityProperty( 105, "Following" ) { DisplayOrdinal = 6 };

		/// <summary>
		/// Gets or sets the value of the property <c>Name</c>.
		/// </summary>
		public String Name
		{
			// Name is declared with a fixed size of 256, and Uid with 64.
			get { return this.GetValue<String>( NameProperty ); }
			set { this.SetValue( NameProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>Uid</c>.
		/// </summary>
		public String Uid
		{
			// Uid is kept as a string, and nothing in this class checks that it is unique or has a
			// particular format.
			get { return this.GetValue<String>( UidProperty ); }
			set { this.SetValue( UidProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>Distance</c>.
		/// </summary>
		public int Distance
		{
			// Distance and Length are ints with no unit stated in this class; a negative value is
			// stored as given.
			get { return this.GetValue<int>( DistanceProperty ); }
			set { this.SetValue( DistanceProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>Length</c>.
		/// </summary>
		public int Length
		{
			get { return this.GetValue<int>( LengthProperty ); }
			set { this.SetValue( LengthProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>Type</c>.
		/// </summary>
		public int Type
		{
			// Type is an int code that is not checked against any list here.
			get { return this.GetValue<int>( TypeProperty ); }
			set { this.SetValue( TypeProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>Following</c>.
		/// </summary>
		public Boolean Following
		{
			// Following is a plain flag; nothing here stops more than one result from being marked
			// as followed.
			get { return this.GetValue<Boolean>( FollowingProperty ); }
			set { this.SetValue( FollowingProperty, value ); }
		}
		#endregion
	}
}
