/*
 * Maps lookup values and their categories from pal_SurfaceLookup and pal_SurfaceLookupCategory:
 * each lookup points to one category through CategoryId, and each category lists its lookups. Here
 * property names differ from the lowercase column names, so the [Column] strings alone decide the
 * binding.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    [Table("pal_SurfaceLookup")]
    public class SurfaceLookup
    {
        [Column("categoryId")]
        public int CategoryId { get; set; }

        [Column("customCode")]
        public string CustomCode { get; set; }

        [Column("display")]
        public string Display { get; set; }

        [Key]
        [Column("recId")]
        public int Id { get; set; }

        [Column("isActive")]
        public bool? IsActive { get; set; }

        [Column("sequence")]
        public int Sequence { get; set; }

        [Column("wantsReason")]
        public bool? WantsReason { get; set; }

        /// <summary>
        /// Because CategoryId is a non-nullable int, this relationship is required and every lookup
        /// carries a category id.
        /// </summary>
        [ForeignKey(nameof(CategoryId))]
        public SurfaceLookupCategory SurfaceLookupCategory { get; set; }
    }

    [Table("pal_SurfaceLookupCategory")]
    public class SurfaceLookupCategory
    {
        [Key]
        [Column("recId")]
        public int Id { get; set; }

        [Column("lookupCategory")]
        public string LookupCategory { get; set; }

        [Column("isActive")]
        public bool? IsActive { get; set; }

        /// <summary>
        /// Starts as an empty HashSet, so a new category's collection is never null; membership
        /// uses reference equality because SurfaceLookup does not override Equals.
        /// </summary>
        public ICollection<SurfaceLookup> SufaceLookups { get; set; } = new HashSet<SurfaceLookup>();
    }
}
