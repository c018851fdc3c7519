/*
 * Exercises the routines that act on a quote's option lines after enquiry: the previous-price
 * check, the CAT list price, removal of surplus warehouse duplicates, the final line refresh and
 * the two totals calculations. Each test builds quotes through NewQuote, adds option and request
 * rows with Add, runs one routine through Call and reads the result back with Read, each in its
 * own context so that stored values are seen rather than tracked entities. Line and Check return a
 * line and its price-check row by recId, the key that SaveChanges gives the added entities.
 */
using System;
using System.Linq;
using framework_business;
using WELSAVO.Custom.Data;
using WELSAVO.Custom.Entities;
using Xunit;

namespace WELSAVO.Custom.Tests
{
    public class QuoteLineTests : DatabaseTest
    {
        /// <summary>
        /// Uses the part for both the master and the quoted number; selected may be null or
        /// negative so tests can see how the routines treat such values.
        /// </summary>
        private static QuoteItem Item(string part, string supplier, decimal cost, decimal sell, int? selected, decimal weight = 0, string condition = "New")
        {
            return new QuoteItem
            {
                QuoteItems_QuoteItems_PartsMasterPartNumber = part, QuoteItems_QuoteItems_QuoteItemsPartNumber = part,
                QuoteItems_QuoteItems_QuoteItemsSupplier = supplier, QuoteItems_QuoteItems_QuoteItemsCondition = condition,
                QuoteItems_QuoteItems_QuoteItemsCostPrice = cost, QuoteItems_QuoteItems_QuoteItemsSellingPrice = sell,
                QuoteItems_QuoteItems_QuoteItemsQuantitySelected = selected, QuoteItems_QuoteItems_QuoteItemsWeightKG = weight
            };
        }

        /// <summary>
        /// Selected starts equal to the required quantity.
        /// </summary>
        private static QuoteRequestItem Request(int sequence, string part, int quantity)
        {
            return new QuoteRequestItem
            {
                QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence = sequence,
                QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = part, QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = part,
                QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = quantity, QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = quantity
            };
        }

        /// <summary>Adds quote lines (and request lines) under the quote as the system adds published rows.</summary>
        private void Add(oQuotes quote, QuoteItem[] lines, params QuoteRequestItem[] requests)
        {
            using (var context = new QuotesContext())
            {
                // Each row is tied to the quote by ParentSurfaceItemId before saving; saving fills
                // in recId and itemID on these same instances, which the tests then use.
                foreach (var line in lines) { line.ParentSurfaceItemId = quote.itemID; context.QuoteItems.Add(line); }
                foreach (var request in requests) { request.ParentSurfaceItemId = quote.itemID; context.QuoteRequestItems.Add(request); }
                context.SaveChanges(UserId);
            }
        }

        private oQuotes Quote(DateTime date, params QuoteItem[] lines)
        {
            var quote = NewQuote();
            using (var context = new QuotesContext())
            {
                // Reloaded by recId and redated, so that the quote's age can be set before its
                // lines are added.
                context.Quotes.Find(quote.recId).None_QuoteInformation_QuoteDate = date;
                context.SaveChanges(UserId);
            }
            Add(quote, lines);
            return quote;
        }

        private static T Read<T>(Func<QuotesContext, T> read)
        {
            using (var context = new QuotesContext()) return read(context);
        }

        private static void Call(Action<QuotesContext> job)
        {
            using (var context = new QuotesContext()) job(context);
        }

        private static QuoteItem Line(int recId) => Read(c => c.QuoteItems.Single(p => p.recId == recId));

        /// <summary>
        /// Null when the routine made no price-check row for the line.
        /// </summary>
        private static QuoteItemsPriceCheck Check(int recId) => Read(c => c.QuoteItemsPriceChecks.SingleOrDefault(p => p.QuoteItemId == recId));

        [Fact]
        public void CheckPreviouslyQuotedPriceTakesThePriceOfTheCustomersLastFinalisedQuote()
        {
            // Finalised two months back at 600; the newer finalised quote is expected to win over
            // it.
            var older = Quote(DateTime.Today.AddMonths(-2), Item("1R-0750", "SYDAVAN", 300, 600, 2));
            var earlier = Item("1R-0750", "SYDAVAN", 300, 500, 2);
            var removed = Item("1R-0750", "SYDAVAN", 300, 580, 3);
            // The one-month quote has 500 on the line made first, 580 on a line removed below, 450
            // on a smaller selection and 550 in Used condition; 500 is expected.
            var reference = Quote(DateTime.Today.AddMonths(-1), earlier, removed, Item("1R-0750", "SYDAVAN", 300, 450, 1), Item("1R-0750", "SYDAVAN", 300, 550, 1, condition: "Used"));
            // A line removed from the earlier quote was never quoted and does not count.
            Call(c => { c.QuoteItems.Remove(c.QuoteItems.Find(removed.recId)); c.SaveChanges(UserId); });
            // Both quotes are finalised by refreshing their final lines, which is what makes them
            // count.
            Call(c => c.QuoteFinalItems_Refresh(UserId, older.itemID));
            Call(c => c.QuoteFinalItems_Refresh(UserId, reference.itemID));
            var line = Item("1R-0750", "SYDAVAN", 300, 400, 0);
            var catLine = Item("1R-0750", "CAT", 310, 420, 0);
            var quote = Quote(DateTime.Today, line, catLine);

            Call(c => c.QuoteItems_CheckPreviouslyQuotedPrice(UserId, quote.itemID));

            // The line takes 500 from the earlier quote's first line.
            Assert.Equal(500m, Line(line.recId).QuoteItems_QuoteItems_QuoteItemsSellingPrice.Value, 2);
            // The margin follows the new price: (500 - 300) / 500 = 40%.
            Assert.Equal(40m, Line(line.recId).QuoteItems_QuoteItems_QuoteItemsMargin.Value, 2);
            var check = Check(line.recId);
            // The check row keeps the old price of 400 beside the new 500, and points at the
            // reference quote, its line and its date.
            Assert.Equal(400m, check.OldSellPrice.Value, 2);
            Assert.Equal(500m, check.NewSellPrice.Value, 2);
            Assert.Equal(reference.QuoteInformation_QuoteNumber, check.QuoteNumber);
            Assert.Equal(earlier.recId, check.ReferenceQuoteItemId);
            Assert.Equal(DateTime.Today.AddMonths(-1), check.QuoteDate);
            // The CAT line gets no check row.
            Assert.Null(Check(catLine.recId));
            Assert.True(Read(c => c.vQuoteItems.Single(p => p.recId == line.recId).IsPriceChecked.Value));
        }

        [Theory]
        [InlineData(5, true, false, 500)]   // within six months, finalised, made before: taken
        [InlineData(7, true, false, 400)]   // older than six months
        [InlineData(1, false, false, 400)]  // not finalised
        [InlineData(1, true, true, 400)]    // made after this quote, though dated before it
        public void CheckPreviouslyQuotedPriceOnlyLooksAtEarlierFinalisedQuotesWithinSixMonths(int monthsBack, bool finalised, bool madeAfter, decimal expected)
        {
            var line = Item("1R-0750", "SYDAVAN", 300, 400, 0);
            // When madeAfter is set, the line's quote is made before the reference, so the
            // reference is newer though dated earlier.
            oQuotes quote = madeAfter ? Quote(DateTime.Today, line) : null;
            var reference = Quote(DateTime.Today.AddMonths(-monthsBack), Item("1R-0750", "SYDAVAN", 300, 500, 2));
            if (finalised) Call(c => c.QuoteFinalItems_Refresh(UserId, reference.itemID));
            quote = quote ?? Quote(DateTime.Today, line);

            Call(c => c.QuoteItems_CheckPreviouslyQuotedPrice(UserId, quote.itemID));

            Assert.Equal(expected, Line(line.recId).QuoteItems_QuoteItems_QuoteItemsSellingPrice.Value, 2);
            // The old price of 400 is recorded in every case, even when no price is taken.
            Assert.Equal(400m, Check(line.recId).OldSellPrice.Value, 2);
        }

        [Fact]
        public void ApplyCATListPriceRecordsTheHighestCATCostAndRemovesTheCATLines()
        {
            var cat1 = Item("7X-2054", "CAT", 120, 160, 0);
            var cat2 = Item("7X-2054", "CAT", 135, 180, 0);
            var stock = Item("7X-2054", "SYDAVAN", 100, 130, 0);
            var other = Item("1R-0750", "SYDAVAN", 300, 400, 0);
            var quote = Quote(DateTime.Today, cat1, cat2, stock, other);

            Call(c => c.QuoteItems_ApplyCATListPrice(UserId, quote.itemID));

            // The stock line of the same part records the highest CAT cost, 135 of 120 and 135.
            Assert.Equal(135m, Check(stock.recId).CatListCostPrice.Value, 2);
            // A line of another part still gets a row, with 0.
            Assert.Equal(0m, Check(other.recId).CatListCostPrice.Value, 2);
            // The CAT lines themselves get no row and are retired.
            Assert.Null(Check(cat1.recId));
            Assert.False(Line(cat1.recId).isActive.Value);
            Assert.False(Line(cat2.recId).isActive.Value);
            Assert.True(Line(stock.recId).isActive.Value);
            // A CAT-list row alone does not count as price-checked, so the previous-price check
            // still records the line on the same row.
            Assert.False(Read(c => c.vQuoteItems.Single(p => p.recId == stock.recId).IsPriceChecked.Value));
            Call(c => c.QuoteItems_CheckPreviouslyQuotedPrice(UserId, quote.itemID));
            // With no earlier quote the price stays 130, recorded as the old price on the row the
            // CAT step made.
            Assert.Equal(130m, Check(stock.recId).OldSellPrice.Value, 2);
            Assert.Equal(135m, Check(stock.recId).CatListCostPrice.Value, 2);
            // Taken a second time, the removed CAT lines still set the cost and the rows are reused.
            Call(c => c.QuoteItems_ApplyCATListPrice(UserId, quote.itemID));
            Assert.Equal(135m, Check(stock.recId).CatListCostPrice.Value, 2);
            // Still one row each for the stock line and the other line.
            Assert.Equal(2, Read(c => c.QuoteItemsPriceChecks.Count()));
        }

        [Fact]
        public void RemoveMatchingSurplusWarehouseQuoteItemsRemovesCheaperUnselectedDuplicates()
        {
            // Costliest of the 1R-0750 duplicates; its null selection does not get it removed.
            var priciest = Item("1R-0750", "SURPLUS WAREHOUSE", 150, 200, null);
            var cheaper = Item("1R-0750", "SURPLUS WAREHOUSE", 100, 130, 0);
            // Selected 2, so it is kept though it is cheaper.
            var picked = Item("1R-0750", "SURPLUS WAREHOUSE", 80, 110, 2);
            // No duplicate of this part.
            var single = Item("7X-2054", "SURPLUS WAREHOUSE", 50, 60, 0);
            // Another supplier, to which the rule does not apply.
            var otherSupplier = Item("1R-0750", "SYDAVAN", 10, 20, 0);
            var quote = Quote(DateTime.Today, cheaper, priciest, picked, single, otherSupplier);

            Call(c => c.QuotesItems_RemoveMatchingSurplusWarehouseQuoteItems(UserId, quote.itemID));

            Assert.False(Line(cheaper.recId).isActive.Value);
            Assert.All(new[] { priciest, picked, single, otherSupplier }, p => Assert.True(Line(p.recId).isActive.Value));
        }

        [Fact]
        public void QuoteFinalItemsRefreshAllocatesSelectedLinesGreedilyToRequestsAndReplacesOldFinalLines()
        {
            var quote = NewQuote();
            var line = Item("1R-0750", "SYDAVAN", 200, 250, 10, weight: 2);
            var second = Item("1R-0750", "SURPLUS WAREHOUSE", 180, 240, 5);
            var unmatched = Item("9Y-0001", "SYDAVAN", 10, 20, 3);
            Add(quote, new[] { line, Item("7X-2054", "SYDAVAN", 40, 60, 0), second, unmatched }, Request(1, "1R-0750", 4), Request(2, "1R-0750", 8));

            // Run twice: the second run replaces the first run's final lines.
            Call(c => c.QuoteFinalItems_Refresh(UserId, quote.itemID));
            Call(c => c.QuoteFinalItems_Refresh(UserId, quote.itemID));

            // 10 against requests of 4 and 8 gives 4 and 6; the second line gets the 2 left on the
            // second request; a line no request matches gives one empty line of quantity 0.
            var finals = xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteItemsFinal), "ParentSurfaceItemId", quote.itemID.ToString(), "recId", "publ_").Cast<oQuoteItemsFinal>().ToList();
            // Finals come in recId order: two for the first line, one for the second, one for the
            // unmatched line; the unselected 7X-2054 line makes none.
            Assert.Equal(new[] { line.itemID, line.itemID, second.itemID, unmatched.itemID }, finals.Select(p => p.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsLink));
            Assert.Equal(new[] { 1, 2, 2, 0 }, finals.Select(p => p.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSequenceNumber));
            // The second line selected 5, but only the 2 left on request 2 are allocated.
            Assert.Equal(new[] { 4, 6, 2, 0 }, finals.Select(p => p.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityAvailable));
            Assert.Equal(new[] { 4, 8, 8, 0 }, finals.Select(p => p.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityRequired));
            // Totals are quantity times the line's selling price: 4 × 250, 6 × 250 and 2 × 240.
            Assert.Equal(new[] { 1000m, 1500m, 480m, 0m }, finals.Select(p => Math.Round(p.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalTotalPriceZAR, 2)));
            Assert.Equal("", finals[3].QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalPartNumber ?? "");
            // The first refresh's lines are gone and their surface items retired.
            Assert.Equal(8, Read(c => c.SurfaceItems.Count(p => p.surfaceId == 3056)));
            Assert.Equal(4, Read(c => c.SurfaceItems.Count(p => p.surfaceId == 3056 && p.isActive == true)));
        }
        [Fact]
        public void CalculateQuoteItemsFinalTotalsSumsTheFinalLinesWithVAT()
        {
            var quote = NewQuote();
            // One line of 10 at 250 split over requests of 4 and 8 gives final lines of 4 and 6.
            Add(quote, new[] { Item("1R-0750", "SYDAVAN", 200, 250, 10, weight: 2) }, Request(1, "1R-0750", 4), Request(2, "1R-0750", 8));
            Call(c => c.QuoteFinalItems_Refresh(UserId, quote.itemID));

            Call(c => c.Quotes_CalcualteQuoteItemsFinalTotals(UserId, quote.itemID));

            var saved = Read(c => c.Quotes.Find(quote.recId));
            // Weight counts the required quantities (4 + 8), the price the stored line totals.
            Assert.Equal(24m, saved.QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalWeightKG.Value, 2);
            // 1000 + 1500.
            Assert.Equal(2500m, saved.QuoteFinal_QuoteFinalItems_QuoteFinalItemsSubtotalexclVAT.Value, 2);
            // VAT is 15% of 2500.
            Assert.Equal(375m, saved.QuoteFinal_QuoteFinalItems_QuoteFinalItemsVAT.Value, 2);
            Assert.Equal(2875m, saved.QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalinclVAT.Value, 2);
        }

        [Fact]
        public void CalculateQuoteItemTotalsSumsActiveLinesTimesSelectedQuantity()
        {
            var removed = Item("1R-0750", "SYDAVAN", 999, 999, 5, weight: 9);
            // Selected 2 at cost 100, price 125 and weight 1.5; the line selected at -3 and the
            // removed line add nothing.
            var quote = Quote(DateTime.Today, Item("1R-0750", "SYDAVAN", 100, 125, 2, weight: 1.5m), Item("7X-2054", "CAT", 50, 100, -3, weight: 4), removed);
            Call(c => { c.QuoteItems.Remove(c.QuoteItems.Find(removed.recId)); c.SaveChanges(UserId); });

            Call(c => c.Quotes_CalcualteQuoteItemTotals(UserId, quote.recId));

            var saved = Read(c => c.Quotes.Find(quote.recId));
            // 1.5 × 2 = 3; the negative selection is not counted.
            Assert.Equal(3m, saved.QuoteItems_QuoteItems_QuoteItemsTotalWeightKG.Value, 2);
            Assert.Equal(200m, saved.QuoteItems_QuoteItems_QuoteItemsTotalCost.Value, 2);
            // 250 - 200.
            Assert.Equal(50m, saved.QuoteItems_QuoteItems_QuoteItemsGrossProfit.Value, 2);
            Assert.Equal(250m, saved.QuoteItems_QuoteItems_QuoteItemsSubtotalexclVAT.Value, 2);
            // Margin as a percent of the subtotal: 50 / 250 = 20%.
            Assert.Equal(20m, saved.QuoteItems_QuoteItems_QuoteItemsTotalMargin.Value, 2);
            // 15% of 250, and 250 + 37.5 = 287.5.
            Assert.Equal(37.5m, saved.QuoteItems_QuoteItems_QuoteItemsVAT.Value, 2);
            Assert.Equal(287.5m, saved.QuoteItems_QuoteItems_QuoteItemsTotalinclVAT.Value, 2);
        }

        [Fact]
        public void CalculateQuoteItemTotalsGivesMarginZeroOnAZeroSubtotal()
        {
            // A selection of -2 and a null selection leave nothing to sum.
            var quote = Quote(DateTime.Today, Item("1R-0750", "SYDAVAN", 100, 125, -2, weight: 1.5m), Item("7X-2054", "CAT", 50, 100, null));

            Call(c => c.Quotes_CalcualteQuoteItemTotals(UserId, quote.recId));

            var saved = Read(c => c.Quotes.Find(quote.recId));
            Assert.Equal(0m, saved.QuoteItems_QuoteItems_QuoteItemsSubtotalexclVAT.Value, 2);
            // A zero subtotal gives a margin of 0 rather than a failure.
            Assert.Equal(0m, saved.QuoteItems_QuoteItems_QuoteItemsTotalMargin.Value, 2);
            Assert.Equal(0m, saved.QuoteItems_QuoteItems_QuoteItemsTotalinclVAT.Value, 2);
        }
    }
}
