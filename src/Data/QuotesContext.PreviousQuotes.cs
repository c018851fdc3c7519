using WELSAVO.Custom.Entities;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Collections;
using System.Linq.Expressions;
using System.Collections.Generic;
using System;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Data.Entity.Validation;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Data
{
    public partial class QuotesContext : DbContext
    {
        /// <summary>
        /// Flat snapshot of one line on an earlier quote, joined with its parent quote's header and
        /// its status display text. Field names follow the view columns so each value copies across
        /// one to one.
        /// </summary>
        public class PreviousQuotedItem
        {
            #region Getters/Setters

            /// <summary>
            /// Gets or sets the none quote information quote date.
            /// </summary>
            /// <value>The none quote information quote date.</value>
            public DateTime None_QuoteInformation_QuoteDate { get; set; }
            /// <summary>
            /// Gets or sets the none quote information quote status.
            /// </summary>
            /// <value>The none quote information quote status.</value>
            public int? None_QuoteInformation_QuoteStatus { get; set; }
            /// <summary>
            /// Gets or sets the quote information quote number.
            /// </summary>
            /// <value>The quote information quote number.</value>
            public string QuoteInformation_QuoteNumber { get; set; }
            /// <summary>
            /// Gets or sets the quote_item identifier.
            /// </summary>
            /// <value>The quote_item identifier.</value>
            public int Quote_itemID { get; set; }
            /// <summary>
            /// Gets or sets the quote_rec identifier.
            /// </summary>
            /// <value>The quote_rec identifier.</value>
            public int Quote_recId { get; set; }
            /// <summary>
            /// Gets or sets the quote_quote status display.
            /// </summary>
            /// <value>The quote_quote status display.</value>
            public string Quote_QuoteStatusDisplay { get; set; }
            /// <summary>
            /// Gets or sets the quote items_quote items_ parts master part number.
            /// </summary>
            /// <value>The quote items_quote items_ parts master part number.</value>
            public string QuoteItems_QuoteItems_PartsMasterPartNumber { get; set; }
            /// <summary>
            /// Gets or sets the quote items_quote items_ quote items brand.
            /// </summary>
            /// <value>The quote items_quote items_ quote items brand.</value>
            public string QuoteItems_QuoteItems_QuoteItemsBrand { get; set; }
            /// <summary>
            /// Gets or sets the quote items_quote items_ quote items condition.
            /// </summary>
            /// <value>The quote items_quote items_ quote items condition.</value>
            public string QuoteItems_QuoteItems_QuoteItemsCondition { get; set; }
            /// <summary>
            /// Gets or sets the quote items_quote items_ quote items cost price.
            /// </summary>
            /// <value>The quote items_quote items_ quote items cost price.</value>
            public decimal QuoteItems_QuoteItems_QuoteItemsCostPrice { get; set; }
            /// <summary>
            /// Gets or sets the quote items_quote items_ quote items description.
            /// </summary>
            /// <value>The quote items_quote items_ quote items description.</value>
            public string QuoteItems_QuoteItems_QuoteItemsDescription { get; set; }
            /// <summary>
            /// Gets or sets the quote items_quote items_ quote items lead time.
            /// </summary>
            /// <value>The quote items_quote items_ quote items lead time.</value>
            public string QuoteItems_QuoteItems_QuoteItemsLeadTime { get; set; }
            /// <summary>
            /// Gets or sets the quote items_quote items_ quote items margin.
            /// </summary>
            /// <value>The quote items_quote items_ quote items margin.</value>
            public decimal QuoteItems_QuoteItems_QuoteItemsMargin { get; set; }
            /// <summary>
            /// Gets or sets the quote items_quote items_ quote items part number.
            /// </summary>
            /// <value>The quote items_quote items_ quote items part number.</value>
            public string QuoteItems_QuoteItems_QuoteItemsPartNumber { get; set; }
            /// <summary>
            /// Gets or sets the quote items_quote items_ quote items quantity.
            /// </summary>
            /// <value>The quote items_quote items_ quote items quantity.</value>
            public int QuoteItems_QuoteItems_QuoteItemsQuantitySelected { get; set; }
            /// <summary>
            /// Gets or sets the quote items_quote items_ quote items sell price.
            /// </summary>
            /// <value>The quote items_quote items_ quote items sell price.</value>
            public decimal QuoteItems_QuoteItems_QuoteItemsSellingPrice { get; set; }
            /// <summary>
            /// Gets or sets the quote items_quote items_ quote items supplier.
            /// </summary>
            /// <value>The quote items_quote items_ quote items supplier.</value>
            public string QuoteItems_QuoteItems_QuoteItemsSupplier { get; set; }
            /// <summary>
            /// Gets or sets the quote items_quote items_ quote items warehouse location.
            /// </summary>
            /// <value>The quote items_quote items_ quote items warehouse location.</value>
            public string QuoteItems_QuoteItems_QuoteItemsWarehouseLocation { get; set; }
            /// <summary>
            /// Gets or sets the quote items_item identifier.
            /// </summary>
            /// <value>The quote items_item identifier.</value>
            public int QuoteItems_itemID { get; set; }
            /// <summary>
            /// Gets or sets the quote items_rec identifier.
            /// </summary>
            /// <value>The quote items_rec identifier.</value>
            public int QuoteItems_recId { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether [price checked].
            /// </summary>
            /// <value><c>true</c> if [price checked]; otherwise, <c>false</c>.</value>
            public bool PriceChecked { get; set; }
            /// <summary>
            /// Gets or sets the price check date.
            /// </summary>
            /// <value>The price check date.</value>
            public DateTime? PriceCheck_Date { get; set; }
            /// <summary>
            /// Gets or sets the price check new sell price.
            /// </summary>
            /// <value>The price check new sell price.</value>
            public decimal? PriceCheck_NewSellPrice { get; set; }
            /// <summary>
            /// Gets or sets the price check quote date.
            /// </summary>
            /// <value>The price check quote date.</value>
            public DateTime? PriceCheck_QuoteDate { get; set; }
            /// <summary>
            /// Gets or sets the price check quote number.
            /// </summary>
            /// <value>The price check quote number.</value>
            public string PriceCheck_QuoteNumber { get; set; }
            /// <summary>
            /// Gets or sets the price check reference quote item identifier.
            /// </summary>
            /// <value>The price check reference quote item identifier.</value>
            public int? PriceCheck_ReferenceQuoteItemId { get; set; }
            /// <summary>
            /// Gets or sets the price check sell price.
            /// </summary>
            /// <value>The price check sell price.</value>
            public decimal? PriceCheck_SellPrice { get; set; }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="PreviousQuotedItem"/> class.
            /// </summary>
            public PreviousQuotedItem()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="PreviousQuotedItem" /> class.
            /// </summary>
            /// <param name="quote">The quote.</param>
            /// <param name="quoteItem">The quote item.</param>
            /// <param name="surfaceLookup">The surface lookup.</param>
            public PreviousQuotedItem(vQuote quote, vQuoteItem quoteItem, SurfaceLookup surfaceLookup)
            {
                // Nullable view columns are flattened with GetValueOrDefault. A missing date
                // becomes DateTime.MinValue and missing numbers become 0, so readers of these
                // fields cannot tell "absent" from zero.
                this.None_QuoteInformation_QuoteDate = quote.None_QuoteInformation_QuoteDate.GetValueOrDefault();
                // The target is int?, but a null source status is stored as 0. This property is
                // therefore never null when built through this constructor.
                this.None_QuoteInformation_QuoteStatus = quote.None_QuoteInformation_QuoteStatus.GetValueOrDefault();
                this.QuoteInformation_QuoteNumber = quote.QuoteInformation_QuoteNumber;
                // Quote and item each carry their own itemID and recId. The QuoteItems_ pair comes
                // from the item and the Quote_ pair from the quote, so the two sources must not be
                // swapped.
                this.QuoteItems_itemID = quoteItem.itemID;
                this.QuoteItems_QuoteItems_PartsMasterPartNumber = quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber;
                this.QuoteItems_QuoteItems_QuoteItemsBrand = quoteItem.QuoteItems_QuoteItems_QuoteItemsBrand;
                this.QuoteItems_QuoteItems_QuoteItemsCondition = quoteItem.QuoteItems_QuoteItems_QuoteItemsCondition;
                this.QuoteItems_QuoteItems_QuoteItemsCostPrice = quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice.GetValueOrDefault();
                this.QuoteItems_QuoteItems_QuoteItemsDescription = quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription;
                this.QuoteItems_QuoteItems_QuoteItemsLeadTime = quoteItem.QuoteItems_QuoteItems_QuoteItemsLeadTime;
                this.QuoteItems_QuoteItems_QuoteItemsMargin = quoteItem.QuoteItems_QuoteItems_QuoteItemsMargin.GetValueOrDefault();
                this.QuoteItems_QuoteItems_QuoteItemsPartNumber = quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber;
                this.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected.GetValueOrDefault();
                this.QuoteItems_QuoteItems_QuoteItemsSellingPrice = quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice.GetValueOrDefault();
                this.QuoteItems_QuoteItems_QuoteItemsSupplier = quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier;
                this.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = quoteItem.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation;
                this.QuoteItems_recId = quoteItem.recId;
                this.Quote_itemID = quote.itemID;
                // A null lookup leaves the display text null instead of throwing. The quote and
                // quoteItem arguments, by contrast, must not be null.
                this.Quote_QuoteStatusDisplay = surfaceLookup?.Display;
                this.Quote_recId = quote.recId;              
                // A null price-check flag is read as not checked.
                this.PriceChecked = quoteItem.IsPriceChecked.GetValueOrDefault();
                // The remaining price-check fields keep their nulls, so null here means no price
                // check was recorded.
                this.PriceCheck_Date = quoteItem.PriceCheck_Date;
                this.PriceCheck_NewSellPrice = quoteItem.PriceCheck_NewSellPrice;
                this.PriceCheck_QuoteDate = quoteItem.PriceCheck_QuoteDate;
                this.PriceCheck_QuoteNumber = quoteItem.PriceCheck_QuoteNumber;
                this.PriceCheck_ReferenceQuoteItemId = quoteItem.PriceCheck_ReferenceQuoteItemId;
                // The item's old sell price is stored in PriceCheck_SellPrice, while
                // PriceCheck_NewSellPrice holds the new one.
                this.PriceCheck_SellPrice = quoteItem.PriceCheck_OldSellPrice;
            }

            #endregion
        }
 
        /// <summary>
        /// Orders status lookups by a fixed business rank on their Display text rather than
        /// alphabetically or by id.
        /// </summary>
        public class QuoteStatusComparer : IComparer<SurfaceLookup>
        {
            public int Compare(SurfaceLookup lookup1, SurfaceLookup lookup2)
            {
                // The rank is the position in this list: Buyout 0, Accepted 1, Sent 2, Draft 3,
                // Declined 4. Matching is exact and case-sensitive, so a status whose display text
                // changes loses its rank.
                List<string> sortOrderQuoteStatus = new List<string>() { "Buyout", "Accepted", "Sent", "Draft", "Declined" };
                // A Display value not in the list gives -1. Unknown statuses therefore sort ahead
                // of Buyout and compare equal to one another. A null lookup throws
                // NullReferenceException.
                int rank1 = sortOrderQuoteStatus.FindIndex(p => p == lookup1.Display);
                int rank2 = sortOrderQuoteStatus.FindIndex(p => p == lookup2.Display);
                // Ranks are compared as integers. For example, Sent (2) against Draft (3) gives a
                // negative result, so Sent sorts first.
                return rank1.CompareTo(rank2);
            }
        }
    }
}
