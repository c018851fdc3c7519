using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// This class has no Table or Key attributes. Database.SqlQuery fills it by matching column
    /// names to property names, so GridOptions_Id takes the grid options row's id.
    /// </summary>
    public class SurfaceGridOptions
    {
        public int SurfaceId { get; set; }
        public string SurfaceName { get; set; }
        public int GridOptions_Id { get; set; }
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
