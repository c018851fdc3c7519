namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// Implemented by entities that carry a surface id.
    /// </summary>
    public interface ISurface
    {
        /// <summary>
        /// The recId of the surface (pal_Surface) the row belongs to.
        /// </summary>
        int surfaceId { get; set; }
    }
}
