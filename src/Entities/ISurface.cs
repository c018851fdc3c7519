namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// Interface ISurface
    /// </summary>
    public interface ISurface
    {
        /// <summary>
        /// Implemented by entities that carry a surface id.
        /// </summary>
        int surfaceId { get; set; }
    }
}
