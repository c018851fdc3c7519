/*
 * Maps rows of quotes_vQuoteEnquiryItems to an EF6 entity keyed by recId that implements IView;
 * each row holds a part number, quantity and sequence plus audit fields. ParentSurfaceItemId is a
 * plain nullable int with no navigation property, so linking an item to its parent row is done by
 * comparing ids in a query.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace WELSAVO.Custom.Entities
{
    [Table("quotes_vQuoteEnquiryItems")]
    public class vQuoteEnquiryItem : IView
    {
        [Column("CreatedBy")]
        public int? CreatedBy { get; set; }

        [Column("CreatedByDisplay")]
        public string CreatedByDisplay { get; set; }

        [Column("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [Column("isActive")]
        public bool? isActive { get; set; }

        [Column("itemID")]
        public int itemID { get; set; }

        [Column("ParentSurfaceItemId")]
        public int? ParentSurfaceItemId { get; set; }

        [Column("QuoteEnquiryItems_QuoteEnquiryItems_PartNumber")]
        public string QuoteEnquiryItems_QuoteEnquiryItems_PartNumber { get; set; }

        [Column("QuoteEnquiryItems_QuoteEnquiryItems_Quantity")]
        public int? QuoteEnquiryItems_QuoteEnquiryItems_Quantity { get; set; }

        /// <summary>
        /// Sequence is int?, so an ascending sort on it in SQL Server puts items with no sequence
        /// before numbered ones.
        /// </summary>
        [Column("QuoteEnquiryItems_QuoteEnquiryItems_Sequence")]
        public int? QuoteEnquiryItems_QuoteEnquiryItems_Sequence { get; set; }

        [Column("recId"), Key]
        public int recId { get; set; }

        [Column("surfaceId")]
        public int surfaceId { get; set; }

        [Column("UpdatedBy")]
        public int? UpdatedBy { get; set; }

        [Column("UpdatedByDisplay")]
        public string UpdatedByDisplay { get; set; }

        [Column("UpdatedDate")]
        public DateTime? UpdatedDate { get; set; }
    }
}
