/*
 * Maps rows of quotes_QuoteItemsPriceCheck, pairing a quote item id with its old and new selling
 * prices, a list cost price and the quote and check dates.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
namespace WELSAVO.Custom.Entities
{
    [Table("quotes_QuoteItemsPriceCheck")]
    public class QuoteItemsPriceCheck
    {
        [Column("CatListCostPrice")]
        public Nullable<decimal> CatListCostPrice { get; set; }

        /// <summary>
        /// Marked Computed, so the context never writes CheckDate and reads back whatever the
        /// database produces.
        /// </summary>
        [Column("CheckDate"), DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime CheckDate { get; set; }

        [Column("NewSellPrice")]
        public Nullable<decimal> NewSellPrice { get; set; }

        [Column("OldSellPrice")]
        public Nullable<decimal> OldSellPrice { get; set; }

        [Column("QuoteDate")]
        public Nullable<DateTime> QuoteDate { get; set; }

        /// <summary>
        /// Marked as not generated, so the caller must set QuoteItemId before inserting; a
        /// duplicate value is rejected as a key clash.
        /// </summary>
        [Key, Column("QuoteItemId"), DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int QuoteItemId { get; set; }

        [Column("QuoteNumber")]
        public string QuoteNumber { get; set; }

        [Column("ReferenceQuoteItemId")]
        public Nullable<int> ReferenceQuoteItemId { get; set; }
    }
}
