using System;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

using LanbeTro.Core;

namespace IxtaTix.ObjectModel.Applications.Maps
{
	/// <summary>
	/// A previously used trail search term.
	/// </summary>
	public class TrailSearchHistory : ApplicationDataBase
	{
		#region Properties

		/// <summary>
		/// Model TrailSearchHistory meta data.
		/// </summary>
		public static readonly EntityClass TrailSearchHistoryClass = new EntityClass( "TrailSearchHistory" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>SearchTerm</c>.
		/// </summary>
		public static readonly EntityProperty SearchTermProperty = new EntityProperty( 100, "SearchTerm" ) { DisplayOrdinal = 1, FixedSizeProperty = 256 };

		/// <summary>
		/// Gets or sets the value of the property <c>SearchTerm</c>.
		/// </summary>
		public String SearchTerm
		{
			// SearchTerm is declared with a fixed size of 256, the same as
			// TrailSearchResults.Name. Nothing here stops the same term from being stored twice or
			// an empty term from being stored.
			get { return this.GetValue<String>( SearchTermProperty ); }
			set { this.SetValue( SearchTermProperty, value ); }
		}
		#endregion
	}
}
