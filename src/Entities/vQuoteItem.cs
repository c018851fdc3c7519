/*
 * Maps rows of the quotes_vQuoteItems view to objects through DataAnnotations: Table names the
 * view, each Column names the view column a property reads, and Key marks recId as the key.
 * Nullable property types stand for columns that may hold no value, while itemID, recId and
 * surfaceId are plain ints.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// The view name is fixed here, so renaming the class keeps the mapping, but GetSurfaceName
    /// derives a surface name from the class name, so a rename changes which surface
    /// GetSurface&lt;vQuoteItem&gt; looks up.
    /// </summary>
    [Table("quotes_vQuoteItems")]
    public class vQuoteItem : IView
    {
        /// <summary>
        /// A public parameterless constructor satisfies the new() constraint that
        /// Delete&lt;TEntity&gt; places on its type argument, and lets mappers create empty
        /// instances before filling them.
        /// </summary>
        public vQuoteItem() { }

        /// <summary>
        /// decimal keeps money values exact in base ten, where double would round.
        /// </summary>
        [Column("CatListCostPrice")]
        public decimal? CatListCostPrice { get; set; }
        [Column("CreatedBy")]
        public int? CreatedBy { get; set; }
        [Column("CreatedDate")]
        public DateTime? CreatedDate { get; set; }
        [Column("isActive")]
        public bool? isActive { get; set; }
        [Column("IsCatList")]
        public bool? IsCatList { get; set; }
        [Column("IsPriceChecked")]
        public bool? IsPriceChecked { get; set; }
        /// <summary>
        /// This is the column Get&lt;TEntity&gt; filters on; Create&lt;TEntity&gt; fills the same
        /// column from the new surface item's recId.
        /// </summary>
        [Column("itemID")]
        public int itemID { get; set; }
        [Column("ParentSurfaceItemId")]
        public int? ParentSurfaceItemId { get; set; }
        /// <summary>
        /// The PriceCheck_ dates are DateTime?, so a row without that value reads as null rather
        /// than DateTime.MinValue.
        /// </summary>
        [Column("PriceCheck_Date")]
        public DateTime? PriceCheck_Date { get; set; }
        [Column("PriceCheck_NewSellPrice")]
        public decimal? PriceCheck_NewSellPrice { get; set; }
        [Column("PriceCheck_OldSellPrice")]
        public decimal? PriceCheck_OldSellPrice { get; set; }
        [Column("PriceCheck_QuoteDate")]
        public DateTime? PriceCheck_QuoteDate { get; set; }
        [Column("PriceCheck_QuoteNumber")]
        public string PriceCheck_QuoteNumber { get; set; }
        [Column("PriceCheck_ReferenceQuoteItemId")]
        public int? PriceCheck_ReferenceQuoteItemId { get; set; }
        /// <summary>
        /// Column strings repeat the view's column names verbatim, including the doubled prefix;
        /// the mapping matches on these strings, so they must change together with the view.
        /// </summary>
        [Column("QuoteItems_QuoteItems_InventoryItemsUniqueNumber")]
        public string QuoteItems_QuoteItems_InventoryItemsUniqueNumber { get; set; }
        [Column("QuoteItems_QuoteItems_PartsMasterPartNumber")]
        public string QuoteItems_QuoteItems_PartsMasterPartNumber { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsBinLocation")]
        public string QuoteItems_QuoteItems_QuoteItemsBinLocation { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsBrand")]
        public string QuoteItems_QuoteItems_QuoteItemsBrand { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsCategory")]
        public string QuoteItems_QuoteItems_QuoteItemsCategory { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsCondition")]
        public string QuoteItems_QuoteItems_QuoteItemsCondition { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsCostPrice")]
        public decimal? QuoteItems_QuoteItems_QuoteItemsCostPrice { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsDescription")]
        public string QuoteItems_QuoteItems_QuoteItemsDescription { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsLeadTime")]
        public string QuoteItems_QuoteItems_QuoteItemsLeadTime { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsMargin")]
        public decimal? QuoteItems_QuoteItems_QuoteItemsMargin { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsMinorCode")]
        public string QuoteItems_QuoteItems_QuoteItemsMinorCode { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsPartNumber")]
        public string QuoteItems_QuoteItems_QuoteItemsPartNumber { get; set; }
        /// <summary>
        /// Quantities are int?, so a missing count reads as null, not zero, and code summing them
        /// must handle null.
        /// </summary>
        [Column("QuoteItems_QuoteItems_QuoteItemsQuantityAvailable")]
        public int? QuoteItems_QuoteItems_QuoteItemsQuantityAvailable { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsQuantitySelected")]
        public int? QuoteItems_QuoteItems_QuoteItemsQuantitySelected { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsSellingPrice")]
        public decimal? QuoteItems_QuoteItems_QuoteItemsSellingPrice { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsSequenceNumber")]
        public int? QuoteItems_QuoteItems_QuoteItemsSequenceNumber { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsSubcategory")]
        public string QuoteItems_QuoteItems_QuoteItemsSubcategory { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsSupplier")]
        public string QuoteItems_QuoteItems_QuoteItemsSupplier { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsSupplierCurrency")]
        public string QuoteItems_QuoteItems_QuoteItemsSupplierCurrency { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber")]
        public int? QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsWarehouseLocation")]
        public string QuoteItems_QuoteItems_QuoteItemsWarehouseLocation { get; set; }
        [Column("QuoteItems_QuoteItems_QuoteItemsWeightKG")]
        public decimal? QuoteItems_QuoteItems_QuoteItemsWeightKG { get; set; }
        /// <summary>
        /// Update&lt;TEntity&gt; reads this same property by name to pick the row it overwrites.
        /// </summary>
        [Key]
        [Column("recId")]
        public int recId { get; set; }
        /// <summary>
        /// Create&lt;TEntity&gt; sets surfaceId to the recId of the surface found for the type.
        /// </summary>
        [Column("surfaceId")]
        public int surfaceId { get; set; }
        [Column("UpdatedBy")]
        public int? UpdatedBy { get; set; }
        [Column("UpdatedDate")]
        public DateTime? UpdatedDate { get; set; }
    }
}
