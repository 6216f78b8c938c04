using ProtoBuf;

namespace Ahsoka.Services.LayerManager
{
    /// <summary>
    /// No explicit values or ProtoEnum names, so values follow declaration order 0 to 3; reordering
    /// changes the wire meaning.
    /// </summary>
    [ProtoContract]
    public enum Orientation
    {
        /// <summary>
        /// No rotation, based on how the orientation was designed(normal)
        /// </summary>
        DefaultOrientation,
        /// <summary>
        /// 90 degree rotation cw
        /// </summary>
        Rotate90,
        /// <summary>
        /// 180 degree rotation cw
        /// </summary>
        Rotate180,
        /// <summary>
        /// 270 degree rotation cw
        /// </summary>
        Rotate270
    }
}
