/*
 * Maps a narrow set of quote columns from quotes_vQuoteGridItems to an EF6 entity keyed by recId
 * that implements IView. Only the listed columns are read and others in the source are ignored,
 * but each listed column must exist there or the query fails.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace WELSAVO.Custom.Entities
{
    [Table("quotes_vQuoteGridItems")]
    public class vQuoteGridItem : IView
    {
        [Column("CreatedByDisplay")]
        public string CreatedByDisplay { get; set; }

        [Column("itemID")]
        public int itemID { get; set; }

        [Column("None_QuoteInformation_ContactName")]
        public string None_QuoteInformation_ContactName { get; set; }

        [Column("None_QuoteInformation_QuoteDate")]
        public DateTime? None_QuoteInformation_QuoteDate { get; set; }

        [Column("QuoteInformation_CustomerTradingName")]
        public string QuoteInformation_CustomerTradingName { get; set; }

        [Column("QuoteInformation_QuoteNumber")]
        public string QuoteInformation_QuoteNumber { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsNotes")]
        public string QuoteItems_QuoteItems_QuoteItemsNotes { get; set; }

        /// <summary>
        /// recId is the key, so rows that share a value resolve to one tracked instance.
        /// </summary>
        [Column("recId"), Key]
        public int recId { get; set; }

        [Column("StatusDisplay")]
        public string StatusDisplay { get; set; }
    }
}
