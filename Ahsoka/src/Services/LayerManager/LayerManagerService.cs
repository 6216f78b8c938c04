/*
 * Defines the message contract for the layer manager service. LayoutManagerMessages pairs each
 * request id with the payload type sent and the type returned, and adds the service's proto file
 * to the client resources. The protobuf-net classes below are those payloads. Most surface
 * messages name their target by SurfaceId, and several carry a CommitChanges flag beside the
 * values they change.
 */
using Ahsoka.Installer;
using Ahsoka.Properties;
using Ahsoka.ServiceFramework;
using ProtoBuf;
using System.ComponentModel;

namespace Ahsoka.Services.LayerManager
{
    /// <summary>
    /// LayoutManagerMessages
    /// </summary>
    class LayoutManagerMessages : AhsokaMessagesBase
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public LayoutManagerMessages()
        {
            /** REQUESTS **/
            RegisterServiceRequest(LayerManagerMessageTypes.Ids.StopLogo, typeof(EmptyNotification), typeof(EmptyNotification), true, false);
            // A full SurfaceSetup goes in and only an EmptyNotification comes back, so the caller
            // gets no echo of what was applied.
            RegisterServiceRequest(LayerManagerMessageTypes.Ids.UpdateSurfaceSetup, typeof(SurfaceSetup), typeof(EmptyNotification), true, false);
            // GetSurfaceSetup is the only request whose reply carries data: a SurfaceRequest
            // naming one surface id comes back as that surface's SurfaceSetup.
            RegisterServiceRequest(LayerManagerMessageTypes.Ids.GetSurfaceSetup, typeof(SurfaceRequest), typeof(SurfaceSetup), true, false);
            // Location and source updates share the SurfaceRectangle payload, so only the request
            // id tells the service which rectangle to change.
            RegisterServiceRequest(LayerManagerMessageTypes.Ids.UpdateSurfaceLocation, typeof(SurfaceRectangle), typeof(EmptyNotification), true, false);
            RegisterServiceRequest(LayerManagerMessageTypes.Ids.UpdateSurfaceSource, typeof(SurfaceRectangle), typeof(EmptyNotification), true, false);
            RegisterServiceRequest(LayerManagerMessageTypes.Ids.UpdateSurfaceVisibility, typeof(SurfaceVisibility), typeof(EmptyNotification), true, false);
            // Z-order takes a SurfaceOrder, which lists several surface ids rather than naming a
            // single one.
            RegisterServiceRequest(LayerManagerMessageTypes.Ids.UpdateSurfaceZOrder, typeof(SurfaceOrder), typeof(EmptyNotification), true, false);
        }

        /// <summary>
        /// OnGetAdditionalClientResources
        /// </summary>
        /// <param name="type"></param>
        /// <param name="includeImplementation"></param>
        protected override Dictionary<string, byte[]> OnGetAdditionalClientResources(ApplicationType type, bool includeImplementation)
        {
            // The base is always called with true, whatever includeImplementation the caller
            // passed.
            Dictionary<string, byte[]> result = base.OnGetAdditionalClientResources(type, true);
            // Dictionary.Add throws if the key is already present, so the base result must not
            // already hold this path.
            result.Add("Ahsoka.Proto\\LayoutManagerService.proto", Resources.LayerManagerService);
            return result;
        }
    }

    #region Messages

    /// <summary>
    /// LayerManagerMessageTypes
    /// </summary>
    [ProtoContract]
    public class LayerManagerMessageTypes : IExtensible
    {
        /// <summary>
        /// protobuf-net keeps fields it does not recognise in this extension object, so they
        /// survive a read and write round trip. The same pattern repeats in each contract below.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Ids
        /// </summary>
        [ProtoContract]
        public enum Ids
        {
            /// <summary>
            /// The enum values are implicit, so NoMessage is 0 and the others follow in order up to
            /// UpdateSurfaceZOrder at 7. Reordering or inserting members changes the numbers sent
            /// on the wire.
            /// </summary>
            [ProtoEnum(Name = "NO_MESSAGE")]
            NoMessage,
            [ProtoEnum(Name = "STOP_LOGO")]
            StopLogo,
            // Set/Get all key/values for surface settings
            [ProtoEnum(Name = "UPDATE_SURFACE_SETUP")]
            UpdateSurfaceSetup,
            [ProtoEnum(Name = "GET_SURFACE_SETUP")]
            GetSurfaceSetup,
            // Individual Location update
            [ProtoEnum(Name = "UPDATE_SURFACE_LOCATION")]
            UpdateSurfaceLocation,
            // Individual Source update
            [ProtoEnum(Name = "UPDATE_SURFACE_SOURCE")]
            UpdateSurfaceSource,
            [ProtoEnum(Name = "UPDATE_SURFACE_VISIBILITY")]
            UpdateSurfaceVisibility,
            // Individual z-order update
            [ProtoEnum(Name = "UPDATE_SURFACE_Z_ORDER")]
            UpdateSurfaceZOrder
        }
    }

    /// <summary>
    /// LayerManagerConfiguration
    /// </summary>
    [ProtoContract]
    public class LayerManagerConfiguration : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = "show_unknown_surfaces")]
        public bool ShowUnknownSurfaces { get; set; }


        /// <summary>
        /// With DefaultValue("") and the matching initializer, protobuf-net skips an empty path
        /// when writing, and the property still reads back as "".
        /// </summary>
        [ProtoMember(2, Name = "boot_logo_path")]
        [DefaultValue("")]
        public string BootLogoPath { get; set; } = "";

        [ProtoMember(3, Name = "orientation")]
        public Orientation Orientation { get; set; }

        /// <summary>
        /// The list has no setter and starts empty, so deserialized repeated surface_setup entries
        /// are appended to this list.
        /// </summary>
        [ProtoMember(4, Name = "surface_setup")]
        public List<SurfaceSetup> SurfaceSetups { get; } = [];
    }

    /// <summary>
    /// SurfaceSetup
    /// </summary>
    [ProtoContract]
    public class SurfaceSetup : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Field number 2 is unused in this contract. The existing numbers must stay fixed to
        /// remain compatible with data already serialized.
        /// </summary>
        [ProtoMember(1, Name = "surface_id")]
        public int SurfaceId { get; set; }

        /// <summary>
        /// Both rectangles have the SurfaceRectangle type, and each carries its own SurfaceId
        /// alongside the one on this setup.
        /// </summary>
        [ProtoMember(3, Name = "location_rectangle")]
        public SurfaceRectangle LocationRectangle { get; set; }

        [ProtoMember(4, Name = "source_rectangle")]
        public SurfaceRectangle SourceRectangle { get; set; }

        [ProtoMember(5, Name = "visibility")]
        public SurfaceVisibility Visibility { get; set; }

        [ProtoMember(6, Name = "surface_app_name")]
        [DefaultValue("")]
        public string SurfaceAppName { get; set; } = "";
    }

    /// <summary>
    /// A surface id plus an integer position and size. It is the payload for both the location
    /// request and the source request.
    /// </summary>
    [ProtoContract]
    public class SurfaceRectangle : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = "surface_id")]
        public int SurfaceId { get; set; }

        [ProtoMember(2, Name = "x")]
        public int X { get; set; }

        [ProtoMember(3, Name = "y")]
        public int Y { get; set; }

        [ProtoMember(4, Name = "width")]
        public int Width { get; set; }

        [ProtoMember(5, Name = "height")]
        public int Height { get; set; }

        [ProtoMember(6, Name = "commit_changes")]
        public bool CommitChanges { get; set; }
    }

    [ProtoContract]
    public class SurfaceVisibility : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = "surface_id")]
        public int SurfaceId { get; set; }

        [ProtoMember(2, Name = "is_visible")]
        public bool IsVisible { get; set; }

        /// <summary>
        /// Opacity is a float sent separately from IsVisible, so the two can be set independently
        /// in one message.
        /// </summary>
        [ProtoMember(3, Name = "opacity")]
        public float Opacity { get; set; }

        [ProtoMember(4, Name = "commit_changes")]
        public bool CommitChanges { get; set; }
    }

    [ProtoContract]
    public class SurfaceOrder : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// IsPacked writes all ids as one length-delimited block instead of one tag per id.
        /// </summary>
        [ProtoMember(1, Name = "surface_id", IsPacked = true)]
        public int[] SurfaceIds { get; set; }

        /// <summary>
        /// Tag 4 is used here although tags 2 and 3 are absent from this contract.
        /// </summary>
        [ProtoMember(4, Name = "commit_changes")]
        public bool CommitChanges { get; set; }
    }

    [ProtoContract]
    public class SurfaceRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = "surface_id")]
        public int SurfaceId { get; set; }
    }
    #endregion
}
