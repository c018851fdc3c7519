/*
 * Maps pal_SurfaceFieldData rows. Each row stores one field's value for one surface item,
 * identified by surfaceId, surfaceItemId and surfaceFieldID, plus an optional lookup id. These ids
 * are plain ints with no navigation properties, so no relationship is declared here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    [Table("pal_SurfaceFieldData")]
    public class SurfaceFieldData
    {
        [Key]
        [Column("recId")]
        public int recId { get; set; }
        [Column("surfaceFieldID")]
        public int surfaceFieldID { get; set; }
        [Column("surfaceFieldLookupID")]
        public int? surfaceFieldLookupID { get; set; }
        /// <summary>
        /// The six value columns cover bool, text, date, decimal, integer and time, with time held
        /// as DateTime? rather than TimeSpan. Nothing here stops more than one of them being set.
        /// </summary>
        [Column("surfaceFieldValueBool")]
        public bool? surfaceFieldValueBool { get; set; }
        [Column("surfaceFieldValueChar")]
        public string surfaceFieldValueChar { get; set; }
        [Column("surfaceFieldValueDate")]
        public DateTime? surfaceFieldValueDate { get; set; }
        [Column("surfaceFieldValueDecimal")]
        public decimal? surfaceFieldValueDecimal { get; set; }
        [Column("surfaceFieldValueNum")]
        public int? surfaceFieldValueNum { get; set; }
        [Column("surfaceFieldValueTime")]
        public DateTime? surfaceFieldValueTime { get; set; }
        [Column("surfaceId")]
        public int surfaceId { get; set; }
        [Column("surfaceItemId")]
        public int surfaceItemId { get; set; }
    }
}
