/*
 * Exercises the buyout steps of a quote against the database through QuotesContext. The private
 * helpers insert buyout suppliers, buyout items and quote lines, each in its own context saved
 * under UserId, and return the saved entities so tests can use their recId and itemID. Most tests
 * then call one context or entity method in a fresh context and read the result back in another,
 * so the checks see what reached the database rather than tracked state. NewQuote, Run and UserId
 * come from DatabaseTest. The expected costs fit one model: ZAR cost is forex times rate, freight
 * and duty are percentages of the ZAR cost, and the total adds both and takes the discount
 * percentage off.
 */
using System;
using System.Linq;
using WELSAVO.Custom.Data;
using WELSAVO.Custom.Entities;
using Xunit;

namespace WELSAVO.Custom.Tests
{
    public class BuyoutTests : DatabaseTest
    {
        /// <summary>
        /// Lookup values for supplier status (QuoteReceived, Pending) and buyout quote type
        /// (Normal, NonStockOnly), stored as given. Pending and Normal are AddSupplier's defaults,
        /// so a supplier counts as quote received only when a test asks for that status.
        /// </summary>
        private const int QuoteReceived = 1133, Pending = 1131, Normal = 1137, NonStockOnly = 1138;

        /// <summary>
        /// Adds a buyout supplier under the quote's surface item, named "Bosch, SA" to match
        /// AddSupplierRecord, the freight row and the quote lines, so lookups by trading name find
        /// it. The default discount "10" is a string and later shows up as a discount of 10 on
        /// built items.
        /// </summary>
        private static QuoteBuyoutSupplier AddSupplier(int quoteItemId, string currency = "ZAR", decimal? rate = null, int status = Pending, int quoteType = Normal,
            decimal freight = 0, decimal duty = 0)
        {
            using (var context = new QuotesContext())
            {
                // The tests rely on SaveChanges(UserId) having set recId and itemID on this
                // returned instance; the context is disposed afterwards, so later edits to the
                // instance are not tracked.
                var supplier = context.QuoteBuyoutSuppliers.Add(new QuoteBuyoutSupplier
                {
                    ParentSurfaceItemId = quoteItemId,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName = "Bosch, SA",
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency = currency,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate = rate,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight = freight,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty = duty,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus = status,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType = quoteType,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount = "10"
                });
                context.SaveChanges(UserId);
                return supplier;
            }
        }

        /// <summary>
        /// Adds a buyout item under a supplier; supplierItemId is the supplier's itemID, not its
        /// recId. TotalCost starts equal to costZAR, as if there were no freight, duty or discount,
        /// and the part goes into both the master and the item part number.
        /// </summary>
        private static QuoteBuyoutItem AddItem(int supplierItemId, string part, decimal costZAR, int available = 1, bool selected = true, decimal discount = 0)
        {
            using (var context = new QuotesContext())
            {
                var item = context.QuoteBuyoutItems.Add(new QuoteBuyoutItem
                {
                    ParentSurfaceItemId = supplierItemId,
                    QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = part,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = part,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = "BOSCH",
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = "New",
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = costZAR,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = costZAR,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = discount,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = available,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = selected,
                    QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = 1
                });
                context.SaveChanges(UserId);
                return item;
            }
        }

        /// <summary>
        /// Adds a quote line to the quote. QuantityAvailable is fixed at 3, which the
        /// CreateBuyoutItems test expects to carry over; selected sets the quantity selected, on
        /// which the expected export totals depend.
        /// </summary>
        private static QuoteItem AddQuoteLine(int quoteItemId, string supplier, string part, decimal cost, int selected = 0)
        {
            using (var context = new QuotesContext())
            {
                var line = context.QuoteItems.Add(new QuoteItem
                {
                    ParentSurfaceItemId = quoteItemId,
                    QuoteItems_QuoteItems_QuoteItemsSupplier = supplier,
                    QuoteItems_QuoteItems_PartsMasterPartNumber = part,
                    QuoteItems_QuoteItems_QuoteItemsPartNumber = part,
                    QuoteItems_QuoteItems_QuoteItemsBrand = "BOSCH",
                    QuoteItems_QuoteItems_QuoteItemsCondition = "New",
                    QuoteItems_QuoteItems_QuoteItemsCostPrice = cost,
                    QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = 3,
                    QuoteItems_QuoteItems_QuoteItemsQuantitySelected = selected,
                    QuoteItems_QuoteItems_QuoteItemsSequenceNumber = 1
                });
                context.SaveChanges(UserId);
                return line;
            }
        }

        /// <summary>
        /// Seeds the supplier master as published item 900 with the given currency, discount "10"
        /// and lead time "2 weeks". It adds two exchange-rate rows for that currency, an inactive
        /// one at 99 and an active one at 18.5, and an active freight of 5 for "Bosch, SA". An
        /// expected rate of 18.5 therefore shows that only the active rate row is read.
        /// </summary>
        private static void AddSupplierRecord(string currency)
        {
            Run("INSERT INTO publ_Suppliers (itemID, isActive, SupplierDetails_SupplierDetails_SupplierTradingName, SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency, "
                + "SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount, SupplierDetails_SupplierDetails_SupplierDefaultLeadtime) "
                + "VALUES ({0}, 1, {1}, {2}, {3}, {4})", 900, "Bosch, SA", currency, "10", "2 weeks");
            Run("INSERT INTO qt_ExchangeRateManagement (isActive, ExchangeRateManagement_ExchangeRateManagement_ForexCurrency, ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate) VALUES (0, {0}, {1}), (1, {0}, {2})", currency, "99", "18.5");
            Run("INSERT INTO qt_FreightManagement (isActive, FreightManagement_FreightManagement_SupplierTradingName, FreightManagement_FreightManagement_Freight) VALUES (1, {0}, {1})", "Bosch, SA", "5");
        }

        [Fact]
        public void GetOrCreateBuyoutSupplierFillsANewSupplierThenRefreshesTheStoredOne()
        {
            var quote = NewQuote();
            AddSupplierRecord("USD");

            QuoteBuyoutSupplier created;
            using (var context = new QuotesContext())
            {
                // A supplier not yet on the quote comes back unsaved (recId 0), filled from master
                // item 900 with the active USD rate 18.5 and freight 5; the test saves it itself.
                created = context.QuoteBuyoutSuppliers_GetOrCreateBuyoutSupplier(quote.itemID, 900);
                Assert.Equal(0, created.recId);
                Assert.Equal(quote.itemID, created.ParentSurfaceItemId);
                Assert.Equal(new[] { "Bosch, SA", "USD", "10", "2 weeks" }, new[] { created.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName,
                    created.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency, created.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount,
                    created.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime });
                Assert.Equal(18.5m, created.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate.Value, 2);
                Assert.Equal(5m, created.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight.Value, 2);
                context.QuoteBuyoutSuppliers.Add(created);
                context.SaveChanges(UserId);
            }
            // With no WHERE clause, both rate rows, the active one included, move to 19. The
            // second call must find the saved supplier by quote and master item and refresh its
            // rate from 18.5 to 19 instead of building a new one.
            Run("UPDATE qt_ExchangeRateManagement SET ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate = {0}", "19");

            using (var context = new QuotesContext())
            {
                var again = context.QuoteBuyoutSuppliers_GetOrCreateBuyoutSupplier(quote.itemID, 900);
                Assert.Equal(created.recId, again.recId);
                Assert.Equal(19m, again.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate.Value, 2);
            }
        }

        [Theory]
        [InlineData("ZAR")]
        [InlineData("")]
        public void GetOrCreateBuyoutSupplierKeepsTheRateOfAZarOrBlankCurrency(string currency)
        {
            var quote = NewQuote();
            AddSupplierRecord(currency);
            // The stored supplier has rate 1 and AddSupplier's default freight 0. For ZAR or a
            // blank currency the call is expected to keep rate 1 despite the active 18.5 row, yet
            // still raise the freight to 5.
            var stored = AddSupplier(quote.itemID, currency, 1m);

            using (var context = new QuotesContext())
            {
                var supplier = context.QuoteBuyoutSuppliers_GetOrCreateBuyoutSupplier(quote.itemID, 900);
                Assert.Equal(stored.recId, supplier.recId);
                Assert.Equal(1m, supplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate.Value, 2);
                Assert.Equal(5m, supplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight.Value, 2);
            }
        }

        [Fact]
        public void CreateBuyoutItemsTakesTheSuppliersQuoteLinesAndRemovesLeftovers()
        {
            var quote = NewQuote();
            // USD at rate 18, so the 1800 line should get a forex cost of 1800 / 18 = 100. The
            // "Other" line belongs to another supplier, and OLD-1 matches no quote line.
            var supplier = AddSupplier(quote.itemID, "USD", 18m);
            AddQuoteLine(quote.itemID, "Bosch, SA", "F-100", 1800m);
            AddQuoteLine(quote.itemID, "Bosch, SA", "F-100", 900m);
            AddQuoteLine(quote.itemID, "Other", "F-200", 50m);
            var leftover = AddItem(supplier.itemID, "OLD-1", 10m);

            using (var context = new QuotesContext())
            {
                var items = context.QuoteBuyoutSuppliers_CreateBuyoutItems(UserId, supplier).ToList();
                // Each of the two F-100 lines keeps one item on a rerun.
                Assert.Equal(items.Select(p => p.recId), context.QuoteBuyoutSuppliers_CreateBuyoutItems(UserId, supplier).Select(p => p.recId).ToList());

                // One item per Bosch line and none for "Other"; OLD-1 is not among them.
                Assert.Equal(2, items.Count);
                // Both lines carry part F-100, so the item is told apart by its ZAR cost.
                var item = items.First(p => p.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR == 1800m);
                Assert.Equal("F-100", item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber);
                Assert.Equal(1800m, item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR.Value, 2);
                Assert.Equal(100m, item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex.Value, 2);
                // The discount 10 comes from the supplier's default "10", and the available 3
                // comes from the quote line.
                Assert.Equal(10m, item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount.Value, 2);
                Assert.Equal(3, item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable);
                // The leftover buyout row is removed outright, while its surface item is kept and
                // flagged as deleted.
                Assert.False(context.QuoteBuyoutItems.Any(p => p.recId == leftover.recId));
                Assert.True(context.SurfaceItems.Single(p => p.recId == leftover.itemID).isDeleted);
            }
        }

        [Theory]
        [InlineData(Normal, new[] { "A-1", "B-2" })]
        [InlineData(NonStockOnly, new[] { "B-2" })]
        public void CreateBuyoutItemsFromRequestLinesSkipsStockPartsForNonStockOnly(int quoteType, string[] expected)
        {
            var quote = NewQuote();
            var supplier = AddSupplier(quote.itemID, quoteType: quoteType);
            // B-2 is stored first, and then every row of publ_QuoteBuyoutItems is made inactive.
            // The expected reuse of earlier.recId therefore shows that an inactive item with the
            // same part is matched again rather than duplicated.
            var earlier = AddItem(supplier.itemID, "B-2", 0m);
            Run("UPDATE publ_QuoteBuyoutItems SET isActive = 0");
            using (var context = new QuotesContext())
            {
                // A-1 again at a later sequence and a "Not found" line without a part are left out.
                foreach (var line in new[] { ("A-1", "A-1", 1, 4), ("B-2", "B-2", 2, 4), ("A-1", "A-1", 3, 7), ("", "Not found", 4, 1) })
                    context.QuoteRequestItems.Add(new QuoteRequestItem
                    {
                        ParentSurfaceItemId = quote.itemID,
                        QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = line.Item1,
                        QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = line.Item2,
                        QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence = line.Item3,
                        QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = line.Item4
                    });
                // Listing A-1 on a current price list of "SYDAVAN Inventory" makes it a stock
                // part, which is why the NonStockOnly case expects only B-2.
                context.SupplierPricelistParts.Add(new SupplierPricelistPart
                {
                    SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName = "SYDAVAN Inventory",
                    SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = "Current",
                    SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber = "A-1"
                });
                context.SaveChanges(UserId);
            }

            using (var context = new QuotesContext())
            {
                var items = context.QuoteBuyoutSuppliers_CreateBuyoutItems(UserId, supplier).ToList();

                // Sorted, so the check does not depend on the order the items come back in.
                Assert.Equal(expected, items.Select(p => p.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber).OrderBy(p => p));
                Assert.Equal(earlier.recId, items.Single(p => p.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber == "B-2").recId);
                // New items take the required quantity 4 from the first A-1 line, not the 7 from
                // the later one. In the NonStockOnly case the earlier item is the only one, so
                // this check has nothing to test.
                Assert.All(items.Where(p => p.recId != earlier.recId), p => Assert.Equal(4, p.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired));
            }
        }

        [Fact]
        public void RecalculateBuyoutItemsSetsFreightDutyAndTotal()
        {
            var quote = NewQuote();
            var supplier = AddSupplier(quote.itemID, freight: 5m, duty: 20m);
            // Worked totals: freight is 5% of 1000 = 50 and duty is 20% = 200. The total is 1000 +
            // 50 + 200 − 10% of 1000 = 1150, so the discount reduces only the total.
            var item = AddItem(supplier.itemID, "F-100", 1000m, discount: 10m);

            // Called with the supplier's itemID, its surface item, whereas the export tests pass
            // the supplier's recId.
            using (var context = new QuotesContext())
                context.RecalculateBuyoutItems(UserId, supplier.itemID);

            using (var context = new QuotesContext())
            {
                var stored = context.QuoteBuyoutItems.Find(item.recId);
                Assert.Equal(new[] { 50m, 200m, 1150m }, new[] { stored.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost,
                    stored.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost, stored.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost }.Select(v => Math.Round(v.Value, 2)));
            }
        }

        /// <summary>Exports through the EF path or the xData path: a new line, an updated one, the quote totals; a 100 margin prices at 0.</summary>
        [Theory]
        [InlineData(true, "25", 1200, 1533.33)]
        [InlineData(false, "25", 1200, 1533.33)]
        [InlineData(true, "100", 0, 0)]
        [InlineData(false, "100", 0, 0)]
        public void ExportQuoteItemsTurnsSelectedItemsIntoQuoteLinesAndTotals(bool throughSuppliers, string margin, double price1, double price2)
        {
            var quote = NewQuote(defaultMargin: margin);
            var supplier = AddSupplier(quote.itemID);
            // The existing F-100 line has 2 units selected and a cost of 10, which the export must
            // overwrite without resetting the selection.
            var existing = AddQuoteLine(quote.itemID, "Bosch, SA", "F-100", 10m, selected: 2);
            // F-200 goes first, so the line F-100 updates after it must still count in the totals.
            AddItem(supplier.itemID, "F-200", 1150m, available: 2);
            AddItem(supplier.itemID, "F-100", 900m, available: 5);
            AddItem(supplier.itemID, "F-300", 70m, selected: false);
            AddItem(supplier.itemID, "F-400", 70m, available: 0);

            using (var context = new QuotesContext())
            {
                // The EF path and the xData path get the same supplier recId and are expected to
                // leave the same rows.
                if (throughSuppliers) context.QuoteBuyoutSuppliers_ExportQuoteItems(UserId, supplier.recId);
                else context.QuoteBuyoutItems_ExportQuoteItems(UserId, supplier.recId);
            }

            using (var context = new QuotesContext())
            {
                var lines = context.QuoteItems.Where(p => p.ParentSurfaceItemId == quote.itemID).OrderBy(p => p.QuoteItems_QuoteItems_PartsMasterPartNumber).ToList();
                // F-300 is not selected and F-400 has none available, so neither gives a line.
                // F-100 updates the existing line, and F-200 creates a new one.
                Assert.Equal(new[] { "F-100", "F-200" }, lines.Select(p => p.QuoteItems_QuoteItems_PartsMasterPartNumber));
                Assert.Equal(existing.recId, lines[0].recId);
                Assert.Equal(new[] { 900m, 1150m }, lines.Select(p => Math.Round(p.QuoteItems_QuoteItems_QuoteItemsCostPrice.Value, 2)));
                // The selling price is cost / (1 − margin / 100): 900 / 0.75 = 1200 and 1150 /
                // 0.75 = 1533.33. A margin of 100 would divide by zero, and the price is expected
                // to be 0 instead.
                Assert.Equal(new[] { (decimal)price1, (decimal)price2 }, lines.Select(p => Math.Round(p.QuoteItems_QuoteItems_QuoteItemsSellingPrice.Value, 2)));
                Assert.Equal(new int?[] { 5, 2 }, lines.Select(p => p.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable));
                Assert.Equal(decimal.Parse(margin), lines[1].QuoteItems_QuoteItems_QuoteItemsMargin.Value, 2);
                var stored = context.Quotes.Single(p => p.itemID == quote.itemID);
                // The updated F-100 line keeps its 2 selected units, giving a cost of 900 × 2 =
                // 1800 and a subtotal of 2 × 1200 = 2400. The new F-200 line adds nothing, as
                // expected of a line with no units selected.
                Assert.Equal(1800m, stored.QuoteItems_QuoteItems_QuoteItemsTotalCost.Value, 2);
                Assert.Equal(2 * (decimal)price1, stored.QuoteItems_QuoteItems_QuoteItemsSubtotalexclVAT.Value, 2);
            }
        }

        /// <summary>A forex supplier rebuilds the ZAR cost from forex x rate; a ZAR one keeps the cost given; only "Quote Received" exports.</summary>
        [Theory]
        [InlineData("USD", QuoteReceived, 1800, true)]
        [InlineData("ZAR", Pending, 500, false)]
        public void QuoteBuyoutItemRecalculateCostsTheItemAndExportsWhenQuoteReceived(string currency, int status, decimal expectedZAR, bool exports)
        {
            var quote = NewQuote();
            var supplier = AddSupplier(quote.itemID, currency, 18m, status, freight: 5m, duty: 20m);
            // The row is stored with cost 0 and none available and then changed only on this
            // detached instance. The stored 3 and the new costs therefore show that Recalculate
            // saved the edits.
            var edited = AddItem(supplier.itemID, "F-100", 0m, available: 0);
            edited.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = 100m;
            edited.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = 500m;
            edited.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = 10m;
            edited.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = 3;

            using (var context = new QuotesContext())
                context.QuoteBuyoutItem_Recalculate(UserId, edited);

            using (var context = new QuotesContext())
            {
                var item = context.QuoteBuyoutItems.Find(edited.recId);
                // Worked: for USD the ZAR cost is rebuilt as 100 × 18 = 1800, replacing the 500;
                // for ZAR the 500 stays. The total is ZAR × (1 + 0.05 freight + 0.20 duty − 0.10
                // discount) = 1.15, giving 2070 or 575.
                Assert.Equal(expectedZAR, item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR.Value, 2);
                Assert.Equal(expectedZAR * 1.15m, item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost.Value, 2);
                Assert.Equal(3, item.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable);
                var line = context.QuoteItems.SingleOrDefault(p => p.ParentSurfaceItemId == quote.itemID);
                Assert.Equal(exports, line != null);
                // The exported line's cost price is the item's total cost, not its ZAR cost.
                if (exports) Assert.Equal(expectedZAR * 1.15m, line.QuoteItems_QuoteItems_QuoteItemsCostPrice.Value, 2);
            }
        }

        [Theory]
        [InlineData(QuoteReceived, true)]
        [InlineData(Pending, false)]
        public void QuoteBuyoutItemsCloneCopiesTheItemAndExportsWhenQuoteReceived(int status, bool exports)
        {
            var quote = NewQuote();
            var supplier = AddSupplier(quote.itemID, status: status);
            var item = AddItem(supplier.itemID, "F-100", 900m, available: 2);

            using (var context = new QuotesContext())
            {
                // The clone gets its own recId and surface item under the same supplier, with the
                // cost copied. A recId of 999, which matches no item, is expected to give null
                // rather than throw.
                var clone = context.QuoteBuyoutItems_Clone(UserId, item.recId);
                Assert.NotEqual(item.recId, clone.recId);
                Assert.NotEqual(item.itemID, clone.itemID);
                Assert.Equal(supplier.itemID, clone.ParentSurfaceItemId);
                Assert.Equal(900m, clone.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR.Value, 2);
                Assert.Null(context.QuoteBuyoutItems_Clone(UserId, 999));
                // Only the QuoteReceived supplier leads to a quote line after cloning.
                Assert.Equal(exports, context.QuoteItems.Any(p => p.ParentSurfaceItemId == quote.itemID));
            }
        }

        [Fact]
        public void IsQuoteReceivedAndGetParent()
        {
            var quote = NewQuote();
            var received = AddSupplier(quote.itemID, status: QuoteReceived);
            var pending = AddSupplier(quote.itemID, status: Pending);
            var item = AddItem(pending.itemID, "F-100", 1m);

            // IsQuoteReceived is called on entities outside any context, so it goes by the status
            // held on the entity.
            Assert.True(received.IsQuoteReceived());
            Assert.False(pending.IsQuoteReceived());
            // GetParent resolves the item's ParentSurfaceItemId, the supplier's itemID, to that
            // supplier. The overload with a context and the one without are expected to agree.
            using (var context = new QuotesContext())
                Assert.Equal(pending.recId, item.GetParent(context).recId);
            Assert.Equal(pending.recId, item.GetParent().recId);
            // A parent surface item of 999 matches no supplier, so null is expected.
            Assert.Null(new QuoteBuyoutItem { ParentSurfaceItemId = 999 }.GetParent());
        }
    }
}
