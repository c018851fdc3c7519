namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// A published row (publ_ table) with its own pal_SurfaceItem; SaveChanges(userId) keeps the two in step.
    /// </summary>
    public interface IPublishedEntity { }

    /// <summary>
    /// A row of a query table (qt_); SaveChanges never writes it.
    /// </summary>
    public interface IQueryEntity { }

    /// <summary>
    /// A row of a view; SaveChanges never writes it.
    /// </summary>
    public interface IView { }
}
