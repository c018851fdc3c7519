/*
 * Maps one row of the pal_SalesExtraNote table to an object, holding a note text with an optional
 * save date, number and type. Only the recId key must hold a value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    [Table("pal_SalesExtraNote")]
    public class SalesExtraNote
    {
        [Column("dateSaved")]
        public DateTime? dateSaved { get; set; }
        [Key]
        [Column("recId")]
        public int recId { get; set; }
        [Column("note")]
        public string note { get; set; }
        [Column("number")]
        public Nullable<int> number { get; set; }
        [Column("type")]
        public Nullable<int> type { get; set; }
    }
}
