/*
 * Builds, prices and exports the buyout lines that sit under a quote's supplier record, as part of
 * the quote data context. QuoteBuyoutSuppliers_CreateBuyoutItems fills a supplier's buyout items
 * from the quote's existing items for that supplier or, when there are none, from the quote's
 * request lines. It reuses matching buyout items and retires those left unmatched, writing through
 * xData rather than through the context. RecalculateBuyoutItems derives freight, duty and total
 * cost for each buyout item. QuoteBuyoutSuppliers_ExportQuoteItems copies those totals back into
 * quote items with a margin-based selling price. Total cost is set to zero when a buyout item is
 * created here, so exporting a new item before recalculating it gives its quote item a cost of
 * zero.
 */
using WELSAVO.Custom.Entities;
using framework_business;
using framework_library;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Reflection;

namespace WELSAVO.Custom.Data
{
    public partial class QuotesContext : DbContext
    {

        #region "QuoteBuyoutSuppliers"
        /// <summary>
        /// Returns the supplier's active buyout items by sequence after syncing them with the
        /// quote. Existing items found in the store make up a leftover list; each one matched by a
        /// quote line is taken out of it, and whatever remains at the end is retired.
        /// </summary>
        public IEnumerable<QuoteBuyoutItem> QuoteBuyoutSuppliers_CreateBuyoutItems(int userId, QuoteBuyoutSupplier buyoutSupplier)
        {
            // Id of the buyout quote type displayed as "Non-Stock Only", or null when no such type
            // exists. In that case the Equals test below is false for every supplier.
            int? quoteBuyoutQuoteTypeNonStockOnly = GetBuyoutQuoteTypes().FirstOrDefault(p => "Non-Stock Only".Equals(p.Display))?.Id;
            int buyoutSupplierItemId = buyoutSupplier.itemID;

            // The supplier's parent surface item is the quote, so this id scopes both the quote
            // items and the request lines; a missing parent gives 0.
            int quoteId = buyoutSupplier.ParentSurfaceItemId ?? 0;
            string supplierTradingName = buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName.Trim();
            // A missing exchange rate becomes 0, which later leaves the forex cost at 0 instead of
            // dividing by zero.
            decimal quoteBuyoutSupplierExchangeRate = buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate ?? 0;
            bool quoteBuyoutQuoteTypeIsNonStockOnly = (quoteBuyoutQuoteTypeNonStockOnly.Equals(buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType ?? 0));

            try
            {
                // Buyout items already stored under this supplier. This list is consumed by the
                // matching loops, and the entries still in it after both branches are deleted at
                // the end.
                ArrayList buyoutItems = xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteBuyoutItems), "ParentSurfaceItemId", buyoutSupplierItemId.ToString(), "", "publ_", false);

                // The supplier is compared here, not in the criteria, since a comma in its name
                // would split the comma-joined values.
                ArrayList quoteItems = new ArrayList(xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteItems), "isActive,ParentSurfaceItemId", $"1,{quoteId}", "", "publ_", false).Cast<oQuoteItems>()
                    .Where(p => string.Equals(p.QuoteItems_QuoteItems_QuoteItemsSupplier, supplierTradingName, StringComparison.OrdinalIgnoreCase)).ToList());
                // If the quote already has active items for this supplier, buyout lines mirror
                // those items; otherwise they are built from the request lines in the else branch.
                if (quoteItems != null && quoteItems.Count > 0)
                {
                    foreach (oQuoteItems quoteItem in quoteItems)
                    {
                        oQuoteBuyoutItems buyoutItem = new oQuoteBuyoutItems();
                        // This loop runs backwards, and stops at its first match: each line takes
                        // one existing item (the matching one with the highest index) out of the
                        // leftover list.
                        for (int buyoutItemIndex = buyoutItems.Count - 1; buyoutItemIndex >= 0; buyoutItemIndex--)
                        {
                            var existingBuyoutItem = (oQuoteBuyoutItems)buyoutItems[buyoutItemIndex];
                            // A quote line matches an existing buyout item only when both the part
                            // number and the master part number are equal (case-sensitive string
                            // equality).
                            if (quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber == existingBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber
                                && quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber == existingBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber)
                            {
                                buyoutItem = existingBuyoutItem;
                                buyoutItems.RemoveAt(buyoutItemIndex);
                                break;
                            }
                        }
                        // A freshly constructed item with a recId not above zero is treated as "no
                        // match". In this branch a matched existing item is left unchanged and
                        // only kept from deletion.
                        if (buyoutItem.recId <= 0)
                        {
                            // The surface item is saved first, in the "pal_" store, because its
                            // new recId becomes the buyout item's itemID. The buyout item also
                            // copies its surfaceId, which the cleanup later passes to
                            // DeletePublishedSurfaceItem.
                            oSurfaceItem surfaceItem = new oSurfaceItem()
                            {
                                createdBy = userId,
                                dateCreated = DateTime.Now,
                                isActive = true,
                                isDeleted = false,
                                surfaceId = 3059,
                            };
                            surfaceItem.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), surfaceItem, "pal_", false);

                            buyoutItem.isActive = true;
                            buyoutItem.itemID = surfaceItem.recId;
                            buyoutItem.ParentSurfaceItemId = buyoutSupplierItemId;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = quoteItem.QuoteItems_QuoteItems_QuoteItemsBrand;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = quoteItem.QuoteItems_QuoteItems_QuoteItemsCondition;
                            // Forex cost is the rand cost divided by the supplier's rate, e.g.
                            // 1800 at a rate of 18 gives 180. With a rate of 0 it stays 0.
                            decimal costPriceZAR = quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice;
                            decimal costPriceForex = 0;
                            if (quoteBuyoutSupplierExchangeRate != 0)
                            {
                                costPriceForex = costPriceZAR / quoteBuyoutSupplierExchangeRate;
                            }

                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = costPriceZAR;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = costPriceForex;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription;
                            // The supplier's default discount is stored as text; a value that
                            // cannot be parsed gives a discount of 0.
                            decimal defaultDiscount = Extensions.TryParseDecimal(buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount) ?? 0;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = defaultDiscount;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = 0;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = 0;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected;
                            // Freight, duty and total cost start at zero and are filled by
                            // RecalculateBuyoutItems.
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = 0;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = quoteItem.QuoteItems_QuoteItems_QuoteItemsSequenceNumber;
                            buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;
                            buyoutItem.surfaceId = surfaceItem.surfaceId;

                            buyoutItem.recId = xData.SaveTyped("recId", typeof(oQuoteBuyoutItems), buyoutItem, "publ_", false);

                        }
                    }

                }
                else
                {
                    // For each master number, ROW_NUMBER keeps only the row with the lowest item
                    // sequence among the quote's active request lines. The outer query then groups
                    // the kept rows, summing quantity required, and orders them by master number.
                    // The quote id is an int, so the concatenation only inserts digits.
                    var requestLines = xData.GetCustomTypedTable(
                        $";WITH cte AS ("
                        + "    SELECT *, "
                        + "            ROW_NUMBER() "
                        + "            OVER(PARTITION BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber "
                        + "            ORDER BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber DESC, QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence ASC) AS rn "
                        + "    FROM "
                        + "    publ_QuoteRequestItems "
                        + "   WHERE "
                        + "   isActive = 1 AND ParentSurfaceItemId = " + quoteId + " ) "
                        + "SELECT QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber "
                        + "       , QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber "
                        + "       , QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription "
                        + "       , QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG "
                        + "       , QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence "
                        + "       , SUM(QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired) AS QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired "
                        + "FROM cte "
                        + "WHERE rn = 1 "
                        + "GROUP BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber \r\n"
                        + "		,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber \r\n"
                        + "		,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription\r\n"
                        + "        ,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG\r\n"
                        + "        ,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence "
                        + "ORDER BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber ", false
                    );

                    // Starts as an empty table, so when the stock check below is skipped every
                    // request line counts as not stocked.
                    System.Data.DataTable stockedParts = new System.Data.DataTable();
                    if (quoteBuyoutQuoteTypeIsNonStockOnly && requestLines != null && requestLines.Rows.Count > 0)
                    {
                        // Builds a quoted, comma-separated IN list from the request part numbers,
                        // doubling embedded single quotes. For example, A1 and B'2 become
                        // 'A1','B''2'.
                        string whereCriteria = "";
                        foreach (System.Data.DataRow row in requestLines.Rows)
                        {
                            if (whereCriteria == "")
                                whereCriteria = "'" + row["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber"].ToString().Replace("'", "''") + "'";
                            else
                                whereCriteria = whereCriteria + ",'" + row["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber"].ToString().Replace("'", "''") + "'";
                        }
                        // Only the current, active pricelist parts of the inventory supplier named
                        // in the query are fetched. Request lines whose part number appears there
                        // are left out of the buyout.
                        if (whereCriteria != "")
                            stockedParts = xData.GetCustomTypedTable(@"select SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber from publ_SupplierPricelistParts p  where p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current'  and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName = 'SYDAVAN Inventory'  and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber in (" + whereCriteria + ") ", false);
                    }
                    foreach (System.Data.DataRow requestLine in requestLines.Rows)
                    {
                        // A line is skipped only when its part number is empty and its master
                        // number is "Not found" at the same time; either value alone is enough to
                        // keep it.
                        if (!requestLine["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber"].ToString().Equals("") || !requestLine["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString().Equals("Not found"))
                        {
                            // Passes when nothing is stocked or this part number has no row in
                            // stockedParts. The quote doubling keeps the DataTable filter
                            // expression valid for part numbers that contain apostrophes.
                            if (stockedParts == null || stockedParts.Rows.Count <= 0 || stockedParts.Select("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber = '" + requestLine["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber"].ToString().Replace("'", "''") + "'").Count() <= 0)
                            {
                                oQuoteBuyoutItems buyoutItem = new oQuoteBuyoutItems();
                                // Unlike the loop above, this one has no break: every matching
                                // existing item is removed from the leftover list, and the one
                                // kept is the lowest-index match, since it is assigned last.
                                for (int buyoutItemIndex = buyoutItems.Count - 1; buyoutItemIndex >= 0; buyoutItemIndex--)
                                {
                                    var existingBuyoutItem = (oQuoteBuyoutItems)buyoutItems[buyoutItemIndex];
                                    if (requestLine["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber"].ToString() == existingBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber
                                        && requestLine["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString() == existingBuyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber)
                                    {
                                        buyoutItem = existingBuyoutItem;
                                        buyoutItems.RemoveAt(buyoutItemIndex);
                                    }
                                }
                                // No match means a new surface item and buyout item are created
                                // with only the request data. The brand is fixed, prices and
                                // quantity available are zero, and the parsed text fields fall
                                // back to 0.
                                if (buyoutItem.recId <= 0)
                                {
                                    oSurfaceItem surfaceItem = new oSurfaceItem()
                                    {
                                        createdBy = userId,
                                        dateCreated = DateTime.Now,
                                        isActive = true,
                                        isDeleted = false,
                                        surfaceId = 3059,
                                    };
                                    surfaceItem.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), surfaceItem, "pal_", false);

                                    buyoutItem.isActive = true;
                                    buyoutItem.itemID = surfaceItem.recId;
                                    buyoutItem.ParentSurfaceItemId = buyoutSupplierItemId;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = requestLine["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString();
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = "SYDAVAN";
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = "";
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = 0;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = 0;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = requestLine["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription"].ToString();
                                    decimal defaultDiscount = Extensions.TryParseDecimal(buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount) ?? 0;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = defaultDiscount;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = 0;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = 0;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = requestLine["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber"].ToString();
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = 0;
                                    int quantityRequired = Extensions.TryParseInt(requestLine["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired"].ToString()) ?? 0;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = quantityRequired;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = 0;
                                    decimal weightKG = Extensions.TryParseDecimal(requestLine["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG"].ToString()) ?? 0;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = weightKG;
                                    int itemSequence = Extensions.TryParseInt(requestLine["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence"].ToString()) ?? 0;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = itemSequence;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;
                                    buyoutItem.surfaceId = surfaceItem.surfaceId;

                                    buyoutItem.recId = xData.SaveTyped("recId", typeof(oQuoteBuyoutItems), buyoutItem, "publ_", false);
                                }
                                else
                                {
                                    // A matched existing item is reactivated and reselected in
                                    // place. Its prices and quantities are kept, so earlier edits
                                    // survive a rebuild.
                                    buyoutItem.isActive = true;
                                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;
                                    xData.UpdateTyped("recId", buyoutItem.recId.ToString(), typeof(oQuoteBuyoutItems), buyoutItem, "publ_", false);
                                }
                            }
                        }
                    }
                }

                // Entries still in the leftover list were not matched by any current line in
                // either branch. This includes items whose parts are now stocked.
                foreach (oQuoteBuyoutItems buyoutItem in buyoutItems)
                {
                    // The linked surface item is looked up by recId equal to the buyout item's
                    // itemID and flagged deleted and inactive, before the published record is
                    // removed.
                    foreach (oSurfaceItem surfaceItem in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurfaceItem), "recId", buyoutItem.itemID.ToString(), "", "pal_", false))
                    {
                        surfaceItem.isDeleted = true;
                        surfaceItem.isActive = false;
                        xData.UpdateTyped("recId", surfaceItem.recId.ToString(), typeof(oSurfaceItem), surfaceItem, "pal_", false);
                    }
                    xData.DeletePublishedSurfaceItem(buyoutItem.surfaceId, buyoutItem.itemID);
                }

            }
            catch (Exception ex)
            {
                // The error is passed to the shared handler with the user id and then rethrown, so
                // callers still see the failure and nothing is returned.
                exception.HandleException("surface:", MethodBase.GetCurrentMethod().Name, ex, userId, true);
                throw;
            }

            // Reads through the context's set rather than the lists above, so it reflects what
            // xData stored. Being a deferred query, it runs against the database only when the
            // caller enumerates it.
            return QuoteBuyoutItems.Where(p => p.ParentSurfaceItemId == buyoutSupplierItemId && p.isActive.Value)
               .OrderBy(p => p.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence);
        }

        /// <summary>
        /// Recomputes freight, duty and total cost for every buyout item under the supplier whose
        /// itemID is given, and returns the result of SaveChanges(userId).
        /// </summary>
        public int RecalculateBuyoutItems(int userId, int itemId)
        {
            // The supplier is looked up by itemID, the same id the buyout items use as their
            // parent. SingleOrDefault throws if more than one supplier shares it.
            QuoteBuyoutSupplier buyoutSupplier = QuoteBuyoutSuppliers.SingleOrDefault(p => p.itemID == itemId);

            var buyoutItems = QuoteBuyoutItems.Where(p => p.ParentSurfaceItemId == itemId);
            // Freight and duty are stored as percentages on the supplier; a missing value counts
            // as 0 percent.
            decimal freightPercentage = buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight ?? 0;
            decimal dutyPercentage = buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty ?? 0;

            foreach (QuoteBuyoutItem buyoutItem in buyoutItems)
            {
                // The entities come from the context's tracked query, so setting these properties
                // is enough for the SaveChanges call below to persist them.
                buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR * freightPercentage / 100;
                buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR * dutyPercentage / 100;
                // Discount reduces only the cost price, while freight and duty are taken on the
                // undiscounted cost. For example, cost 1000, discount 10, freight 5 and duty 20
                // give 50 freight, 200 duty and a total of 1000 - 100 + 50 + 200 = 1150.
                buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost =
                    buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR
                    - (buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR * buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount / 100)
                    + buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost
                    + buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost;
            }
            return SaveChanges(userId);
        }

        /// <summary>
        /// Copies the supplier's selected buyout items with quantity available into the quote's
        /// items, updating matching quote items or adding new ones, and then recalculates the
        /// quote's totals.
        /// </summary>
        public void QuoteBuyoutSuppliers_ExportQuoteItems(int userId, int quoteBuyoutSupplierId)
        {
            // The supplier and quote are read without tracking because only their values are used.
            // The buyout and quote items below are tracked, so edits to matched quote items are
            // saved.
            QuoteBuyoutSupplier buyoutSupplier = QuoteBuyoutSuppliers.AsNoTracking().SingleOrDefault(p => p.recId == quoteBuyoutSupplierId);
            
            Quote quote = Quotes.AsNoTracking().SingleOrDefault(p=> p.itemID == buyoutSupplier.ParentSurfaceItemId);

            // Only active, selected buyout items with a quantity available above zero are
            // exported. Request-based items created with quantity 0 therefore stay out until a
            // quantity is entered.
            List<QuoteBuyoutItem> buyoutItems = QuoteBuyoutItems.Where(p => p.isActive.Value && p.ParentSurfaceItemId == buyoutSupplier.itemID && p.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected.Value && p.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable > 0).ToList();
            List<QuoteItem> quoteItems = QuoteItems.Where(p => p.isActive.Value && p.ParentSurfaceItemId == buyoutSupplier.ParentSurfaceItemId).ToList();
            foreach (QuoteBuyoutItem buyoutItem in buyoutItems)
            {
                // A quote item matches on master part number, brand, condition and supplier name,
                // all by exact equality. Creation compared supplier names ignoring case, so a name
                // differing only in case finds no match here and yields a new QuoteItem.
                var quoteItem = quoteItems.FirstOrDefault(p =>
                    p.QuoteItems_QuoteItems_PartsMasterPartNumber == buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber
                    && p.QuoteItems_QuoteItems_QuoteItemsBrand == buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand
                    && p.QuoteItems_QuoteItems_QuoteItemsCondition == buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition
                    && p.QuoteItems_QuoteItems_QuoteItemsSupplier == buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName) ?? new QuoteItem();

                // Margin comes from the quote's default margin text; when it cannot be parsed the
                // margin is null and is treated as 0 below.
                quoteItem.QuoteItems_QuoteItems_QuoteItemsMargin = Extensions.TryParseDecimal(quote.QuoteItems_QuoteItems_QuoteItemsDefaultMargin);
                quoteItem.QuoteItems_QuoteItems_QuoteItemsLeadTime = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime;
                quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost;

                // Selling price gives the requested margin on the selling price: cost 1150 at a 25
                // percent margin divides by 0.75 to give 1533.33. A 100 percent margin makes the
                // divisor zero and the price 0.
                decimal marginDivisor = 1 - ((quoteItem.QuoteItems_QuoteItems_QuoteItemsMargin ?? 0) / 100);
                quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice = marginDivisor != 0 ? (quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice) / marginDivisor : 0m;
                quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable;
                
                // A recId of 0 marks the placeholder created above, which needs its identity
                // fields copied from the buyout item and the supplier before it is added to the
                // set.
                if (quoteItem.recId == 0)
                {
                    quoteItem.ParentSurfaceItemId = quote.itemID;
                    quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsBrand = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsCondition = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier = buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = "";
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsSequenceNumber = buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = 4;
                    QuoteItems.Add(quoteItem);
                }

                // Changes are saved once per buyout item, so an exception part-way through leaves
                // the earlier items already stored.
                SaveChanges(userId);
            }
           
            // Quote totals are recalculated once, after every exported item has been saved.
            Quotes_CalcualteQuoteItemTotals(userId, quote.recId);
        }

        #endregion
    }
}
