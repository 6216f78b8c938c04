using System;
using System.Linq;
using System.ComponentModel;

using LanbeTro.Core;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework.Utility;

using IxtaTix.Core.SlippyMapProto;
using System.Threading;

namespace IxtaTix.ObjectModel.Applications.Maps
{
	/// <summary>
	/// Data for map application.
	/// </summary>
	public class M2MapData : ApplicationDataBase
	{
		/// <summary>
		/// Model M2MapData meta data.
		/// </summary>
		public static readonly EntityClass MapDataClass = new EntityClass( "M2MapData" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>MapEngine</c>.
		/// </summary>
		public static readonly EntityProperty MapEngineProperty = new EntityProperty( 100, "MapEngine", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>NavionicsMapData</c>.
		/// </summary>
		public static readonly EntityProperty NavionicsMapDataProperty = new EntityProperty( 101, "NavionicsMapData", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DealerCategoryName</c>.
		/// </summary>
		public static readonly EntityProperty DealerCategoryNameProperty = new EntityProperty( 102, "DealerCategoryName", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat );

		/// <summary>
		/// The static attribute <c>ImageEntityProperty</c> for property <c>TrackStartImage</c>.
		/// </summary>
		public static readonly EntityImageIdProperty TrackStartImageProperty = new EntityImageIdProperty( 103, "TrackStartImage" );

		/// <summary>
		/// The static attribute <c>ImageEntityProperty</c> for property <c>TrackMiddleImage</c>.
		/// </summary>
		public static readonly EntityImageIdProperty TrackMiddleImageProperty = new EntityImageIdProperty( 104, "TrackMiddleImage" );

		/// <summary>
		/// The static attribute <c>ImageEntityProperty</c> for property <c>TrackFinishImage</c>.
		/// </summary>
		public static readonly EntityImageIdProperty TrackFinishImageProperty = new EntityImageIdProperty( 105, "TrackFinishImage" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>SlippyMapTileSize</c>.
		/// </summary>
		public static readonly EntityProperty SlippyMapTileSizeProperty = new EntityProperty( 106, "SlippyMapTileSize", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>NavigationEnabled</c>.
		/// </summary>
		public static readonly EntityProperty NavigationEnabledProperty = new EntityProperty( 107, "NavigationEnabled" );

		/// <summary>
		/// Initializes a new instance of the <c>M2MapData</c> class.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public M2MapData() : base()
		{
		    // The constructor fills every reference-typed property so a fresh instance never hands
		    // out null for chart data or the category name set; only MapEngine, the track images
		    // and NavigationEnabled start from the store's defaults.
		    this.NavionicsMapData = new MapData();
		    // Tile size starts at the 256 member of SlippyMapTileSizes; serialized data that
		    // carries its own value replaces this default.
		    this.SlippyMapTileSize = SlippyMapTileSizes.TileSize256;
		    // The set has to exist before the next line, which passes it in to be checked against
		    // the configured languages.
		    this.DealerCategoryName = new StringInstanceSet();

		    // This reads the current configuration while the object is being built, so an
		    // M2MapData can only be created once ConfigurationService.CurrentConfiguration and its
		    // culture configuration are available.
		    ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages( this.DealerCategoryName );

		    // NOTE: for now only show this to internal users (or devs).
		    this.NavigationEnabled = ConfigurationService.IsInternal;
		}

		/// <summary>
		/// Perform entity validation logic.
		/// </summary>
		/// <param name="validationItems"></param>
		/// <param name="cancellationTokenSource">A cancellation token source.</param>
		protected override void OnValidate( ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null )
		{
			#region Argument Guards

			// A null collection stops here by way of Arg.ValidateNotNull, before the base
			// validation runs.
			Arg.ValidateNotNull( "ValidationItemCollection", validationItems );

			#endregion

			// ignore cancellationTokenSource here.
		    base.OnValidate( validationItems );
		}

		/// <summary>
		/// Process serialization started event.
		/// </summary>
		/// <param name="serializer">Serializer.</param>
		public override void SerializationStarted( EntityDataSerializer serializer )
		{
			// This override adds nothing to the base handling; any work that has to run before
			// serialization belongs after this call.
			base.SerializationStarted( serializer );
		}

		/// <summary>
		/// Process serialization completed event.
		/// </summary>
		/// <param name="entityDataSerializer">Serializer.</param>
		public override void SerializationCompleted( EntityDataSerializer entityDataSerializer )
		{
			// This override adds nothing to the base handling; any fix-up that needs the fully
			// loaded values belongs after this call.
			base.SerializationCompleted( entityDataSerializer );
		}

	    #region Properties

		/// <summary>
		/// Gets or sets the value of the property <c>MapEngine</c>.
		/// </summary>
		public MapEngine MapEngine
		{
			// MapEngine is not set in the constructor, so until a value is stored this returns
			// whatever default the store gives for the type.
			get { return this.GetValue<MapEngine>( MapEngineProperty ); }
			set { this.SetValue( MapEngineProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>NavionicsMapData</c>.
		/// </summary>
		public MapData NavionicsMapData
		{
			get { return this.GetValue<MapData>( NavionicsMapDataProperty ); }
			set { this.SetValue( NavionicsMapDataProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DealerCategoryName</c>.
		/// </summary>
		public StringInstanceSet DealerCategoryName
		{
			// The property holds one text entry per language, and the constructor checks it
			// against the configured languages.
			get { return this.GetValue<StringInstanceSet>( DealerCategoryNameProperty ); }
			set { this.SetValue( DealerCategoryNameProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>TrackStartImage</c>.
		/// </summary>
		public String TrackStartImage
		{
			// The value is the GUID string of an image, which is the key the matching ...Instance
			// property uses to find the image in the culture image cache.
			get { return this.GetValue<String>( TrackStartImageProperty ); }
			set { this.SetValue( TrackStartImageProperty, value ); }
		}

		/// <summary>
		/// Get/set the track spot's start image instance.
		/// </summary>
		public ImageInstance TrackStartImageInstance
		{
			// This looks up the image in the current culture's ImageCache on every read and keeps
			// no cached reference, so the result follows the stored GUID string and the cache as
			// they stand at that moment.
			get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[TrackStartImage]; }
			set
			{
				// Assigning null is ignored, so the stored image id cannot be cleared through this
				// property; set TrackStartImage directly to clear it.
				if ( value != null ) TrackStartImage = value.GuidAsString;
			}
		}

		/// <summary>
		/// Gets or sets the value of the property <c>TrackMiddleImage</c>.
		/// </summary>
		public String TrackMiddleImage
		{
			get { return this.GetValue<String>( TrackMiddleImageProperty ); }
			set { this.SetValue( TrackMiddleImageProperty, value ); }
		}

		/// <summary>
		/// Get/set the track spot's middle image instance.
		/// </summary>
		public ImageInstance TrackMiddleImageInstance
		{
			// Same lookup as TrackStartImageInstance, keyed by TrackMiddleImage.
			get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[TrackMiddleImage]; }
			set
			{
				// Null is ignored here as well; clearing the id has to go through
				// TrackMiddleImage.
				if ( value != null ) TrackMiddleImage = value.GuidAsString;
			}
		}

		/// <summary>
		/// Gets or sets the value of the property <c>TrackFinishImage</c>.
		/// </summary>
		public String TrackFinishImage
		{
			get { return this.GetValue<String>( TrackFinishImageProperty ); }
			set { this.SetValue( TrackFinishImageProperty, value ); }
		}

		/// <summary>
		/// Get/set the track spot's finish image instance.
		/// </summary>
		public ImageInstance TrackFinishImageInstance
		{
			// Same lookup as TrackStartImageInstance, keyed by TrackFinishImage.
			get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[TrackFinishImage]; }
			set
			{
				// Null is ignored here as well; clearing the id has to go through
				// TrackFinishImage.
				if ( value != null ) TrackFinishImage = value.GuidAsString;
			}
		}

		/// <summary>
		/// Gets or sets the value of the property <c>SlippyMapTileSize</c>.
		/// </summary>
		public SlippyMapTileSizes SlippyMapTileSize
		{
			get { return this.GetValue<SlippyMapTileSizes>( SlippyMapTileSizeProperty ); }
			set { this.SetValue( SlippyMapTileSizeProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>NavigationEnabled</c>.
		/// </summary>
		public bool NavigationEnabled
		{
			// This property is registered without all three SerializerFormats, unlike the other
			// M2MapData properties, so which formats persist it depends on the EntityProperty
			// default. Every new instance starts from ConfigurationService.IsInternal.
			get { return this.GetValue<bool>( NavigationEnabledProperty ); }
			set { this.SetValue( NavigationEnabledProperty, value ); }
		}

	#endregion
	}
}
