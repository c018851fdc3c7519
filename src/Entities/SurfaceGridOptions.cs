using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// This class has no Table or Key attributes, so any Entity Framework mapping relies on
    /// convention, which makes Id the key rather than SurfaceId.
    /// </summary>
    public class SurfaceGridOptions
    {
        public int SurfaceId { get; set; }
        public string SurfaceName { get; set; }
        public int Id { get; set; }
        public bool AllowAdd { get; set; }
        public int PagingCount { get; set; }
        public string DefaultSort { get; set; }
        public int AddAccessType { get; set; }
        public int EditAccessType { get; set; }
        public int ViewAccessType { get; set; }
        public int RemoveAccessType { get; set; }
        public string Columns { get; set; }
    }
}
