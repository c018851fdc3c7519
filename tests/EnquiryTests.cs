/*
 * Exercises the enquiry step of a quote, where typed enquiry lines become request lines, priced
 * options and bought-out supplier records, through four entry points: the repository's
 * ProcessEnquiryItems and the context routines Quotes_ProcessEnquiryItems, 2 and 3. Each test
 * seeds parts, stock, price lists and supplier data, makes quotes through the repository, feeds
 * lines through Process and then reads the tables back in a fresh context. Later runs on the same
 * quote check that changed, unchanged, zeroed and removed lines update the earlier rows, and that
 * selections made in between are given back or kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using framework_business;
using WELSAVO.Custom.Data;
using WELSAVO.Custom.Entities;
using Xunit;

namespace WELSAVO.Custom.Tests
{
    public class EnquiryTests : DatabaseTest
    {
        [Fact]
        public void RepositoryTurnsEnquiryLinesIntoRequestLinesAndOptions()
        {
            // Seeds only what two lines need: a master part with 12 in stock at average cost 300,
            // and a part found only on a current CAT price list at 45.
            using (var context = new QuotesContext())
            {
                context.PartsMasters.Add(new PartsMaster { PartsMaster_PartsMasterDetails_PartsMasterPartNumber = "1R-0750", PartsMaster_PartsMasterDetails_PartsMasterDescription = "Fuel filter" });
                context.InventoryItems.Add(new InventoryItem { InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber = "1R-0750", InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalAvailable = 12, InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost = 300m });
                context.SupplierPricelistParts.Add(new SupplierPricelistPart
                {
                    SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName = "CAT",
                    SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = "Current",
                    SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber = "7X-2054",
                    SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice = 45m
                });
                context.SaveChanges(UserId);
            }
            // NewQuote sets a default margin of 25, which drives the selling prices checked below.
            var quote = NewQuote();

            // The third line has no part number and is expected to produce no request line and no
            // option.
            new oQuotesRepository().ProcessEnquiryItems(User, quote.itemID, new[] { Line(1, "1R-0750", 4), Line(2, "7X-2054", 10), Line(3, "", 1) });

            using (var context = new QuotesContext())
            {
                var requests = context.QuoteRequestItems.Where(p => p.ParentSurfaceItemId == quote.itemID).OrderBy(p => p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence).ToList();
                Assert.Equal(new[] { "1R-0750", "7X-2054" }, requests.Select(p => p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber));
                // Outstanding equals the enquired quantity because nothing has been selected yet.
                Assert.Equal(new int?[] { 4, 10 }, requests.Select(p => p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding));
                var options = context.QuoteItems.Where(p => p.ParentSurfaceItemId == quote.itemID).OrderBy(p => p.QuoteItems_QuoteItems_QuoteItemsSequenceNumber).ToList();
                Assert.Equal(new[] { 300m, 45m }, options.Select(p => p.QuoteItems_QuoteItems_QuoteItemsCostPrice.Value));
                // With the margin of 25 each price is cost / 0.75: 300 / 0.75 = 400 and 45 / 0.75
                // = 60.
                Assert.Equal(new[] { 400m, 60m }, options.Select(p => p.QuoteItems_QuoteItems_QuoteItemsSellingPrice.Value));
                // Options are ordered by their sequence number, so the second one is the
                // price-list option and carries the list's supplier name.
                Assert.Equal("CAT", options[1].QuoteItems_QuoteItems_QuoteItemsSupplier);
            }
        }

        // Per routine (0 the repository, 1..3 Quotes_ProcessEnquiryItems, 2, 3): parts in the master
        // (typed with a leading space), through an alternate, only on the CAT list, nowhere, a blank line and one with no part number;
        // then line 1 drops below what is selected and line 3 changes part, with another quote's
        // selections beside them.
        [Theory]
        [InlineData(0, "SYDAVAN Inventory", "SYD500")]
        [InlineData(1, "CEP Inventory", "CEP100")]
        [InlineData(2, "CEP Inventory", "CEP100")]
        [InlineData(3, "CEP Inventory", "CEP100")]
        public void RoutineResolvesLinesPricesOptionsBuildsBuyoutAndGivesBackSelections(int routine, string stockSupplier, string numbered)
        {
            // Every routine gets the same seeded data, so the expected rows differ only in the
            // stock supplier name and the numbering prefix given by the theory data.
            Seed();
            var quote = Quote("25");
            // A second quote with the same part shows that later changes and releases stay within
            // their own quote.
            var other = Quote("25");
            // Sequence numbers matter: later runs match lines to their stored rows by sequence,
            // and Select below sets request quantities by it.
            Process(routine, quote, Line(1, " 1R-0750", 4), Line(2, "ALT-1", 2), Line(3, "7X-2054", 10), Line(4, "NEW-99", 1), Line(5, "", 1), Line(6, null, 1));
            Process(routine, other, Line(1, "1R-0750", 4));

            using (var context = new QuotesContext())
            {
                Assert.Empty(Exceptions(context));
                var requests = Requests(context, quote);
                // The leading space is trimmed, the alternate resolves to its master and its
                // description, the list-only part takes the list's description and the unknown
                // part gets a placeholder; the blank and null lines add nothing, so four request
                // lines remain from six.
                Assert.Equal(new[] { "1R-0750 1R-0750 Fuel filter 4", "ALT-1 1R-0750 Fuel filter 2", "7X-2054 7X-2054 Bolt 10", "NEW-99 NEW-99 ***Description Required*** 1" },
                    requests.Select(p => string.Join(" ", p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber, p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber,
                        p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription, p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding)));
                // Both parts missing from the master are expected to get a new master row, an
                // alternate row and a number.
                foreach (var part in new[] { "7X-2054", "NEW-99" })
                {
                    var master = (oPartsMaster)Assert.Single(xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oPartsMaster), "PartsMaster_PartsMasterDetails_PartsMasterPartNumber", part, "", "publ_"));
                    // The two number fields are concatenated so that one check covers whichever of
                    // them the routine fills; 7X-2054 is expected to end in 1 and NEW-99 in 2,
                    // which gives SYD5001 and SYD5002 for the repository.
                    Assert.Equal(numbered + (part == "NEW-99" ? 2 : 1), master.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber + master.PartsMaster_PartsMasterDetails_PartsMasterSYDAVANNumber);
                    Assert.Equal(1074, master.PartsMaster_PartsMasterDetails_PartsMasterItemVetted);
                    // The new master's itemID is the parent of the alternate row keyed by the
                    // typed part number.
                    Assert.Equal(master.itemID, context.PartsAlternates.Single(p => p.PartsAlternates_PartsAlternates_AlternatePartNumber == part).ParentSurfaceItemId);
                }

                // Stock and CAT at cost / 0.75; the EUR offer at 10 x 20 = 200, landed 200 + 10% - 5.
                var options = context.QuoteItems.Where(p => p.ParentSurfaceItemId == quote).ToList();
                // Three options, not four: the first two lines both resolve to 1R-0750 and share
                // its stock and EUR options, and NEW-99 has no source at all.
                Assert.Equal(3, options.Count);
                // The EUR landed cost of 215 over 0.75 gives 286.67 to two places.
                foreach (var (supplier, cost, price) in new[] { (stockSupplier, 300m, 400m), ("ACME, GMBH", 215m, 286.67m), ("CAT", 45m, 60m) })
                {
                    var option = options.Single(p => p.QuoteItems_QuoteItems_QuoteItemsSupplier == supplier);
                    // The stock cost is 300 from the active stock row; the inactive row at 999
                    // does not count.
                    Assert.Equal(cost, option.QuoteItems_QuoteItems_QuoteItemsCostPrice.Value, 2);
                    Assert.Equal(price, option.QuoteItems_QuoteItems_QuoteItemsSellingPrice.Value, 2);
                }
                // Stock is not bought out; CAT, with no supplier record, is, with empty details.
                Assert.Equal(new[] { "ACME, GMBH", "CAT" }, context.QuoteBuyoutSuppliers.Where(p => p.ParentSurfaceItemId == quote)
                    .Select(p => p.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName).OrderBy(p => p).ToArray());
                var acme = context.QuoteBuyoutSuppliers.Single(p => p.ParentSurfaceItemId == quote && p.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName == "ACME, GMBH");
                // The contact person is built from both contacts whose parent is supplier 900,
                // each given as name and surname, joined with a comma.
                Assert.Equal("Anna Berg, Carl Dahl", acme.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson);
                // The active rate of 20 is taken, not the inactive row at 99 for the same
                // currency.
                Assert.Equal(20m, acme.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate.Value, 2);
                var buyout = context.QuoteBuyoutItems.Single(p => p.ParentSurfaceItemId == acme.itemID);
                // The ZAR cost is the list price 10 times the rate 20, freight is 10% of 200, and
                // 200 + 20 - 5 = 215 is the same cost the EUR option carries above.
                Assert.Equal(new[] { 200m, 10m, 20m, 215m }, new[] { buyout.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR, buyout.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex,
                    buyout.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost, buyout.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost }.Select(p => Math.Round(p.Value, 2)));
            }

            Select(quote, stock: 3, acme: 1, cat: 5);
            // The other quote holds the same stock and EUR selections, so any release that crossed
            // quotes would show there.
            Select(other, stock: 3, acme: 1, cat: 0);
            Process(routine, quote, Line(1, "1R-0750", 1), Line(3, "NEW-77", 6));

            using (var context = new QuotesContext())
            {
                Assert.Empty(Exceptions(context));
                var requests = Requests(context, quote);
                // Required 1, selected cut from 4 to 1, nothing outstanding.
                Assert.Equal(new int?[] { 1, 1, 0 }, Quantities(requests[0]));
                Assert.Equal("NEW-77", requests[2].QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber);
                Assert.Equal(new int?[] { 6, 0, 6 }, Quantities(requests[2]));
                // 3 released newest first: the EUR offer's 1, then 2 of the stock's 3; all 5 of the CAT.
                // The changed line 1 finds its stock item already offered and adds no second one.
                Assert.Equal(new[] { 1, 0, 0 }, Selected(context, quote));
                // Stock then EUR option, still 3 and 1.
                Assert.Equal(new[] { 3, 1 }, Selected(context, other));
            }
        }

        [Fact]
        public void UnchangedLinesAreSkippedAndAZeroedLineIsRemovedOnTheNextRun()
        {
            Seed();
            var quote = Quote("25");
            Process(3, quote, Line(1, "1R-0750", 4), Line(2, "7X-2054", 10));
            Process(3, quote, Line(1, "1R-0750", 4));

            // Counts are over the whole tables, which hold only this quote: stock, EUR and CAT
            // options, and one request per line.
            using (var context = new QuotesContext()) // no second stock option, no repeated offers, the same request lines
                Assert.Equal(new[] { 3, 2 }, new[] { context.QuoteItems.Count(), context.QuoteRequestItems.Count() });

            Process(3, quote, Line(2, "7X-2054", 0));
            int zeroed;
            using (var context = new QuotesContext())
            {
                var request = Requests(context, quote)[1];
                // The first run keeps the zeroed request active with all three quantities at 0;
                // only the next run removes it.
                Assert.Equal(new int?[] { 0, 0, 0 }, Quantities(request));
                zeroed = request.itemID;
            }

            // The same input again.
            Process(3, quote, Line(2, "7X-2054", 0));
            using (var context = new QuotesContext())
            {
                Assert.Empty(Exceptions(context));
                Assert.Equal("1R-0750", Assert.Single(Requests(context, quote)).QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber);
                // The request drops out of the active list, and its surface item row is still
                // there, flagged deleted.
                Assert.True(context.SurfaceItems.Single(p => p.recId == zeroed).isDeleted);
            }
        }

        [Fact]
        public void ProcessEnquiryItems2LeavesOutARemovedLineAndHandsAFailureOnToItsCaller()
        {
            Seed();
            var quote = Quote("25");
            // Routine 2 first builds a request line for 1R-0750 from a stored enquiry row.
            Process(2, quote, Line(1, "1R-0750", 4));
            using (var context = new QuotesContext())
            {
                // The line is removed and entered again as another part, of which 5 are then selected.
                context.QuoteEnquiryItems.Remove(context.QuoteEnquiryItems.Single(p => p.ParentSurfaceItemId == quote));
                context.QuoteEnquiryItems.Add(new QuoteEnquiryItem { ParentSurfaceItemId = quote, QuoteEnquiryItems_QuoteEnquiryItems_Sequence = 1,
                    QuoteEnquiryItems_QuoteEnquiryItems_PartNumber = "7X-2054", QuoteEnquiryItems_QuoteEnquiryItems_Quantity = 10 });
                // Saved before the routine runs, so the routine reads the replacement row under
                // the same sequence 1.
                context.SaveChanges(UserId);
                context.Quotes_ProcessEnquiryItems2(UserId, quote);
            }
            // Sets 5 straight in the table on every request row of the quote, active or not.
            Run("UPDATE publ_QuoteRequestItems SET QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 5 WHERE ParentSurfaceItemId = {0}", quote);
            using (var context = new QuotesContext())
            {
                // The rerun must keep the selection on the active line.
                context.Quotes_ProcessEnquiryItems2(UserId, quote);
                // Only the replacement part's request stays active; the removed line's request is
                // left out.
                var request = Assert.Single(Requests(context, quote));
                Assert.Equal("7X-2054", request.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber);
                Assert.Equal(5, request.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected);

                // A quote that is not there fails; the failure is recorded and thrown.
                Assert.Throws<NullReferenceException>(() => context.Quotes_ProcessEnquiryItems2(UserId, 999));
                // Exactly one record, so the earlier runs in this test recorded none.
                Assert.Single(Exceptions(context));
            }
        }

        [Fact]
        public void AHundredPercentMarginPricesStockAndLandedOffersAtZero()
        {
            Seed();
            // Both the quote's and the customer's default margins are 100.
            var quote = Quote("100");

            Process(1, quote, Line(1, "1R-0750", 4));

            using (var context = new QuotesContext())
            {
                Assert.Empty(Exceptions(context));
                var options = context.QuoteItems.Where(p => p.ParentSurfaceItemId == quote).ToList();
                // The costs are the same as at 25: 300 from stock and 215 landed for the EUR
                // offer.
                Assert.Equal(new[] { 215m, 300m }, options.Select(p => Math.Round(p.QuoteItems_QuoteItems_QuoteItemsCostPrice.Value, 2)).OrderBy(p => p));
                // Where a margin of 25 gave cost / 0.75, a margin of 100 gives a selling price of
                // 0 on each option, with no failure recorded.
                Assert.All(options, p => Assert.Equal(0m, p.QuoteItems_QuoteItems_QuoteItemsSellingPrice.Value));
            }
        }

        [Fact]
        public void RepositoryAddsChangesAndDeletesSubmittedEnquiryLines()
        {
            Seed();
            var quote = Quote("25");
            var repository = new oQuotesRepository();
            // First call: both lines are new, since they carry no itemID.
            repository.ProcessEnquiryItems(User, quote, new[] { Line(1, "1R-0750", 4), Line(2, "7X-2054", 10) });

            // Stored rows in sequence order give the itemIDs to send back.
            var stored = Enquiry(quote);
            var lines = new[] { Line(1, "ALT-1", 4), Line(2, "7X-2054", 10), Line(3, "NEW-99", 2) };
            lines[0].itemID = stored[0].itemID;
            lines[0].isActive = true;
            // An itemID with isActive left unset marks a deletion.
            lines[1].itemID = stored[1].itemID; // sent back inactive
            repository.ProcessEnquiryItems(User, quote, lines);

            Assert.Equal(new[] { "ALT-1", "NEW-99" }, Enquiry(quote).Select(p => p.QuoteEnquiryItems_QuoteEnquiryItems_PartNumber));
            // The changed line resolves ALT-1 to its master, so the request's master number is
            // 1R-0750.
            using (var context = new QuotesContext())
                Assert.Equal("1R-0750", Requests(context, quote)[0].QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber);
        }

        /// <summary>A part with an alternate and stock (and a written-off stock row), a CAT-list part, a EUR offer with alternate numbers whose supplier has contacts, a rate (beside an older inactive one) and freight;
        /// CAT has no supplier record.</summary>
        private static void Seed()
        {
            using (var context = new QuotesContext())
            {
                var master = new PartsMaster { PartsMaster_PartsMasterDetails_PartsMasterPartNumber = "1R-0750", PartsMaster_PartsMasterDetails_PartsMasterDescription = "Fuel filter" };
                context.PartsMasters.Add(master);
                // Saved first so the master has an itemID for the alternate's parent link.
                context.SaveChanges(UserId);
                context.PartsAlternates.Add(new PartsAlternate { PartsAlternates_PartsAlternates_AlternatePartNumber = "ALT-1", PartsAlternates_PartsAlternates_PartsMasterPartNumber = "1R-0750", ParentSurfaceItemId = master.itemID });
                context.InventoryItems.Add(new InventoryItem { InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber = "1R-0750", InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalAvailable = 12, InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost = 300m });
                // The CAT part is priced in ZAR at 45 and carries the description that request
                // lines take.
                context.SupplierPricelistParts.Add(PriceListPart("CAT", "7X-2054", "ZAR", 45m, "Bolt"));
                // Add returns the entity, so its alternate numbers are set before saving; the EUR
                // price is 10 and has no description.
                context.SupplierPricelistParts.Add(PriceListPart("ACME, GMBH", "1R-0750", "EUR", 10m, null)).SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers = "1R-0750X";
                context.SaveChanges(UserId);
            }
            // Inserted with SQL and fixed itemIDs; supplier 900 has currency EUR and a default
            // discount of 5.
            Run("INSERT INTO publ_Suppliers (itemID, surfaceId, isActive, SupplierDetails_SupplierDetails_SupplierTradingName, SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency, "
                + "SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount) VALUES (900, 3040, 1, {0}, {1}, {2})", "ACME, GMBH", "EUR", "5");
            // Two contacts whose parent is "900", the supplier inserted above.
            Run("INSERT INTO qt_Contacts (itemID, surfaceId, isActive, ParentSurfaceItemId, ContactDetails_ContactDetails_ContactName, ContactDetails_ContactDetails_ContactSurname) VALUES (910, 3038, 1, {0}, {1}, {2}), (911, 3038, 1, {0}, {3}, {4})", "900", "Anna", "Berg", "Carl", "Dahl");
            // The inactive rate of 99 sits beside the active rate of 20, so a price built from the
            // wrong row would show at once.
            Run("INSERT INTO qt_ExchangeRateManagement (itemID, surfaceId, isActive, ExchangeRateManagement_ExchangeRateManagement_ForexCurrency, ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate) VALUES (919, 3060, 0, {0}, {1}), (920, 3060, 1, {0}, {2})", "EUR", "99", "20");
            // An inactive stock row for the same part at cost 999, which must not feed the stock
            // option.
            Run("INSERT INTO publ_InventoryItems (itemID, surfaceId, isActive, InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber, "
                + "InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber, InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost) "
                + "VALUES (940, 3044, 0, {0}, {1}, {2})", "1R-0750", "OLD-1", 999);
            // Freight of 10 for the EUR supplier, which gives the 20 on a ZAR cost of 200.
            Run("INSERT INTO qt_FreightManagement (itemID, surfaceId, isActive, FreightManagement_FreightManagement_SupplierTradingName, FreightManagement_FreightManagement_Freight) VALUES (930, 3046, 1, {0}, {1})", "ACME, GMBH", "10");
        }

        private static SupplierPricelistPart PriceListPart(string supplier, string part, string currency, decimal price, string description)
        {
            // Every list part is marked Current.
            return new SupplierPricelistPart
            {
                SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName = supplier,
                SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = "Current",
                SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber = part,
                SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency = currency,
                SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice = price,
                SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription = description
            };
        }

        /// <summary>Both default margins are set: Quotes_ProcessEnquiryItems2 reads the customer's.</summary>
        private int Quote(string margin)
        {
            // Returns only the itemID, the key that the routines and the parent links take.
            return new oQuotesRepository().Create(User, new oQuotes { QuoteInformation_CustomerTradingName = "Acme Mining", None_QuoteInformation_QuoteDate = DateTime.Today,
                QuoteItems_QuoteItems_QuoteItemsDefaultMargin = margin, QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultMargin = margin }).itemID;
        }

        /// <summary>Lines go to the repository, or are saved as enquiry rows (by sequence) before a context routine runs.</summary>
        private void Process(int routine, int quoteId, params oQuoteEnquiryItems[] lines)
        {
            using (var context = new QuotesContext())
            {
                foreach (var line in lines)
                {
                    // Rows are found by quote and sequence, so a line whose sequence is already
                    // stored updates that row instead of adding another.
                    var row = context.QuoteEnquiryItems.SingleOrDefault(p => p.ParentSurfaceItemId == quoteId && p.QuoteEnquiryItems_QuoteEnquiryItems_Sequence == line.QuoteEnquiryItems_QuoteEnquiryItems_Sequence);
                    // For the repository, the stored itemID with isActive true makes it treat the
                    // line as a change, not as a new line.
                    if (routine == 0 && row != null) { line.itemID = row.itemID; line.isActive = true; }
                    // No rows are written for routine 0; the repository stores the lines itself.
                    if (routine == 0) continue;
                    if (row == null) context.QuoteEnquiryItems.Add(row = new QuoteEnquiryItem { ParentSurfaceItemId = quoteId, QuoteEnquiryItems_QuoteEnquiryItems_Sequence = line.QuoteEnquiryItems_QuoteEnquiryItems_Sequence });
                    row.QuoteEnquiryItems_QuoteEnquiryItems_PartNumber = line.QuoteEnquiryItems_QuoteEnquiryItems_PartNumber;
                    row.QuoteEnquiryItems_QuoteEnquiryItems_Quantity = line.QuoteEnquiryItems_QuoteEnquiryItems_Quantity;
                }
                // Saved, and the context closed, before the routine runs in a new context.
                context.SaveChanges(UserId);
            }
            if (routine == 0) new oQuotesRepository().ProcessEnquiryItems(User, quoteId, lines);
            using (var context = new QuotesContext())
            {
                // At most one routine runs; for routine 0 the repository call above did the work.
                if (routine == 1) context.Quotes_ProcessEnquiryItems(UserId, quoteId);
                if (routine == 2) context.Quotes_ProcessEnquiryItems2(UserId, quoteId);
                if (routine == 3) context.Quotes_ProcessEnquiryItems3(UserId, quoteId);
            }
        }

        /// <summary>Selects on the options by supplier, and on request lines 1 (stock + EUR) and 3 (CAT).</summary>
        private static void Select(int quoteId, int stock, int acme, int cat)
        {
            using (var context = new QuotesContext())
            {
                // Options are matched by supplier name; any supplier other than the EUR one or CAT
                // is taken as stock.
                foreach (var option in context.QuoteItems.Where(p => p.ParentSurfaceItemId == quoteId).ToList())
                    option.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = option.QuoteItems_QuoteItems_QuoteItemsSupplier == "ACME, GMBH" ? acme : option.QuoteItems_QuoteItems_QuoteItemsSupplier == "CAT" ? cat : stock;
                // Indexed by sequence % 4: sequence 1 gets stock + EUR, 3 gets CAT, and 2 and 4
                // get 0; with 3, 1 and 5 that is 4, 0, 5, 0.
                foreach (var request in context.QuoteRequestItems.Where(p => p.ParentSurfaceItemId == quoteId).ToList())
                    request.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = new[] { 0, stock + acme, 0, cat }[request.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence.Value % 4];
                context.SaveChanges(UserId);
            }
        }

        private static List<QuoteEnquiryItem> Enquiry(int quoteId)
        {
            using (var context = new QuotesContext())
                return context.QuoteEnquiryItems.Where(p => p.ParentSurfaceItemId == quoteId).OrderBy(p => p.QuoteEnquiryItems_QuoteEnquiryItems_Sequence).ToList();
        }

        private static List<QuoteRequestItem> Requests(QuotesContext context, int quoteId)
        {
            // Only active rows, so requests that a run has retired drop out; the order by sequence
            // makes list indexes follow line numbers.
            return context.QuoteRequestItems.Where(p => p.ParentSurfaceItemId == quoteId && p.isActive == true).OrderBy(p => p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence).ToList();
        }

        private static int?[] Quantities(QuoteRequestItem request)
        {
            // Required, selected, outstanding, in that order.
            return new[] { request.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired, request.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected, request.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding };
        }

        /// <summary>Selected quantities of the quote's options, oldest first.</summary>
        private static int[] Selected(QuotesContext context, int quoteId)
        {
            // An unset selection reads as 0.
            return context.QuoteItems.Where(p => p.ParentSurfaceItemId == quoteId).OrderBy(p => p.itemID).Select(p => p.QuoteItems_QuoteItems_QuoteItemsQuantitySelected ?? 0).ToArray();
        }

        /// <summary>The routines hand their failures to exception.HandleException, which records them here.</summary>
        private static List<string> Exceptions(QuotesContext context)
        {
            // Reads every recorded message, for all quotes.
            return context.Database.SqlQuery<string>("SELECT message FROM pal_Exceptions").ToList();
        }
    }
}
