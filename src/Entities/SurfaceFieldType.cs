/*
 * Maps pal_SurfaceFieldType rows, a named type with an active flag that SurfaceField rows
 * reference through surfaceFieldTypeId. The constructor seeds an empty HashSet, so SurfaceFields
 * is not null on new instances.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    [Table("pal_SurfaceFieldType")]
    public class SurfaceFieldType
    {
        public SurfaceFieldType()
        {
            this.SurfaceFields = new HashSet<SurfaceField>();
        }

        [Key]
        [Column("recId")]
        public int recId { get; set; }
        [Column("isActive")]
        public bool? isActive { get; set; }
        [Column("surfaceFieldType")]
        public string surfaceFieldType { get; set; }
        public ICollection<SurfaceField> SurfaceFields { get; set; }
    }
}
