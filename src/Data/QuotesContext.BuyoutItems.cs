/*
 * Recalculates a buyout item's costs from its supplier's currency, exchange rate, freight, duty
 * and discount, and clones buyout items. When the supplier has reached the quote-received state,
 * both of these save through Entity Framework and then call the export. The export copies the
 * supplier's selected buyout items into quote lines through xData, outside this context. It
 * updates a matching line or inserts a new one, then runs the quote totals calculation once. A
 * separate method prunes duplicate surplus-warehouse quote lines.
 */
#pragma warning disable 1591

namespace WELSAVO.Custom.Data
{
	using System;
	using System.Data.Entity;
	using System.ComponentModel.DataAnnotations.Schema;
	using System.Linq;
	using framework_business;
using WELSAVO.Custom.Entities;

public partial class QuotesContext : DbContext
	{
	    /// <summary>
	    /// Takes the posted item's values, recalculates its ZAR, freight, duty and total costs, and
	    /// writes them onto the stored entity found by recId. The supplier is the row whose itemID
	    /// equals the item's ParentSurfaceItemId.
	    /// </summary>
	    public WELSAVO.Custom.Entities.QuoteBuyoutItem QuoteBuyoutItem_Recalculate(int userId, WELSAVO.Custom.Entities.QuoteBuyoutItem item)
	    {
	        WELSAVO.Custom.Entities.QuoteBuyoutItem storedBuyoutItem = QuoteBuyoutItems.Find(item.recId);
            QuoteBuyoutSupplier buyoutSupplier = QuoteBuyoutSuppliers.SingleOrDefault(p => p.itemID == item.ParentSurfaceItemId);


            // Null price, discount and quantity fields become zero here, and those zeros are what
            // gets stored.
            decimal costPriceForex = item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex ?? 0;
            decimal costPriceZAR = item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR ?? 0;
            decimal discount = item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount ?? 0;
            int quantityAvailable = item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable ?? 0;
            decimal freight = 0; decimal duty = 0; decimal totalCost = 0;

            // Only a non-empty currency other than ZAR replaces the posted ZAR price. For example,
            // forex 100 at rate 18.5 gives 1850, and a null rate gives 0. With no currency or ZAR,
            // the posted ZAR price is kept.
            if ((buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency.IsEmpty() == false) &&
                                    buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency != "ZAR")
            {
                costPriceZAR = costPriceForex * (buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate ?? 0);
            }
            // Freight and duty are percentages of the ZAR price before discount. For example, 1850
            // with 10% freight gives 185, and 5% duty gives 92.5.
            freight = costPriceZAR * (buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight ?? 0)/ 100;
            duty = costPriceZAR * (buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty ?? 0)/ 100;
            // The discount reduces only the base price, not freight or duty. For example, 1850
            // with a 20% discount gives 1480 + 185 + 92.5 = 1757.5.
            totalCost = (costPriceZAR - (costPriceZAR*discount/100)+freight+duty);
            
            // Only these fields come from the posted item. Description, part numbers, required
            // quantity, weight and sequence keep their stored values.
            storedBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand;
            storedBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition;
            storedBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = costPriceForex;
            storedBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = costPriceZAR;
            storedBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = discount;
            storedBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = duty;
            storedBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = freight;
            storedBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime;
            storedBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = quantityAvailable;
            storedBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = totalCost;
            storedBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected;
            // The save comes before the export because the export reads buyout items through xData
            // rather than this context, so it needs the recalculated values persisted first.
            this.SaveChanges(userId);

            // A null supplier status becomes 0 here and is compared against the quote-received
            // status id.
            if (this.GetBuyoutStatusesQuoteReceived().Id.Equals(buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus.GetValueOrDefault()))
            {
                // An item with neither stock nor a cost does not trigger an export. When one is
                // triggered, the export re-reads and filters every buyout item of this supplier,
                // not only this one.
                if (storedBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable > 0 || storedBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost > 0)
                {
                    this.QuoteBuyoutItems_ExportQuoteItems(userId, buyoutSupplier.recId);
                }
            }

            return storedBuyoutItem;
        }

        /// <summary>
        /// Copies the source item's fields into a new active item. The source recId is not copied,
        /// so saving creates a separate row. A null forex price becomes 0 on the copy.
        /// </summary>
        public WELSAVO.Custom.Entities.QuoteBuyoutItem QuoteBuyoutItems_Clone(int userId, int quoteBuyoutItemId)
        {            
            WELSAVO.Custom.Entities.QuoteBuyoutItem sourceItem = QuoteBuyoutItems.Find(quoteBuyoutItemId);
            if (sourceItem.IsNull() == false)
            {
                WELSAVO.Custom.Entities.QuoteBuyoutItem newItem = new WELSAVO.Custom.Entities.QuoteBuyoutItem()
                {
                    isActive = true,
                    ParentSurfaceItemId = sourceItem.ParentSurfaceItemId.GetValueOrDefault(),
                    QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex.GetValueOrDefault(),
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = sourceItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence,
                    surfaceId = sourceItem.surfaceId
                };

                // Saved before the export so that xData, which queries outside this context, can
                // see the new row.
                QuoteBuyoutItems.Add(newItem);
                this.SaveChanges(userId);

                // The supplier is read without tracking. Unlike the recalculation path, no
                // quantity or cost check is made here before exporting.
                QuoteBuyoutSupplier buyoutSupplier = this.QuoteBuyoutSuppliers.AsNoTracking().SingleOrDefault(p => p.itemID == newItem.ParentSurfaceItemId);

                if (buyoutSupplier.IsQuoteReceived())
                {
                    this.QuoteBuyoutItems_ExportQuoteItems(userId, buyoutSupplier.recId);
                }
                return newItem;
            }

            // Returned when no buyout item has the given id.
            return null;
            
        }

	    /// <summary>
	    /// Loads the supplier by recId and the quote whose itemID equals the supplier's
	    /// ParentSurfaceItemId. It then turns each qualifying buyout item of that supplier into an
	    /// updated or newly inserted quote line.
	    /// </summary>
	    public void QuoteBuyoutItems_ExportQuoteItems(int userId, int buyoutSupplierId)
	    {
            QuoteBuyoutSupplier buyoutSupplier = QuoteBuyoutSuppliers.Find(buyoutSupplierId);
	        Quote quote = Quotes.SingleOrDefault(p => p.itemID == buyoutSupplier.ParentSurfaceItemId);

	        // The criteria field names and values are paired by position in the two comma-joined
	        // lists. Here that means active, belonging to this supplier's itemID, selected, plus a
	        // quantity-available condition.
	        foreach (oQuoteBuyoutItems buyoutItem in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteBuyoutItems), "isActive,ParentSurfaceItemId,QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected,QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable",
	            1 + "," + buyoutSupplier.itemID + "," + 1 + "," + "~>0", "", "publ_", false))
	        {
	            // Starts as a blank line whose recId is 0. It is replaced if a matching existing
	            // line is found below.
	            oQuoteItems quoteItem = new oQuoteItems();
                // Finds an existing quote line with the same part, brand, condition and supplier
                // under this quote. If several match, the last one wins. With no match, recId
                // stays 0, so the line is inserted below. The text fields are compared here, not
                // in the criteria, since a comma in one would split the comma-joined values.
                foreach (oQuoteItems matchingQuoteItem in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteItems), "isActive,ParentSurfaceItemId", 1 +
	                "," + buyoutSupplier.ParentSurfaceItemId, "", "publ_", false).Cast<oQuoteItems>()
	                .Where(p => string.Equals(p.QuoteItems_QuoteItems_PartsMasterPartNumber, buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber, StringComparison.OrdinalIgnoreCase)
	                    && string.Equals(p.QuoteItems_QuoteItems_QuoteItemsBrand, buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand, StringComparison.OrdinalIgnoreCase)
	                    && string.Equals(p.QuoteItems_QuoteItems_QuoteItemsCondition, buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition, StringComparison.OrdinalIgnoreCase)
	                    && string.Equals(p.QuoteItems_QuoteItems_QuoteItemsSupplier, buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName, StringComparison.OrdinalIgnoreCase)))
	            {
	                quoteItem = matchingQuoteItem;
	            }

                // The margin comes from the quote's default margin text. Text that does not parse
                // gives 0, and with several quote rows the last one wins. If no row is found, the
                // margin is not set here.
                foreach (oQuotes quoteRow in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuotes), "itemID",
                    buyoutSupplier.ParentSurfaceItemId.ToString(), "", "publ_", false))
                {
                    decimal defaultMargin=0;
                    decimal.TryParse(quoteRow.QuoteItems_QuoteItems_QuoteItemsDefaultMargin, out defaultMargin);
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsMargin = defaultMargin;
                }

                quoteItem.QuoteItems_QuoteItems_QuoteItemsLeadTime = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime;
                quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost;
                // The selling price is cost divided by (1 - margin/100). For example, a cost of
                // 1757.5 at a 30% margin gives 1757.5 / 0.7 = 2510.71. A margin of exactly 100
                // makes the divisor 0, and the price is then set to 0 instead of dividing.
                decimal marginDivisor = 1 - quoteItem.QuoteItems_QuoteItems_QuoteItemsMargin/100;
	            quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice = marginDivisor == 0
	                ? 0
	                : quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice/marginDivisor;
	            quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable =
	                buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable;

	            // An update changes only lead time, cost, margin, selling price and quantity on
	            // the matched line; its other fields are left as they were.
	            if (quoteItem.recId > 0)
	            {
	                //Update
                    xData.UpdateTyped("recId", quoteItem.recId.ToString(), typeof(oQuoteItems), quoteItem, "publ_", false);
	            }
	            else
	            {
                    //Insert
                    oSurfaceItem surfaceItem = new oSurfaceItem();
                    // A new surface item is saved first in the pal_ store. Its recId becomes the
                    // quote line's itemID, and its surfaceId is copied onto the line.
                    surfaceItem.createdBy = userId;
                    surfaceItem.dateCreated = DateTime.Now;
                    surfaceItem.isActive = true;
                    surfaceItem.isDeleted = false;
                    surfaceItem.surfaceId = 3058;
                    surfaceItem.recId = framework_business.xData.SaveTyped("recId", typeof(oSurfaceItem), surfaceItem, "pal_", false);

	                quoteItem.isActive = true;
                    quoteItem.itemID = surfaceItem.recId;
                    // This parent id is the same value the matching query filters on. A later
                    // export with the same part, brand, condition and supplier therefore updates
                    // this line instead of inserting another.
                    quoteItem.ParentSurfaceItemId = buyoutSupplier.ParentSurfaceItemId.GetValueOrDefault();
	                quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber =
	                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber;
	                quoteItem.QuoteItems_QuoteItems_QuoteItemsBrand =
	                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand;
	                quoteItem.QuoteItems_QuoteItems_QuoteItemsCondition =
	                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition;
	                quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription =
	                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription;
	                quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber =
	                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber;
	                // The supplier trading name stored here is one of the four values the matching
	                // step compares, so changing it on the supplier stops old lines from matching.
	                quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier =
	                    buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName;
	                quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG =
	                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG;
	                quoteItem.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = "";
	                quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierCurrency =
	                    buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency;
	                quoteItem.QuoteItems_QuoteItems_QuoteItemsSequenceNumber =
	                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence;
	                quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = 4;
                    quoteItem.surfaceId = surfaceItem.surfaceId;
                    // The line's recId is taken from the saved record.
                    quoteItem.recId = xData.SaveTyped("recId", typeof(oQuoteItems), quoteItem, "publ_", false);


	            }
	        }
                // Totals are recalculated once, after every exported line has been saved; run
                // inside the loop, they read lines this context had cached before xData updated them.
                Quotes_CalcualteQuoteItemTotals(userId,quote.recId);
	    }

        /// <summary>
        /// Finds active lines on the quote whose supplier is SURPLUS WAREHOUSE, grouped by parts
        /// master part number, and keeps only groups with more than one line. In each group it
        /// keeps the priciest line and deletes the others that have no selected quantity.
        /// </summary>
        public void QuotesItems_RemoveMatchingSurplusWarehouseQuoteItems(int userId, int quoteId)
        {
            string supplierName = "SURPLUS WAREHOUSE";
            var duplicatedItems = QuoteItems.Where(qi => qi.isActive.Value && qi.ParentSurfaceItemId == quoteId && supplierName == qi.QuoteItems_QuoteItems_QuoteItemsSupplier)
                                          .OrderByDescending(qi => qi.QuoteItems_QuoteItems_QuoteItemsCostPrice)
                                          .GroupBy(qi => qi.QuoteItems_QuoteItems_PartsMasterPartNumber)
                                          .Where(grp => grp.Count() > 1).ToList();

            foreach (var matchingItems in duplicatedItems)
            {
                // Lines with a null or zero selected quantity are removable. For example, in a
                // group costing 500, 300 and 200 where the 300 line has 2 selected and the 200
                // line has none, only the 200 line is removed.
                int?[] blanksAndZero = { null, 0 };
                // When costs tie, First picks one line to keep. Removal is decided by itemID, so
                // any other line sharing that itemID is kept too.
                QuoteItem priciest = matchingItems.OrderByDescending(p => p.QuoteItems_QuoteItems_QuoteItemsCostPrice).First();
                QuoteItems.RemoveRange(matchingItems.Where(p => p.itemID != priciest.itemID && blanksAndZero.Contains(p.QuoteItems_QuoteItems_QuoteItemsQuantitySelected)));
                // Changes are saved once per group, so the removals of earlier groups stay saved
                // if a later group fails.
                SaveChanges(userId);
            }
        }
	}

    

}

#pragma warning restore 1591
