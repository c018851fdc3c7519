/*
 * Maps rows of the quotes_vQuoteRequestItems view to objects in the same way: Table names the
 * view, each Column the view column, and Key the recId. It declares no constructor, so the
 * compiler-supplied public parameterless one serves new() constraints and mappers, and unlike the
 * other view classes it does not implement IView.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    [Table("quotes_vQuoteRequestItems")]
    public class vQuoteRequestItem
    {
        [Column("isActive")]
        public bool? isActive { get; set; }
        /// <summary>
        /// The column Get&lt;TEntity&gt; filters on, and the one Create&lt;TEntity&gt; sets from
        /// the new surface item's recId.
        /// </summary>
        [Column("itemID")]
        public int itemID { get; set; }
        [Column("ParentSurfaceItemId")]
        public int? ParentSurfaceItemId { get; set; }
        [Column("QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsAdditionalDescription")]
        public string QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsAdditionalDescription { get; set; }
        [Column("QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription")]
        public string QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription { get; set; }
        [Column("QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence")]
        public int? QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence { get; set; }
        [Column("QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber")]
        public string QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber { get; set; }
        [Column("QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber")]
        public string QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber { get; set; }
        /// <summary>
        /// Outstanding, required and selected quantities are separate nullable columns; no property
        /// here derives one from another.
        /// </summary>
        [Column("QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding")]
        public int? QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding { get; set; }
        [Column("QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired")]
        public int? QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired { get; set; }
        [Column("QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected")]
        public int? QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected { get; set; }
        [Column("QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG")]
        public decimal? QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG { get; set; }
        /// <summary>
        /// Update&lt;TEntity&gt; reads recId by name to choose the row to update.
        /// </summary>
        [Key]
        [Column("recId")]
        public int recId { get; set; }
        [Column("surfaceId")]
        public int surfaceId { get; set; }
    }
}
