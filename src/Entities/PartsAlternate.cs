/*
 * Maps one row of publ_PartsAlternates, which pairs an alternate part number with a master part
 * number and CEP number held as plain text, keyed by recId. No navigation property links it to
 * PartsMaster, so matching rows means comparing these strings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    [Table("publ_PartsAlternates")]
    public class PartsAlternate : IPublishedEntity, ISurface
    {
        [Column("PartsAlternates_PartsAlternates_AlternatePartNumber")]
        public string PartsAlternates_PartsAlternates_AlternatePartNumber { get; set; }
        [Key]
        [Column("recId")]
        public int recId { get; set; }
        [Column("isActive")]
        public bool? isActive { get; set; }
        [Column("itemID")]
        public int itemID { get; set; }
        [Column("ParentSurfaceItemId")]
        public int? ParentSurfaceItemId { get; set; }
        [Column("PartsAlternates_PartsAlternates_PartsMasterCEPNumber")]
        public string PartsAlternates_PartsAlternates_PartsMasterCEPNumber { get; set; }
        [Column("PartsAlternates_PartsAlternates_PartsMasterPartNumber")]
        public string PartsAlternates_PartsAlternates_PartsMasterPartNumber { get; set; }
        [Column("surfaceId")]
        public int surfaceId { get; set; }
    }
}
