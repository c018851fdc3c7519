/*
 * Exercises the read side of QuotesContext against a test database: surface lookups, grid options,
 * published and query-table reads, pick lists, lookups and the status comparer. Rows are seeded
 * either through the context's SaveChanges(UserId) or as raw SQL through Run. Most reads return
 * rows that behave as string-keyed dictionaries. The Col helper projects one column of such rows
 * into an array in row order, so each assertion compares a single column's sequence of values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELSAVO.Custom.Data;
using WELSAVO.Custom.Entities;
using Xunit;

namespace WELSAVO.Custom.Tests
{
    public class ReaderTests : DatabaseTest
    {
        /// <summary>
        /// Column names of a quote line's sequence and part number, used both to pull values out of
        /// result rows and to build the orderBy and filter text passed to the context.
        /// </summary>
        private const string Seq = "QuoteItems_QuoteItems_QuoteItemsSequenceNumber", Part = "QuoteItems_QuoteItems_QuoteItemsPartNumber";

        /// <summary>Quote lines (sequence, part) under one parent item, saved as the system saves them.</summary>
        private static void AddLines(int parent, params (int seq, string part)[] lines)
        {
            // Each call saves through its own context, so the lines are committed before the test
            // opens another context to read them.
            using (var context = new QuotesContext())
            {
                // Lines are added in the order given; callers pass them out of sequence order, so
                // the sort assertions can tell insertion order from sort order.
                foreach (var l in lines)
                    context.QuoteItems.Add(new QuoteItem { ParentSurfaceItemId = parent, QuoteItems_QuoteItems_QuoteItemsSequenceNumber = l.seq, QuoteItems_QuoteItems_QuoteItemsPartNumber = l.part });
                context.SaveChanges(UserId);
            }
        }

        /// <summary>
        /// Casts each row to a string-keyed dictionary and picks one column, keeping row order; a
        /// row of another type fails the cast and a missing column throws KeyNotFoundException.
        /// </summary>
        private static object[] Col(IEnumerable<object> rows, string column)
        {
            return rows.Select(r => ((IDictionary<string, object>)r)[column]).ToArray();
        }

        /// <summary>
        /// Inserts a customer straight into qt_Customers under surface 3039, bypassing SaveChanges;
        /// the code is the first three letters upper-cased, e.g. "Acme Mining" gives ACM, so a name
        /// shorter than three characters makes Substring throw.
        /// </summary>
        private static void AddCustomer(int itemId, string name, int active = 1)
        {
            Run("INSERT INTO qt_Customers (itemID, surfaceId, isActive, CustomerDetails_CustomerDetails_CustomerTradingName, CustomerDetails_CustomerDetails_CustomerCode) VALUES ({0}, 3039, {1}, {2}, {3})", itemId, active, name, name.Substring(0, 3).ToUpperInvariant());
        }

        /// <summary>
        /// GetSurfaceByName matches the stored name ignoring case, while GetSurface also resolves
        /// the spellings "QuoteItem" and "oquoteitems" and the generic overload resolves from the
        /// entity type; unknown names and types with no surface give null rather than throwing.
        /// </summary>
        [Fact]
        public void SurfacesAreFoundByNameWithoutRegardToCase()
        {
            using (var context = new QuotesContext())
            {
                Assert.Equal(3058, context.GetSurfaceByName("QuoteItems").recId);
                Assert.Equal(3058, context.GetSurfaceByName("QUOTEitems").recId);
                Assert.Equal(3058, context.GetSurface("QuoteItem").recId);
                Assert.Equal(3058, context.GetSurface("oquoteitems").recId);
                Assert.Equal(3058, context.GetSurface<QuoteItem>().recId);
                Assert.Null(context.GetSurfaceByName("Nothing"));
                Assert.Null(context.GetSurface("Nothing"));
                Assert.Null(context.GetSurface<ReaderTests>());
            }
        }

        /// <summary>
        /// Of the four seeded fields only Grouped appears in Columns, and with gridSequence 20 it
        /// lands after all the stored quote-line columns.
        /// </summary>
        [Fact]
        public void GridOptionsCarryTheGridColumnsInGridSequence()
        {
            // an inactive, a system-typed and a non-grid field are left out; a grouped-only field is kept
            Run("INSERT INTO pal_SurfaceField (surfaceId, surfaceFieldTypeId, surfaceFieldName, isActive, isGrid, isFilter, isGrouped, gridSequence) VALUES (3058, 6, 'Inactive', 0, 1, 0, 0, 0), (3058, 1, 'SystemField', 1, 1, 0, 0, 0), (3058, 6, 'Grouped', 1, 0, 0, 1, 20), (3058, 6, 'Hidden', 1, 0, 0, 0, 21)");
            using (var context = new QuotesContext())
            {
                // The options are found from the entity type; GridOptions_Id, AllowAdd,
                // PagingCount and DefaultSort come from stored settings for surface 3058, since
                // this test inserts none of them.
                var options = context.GetSurfaceGridOptions<QuoteItem>();
                Assert.Equal(3058, options.SurfaceId);
                Assert.Equal("QuoteItems", options.SurfaceName);
                Assert.Equal(2, options.GridOptions_Id);
                Assert.True(options.AllowAdd);
                Assert.Equal(100, options.PagingCount);
                Assert.Equal(Seq + " ASC", options.DefaultSort);
                // Columns is one comma-joined string, each name prefixed with publ., in grid
                // sequence; it is compared whole, so any added, dropped or reordered grid field
                // breaks this assertion.
                Assert.Equal("publ.ParentSurfaceItemId,publ." + Seq + ",publ.QuoteItems_QuoteItems_PartsMasterPartNumber,publ." + Part
                    + ",publ.QuoteItems_QuoteItems_QuoteItemsDescription,publ.QuoteItems_QuoteItems_QuoteItemsSupplier,publ.QuoteItems_QuoteItems_QuoteItemsBrand"
                    + ",publ.QuoteItems_QuoteItems_QuoteItemsCondition,publ.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable,publ.QuoteItems_QuoteItems_QuoteItemsQuantitySelected"
                    + ",publ.QuoteItems_QuoteItems_QuoteItemsCostPrice,publ.QuoteItems_QuoteItems_QuoteItemsMargin,publ.QuoteItems_QuoteItems_QuoteItemsSellingPrice"
                    + ",publ.QuoteItems_QuoteItems_QuoteItemsLeadTime,publ.Grouped", options.Columns);
                // A type with no stored grid options gives null rather than an empty options
                // object.
                Assert.Null(context.GetSurfaceGridOptions<Customer>());
            }
        }

        [Fact]
        public void PublishedDataIsPagedSortedSearchedAndFiltered()
        {
            AddLines(900, (3, "C-3"), (1, "A-1"), (2, "B-2"), (4, "B-4"));
            using (var context = new QuotesContext())
            {
                // Arguments 1 and 2 give the second and third rows of the default sequence order
                // (A-1, B-2, C-3, B-4 gives B-2, C-3), so the first argument acts here as a row
                // offset and the second as a row count.
                var page = context.GetPublishedSurfaceDataPaged<QuoteItem>(UserId, 1, 2).ToList();
                Assert.Equal(new object[] { "B-2", "C-3" }, Col(page, Part));
                // orderBy replaces the default sort; sequence descending gives the full reverse
                // order.
                Assert.Equal(new object[] { "B-4", "C-3", "B-2", "A-1" }, Col(context.GetPublishedSurfaceDataPaged<QuoteItem>(UserId, orderBy: Seq + " DESC"), Part));
                // Search matches a substring without regard to case: lowercase "b-" finds B-2 and
                // B-4.
                Assert.Equal(new object[] { "B-2", "B-4" }, Col(context.GetPublishedSurfaceDataPaged<QuoteItem>(UserId, search: "b-"), Part));
                Assert.Empty(context.GetPublishedSurfaceDataPaged<QuoteItem>(UserId, search: "3058")); // surfaceId is not a grid column
                // The filter is raw condition text on a column name, keeping sequence above 2; the
                // rows still come back in default sort, C-3 (3) before B-4 (4).
                Assert.Equal(new object[] { "C-3", "B-4" }, Col(context.GetPublishedSurfaceDataPaged<QuoteItem>(UserId, filter: Seq + " > 2"), Part));
            }
        }

        [Fact]
        public void ChildDataIsTheRowsUnderTheParentInDefaultSort()
        {
            // The line under parent 901 must not appear, and the two lines under 900 are inserted
            // out of order, so the result shows the default ascending sequence sort.
            AddLines(900, (2, "B-2"), (1, "A-1"));
            AddLines(901, (1, "X-1"));
            using (var context = new QuotesContext())
                Assert.Equal(new object[] { "A-1", "B-2" }, Col(context.GetChildPublishedSurfaceData<QuoteItem>(UserId, 900), Part));
        }

        [Fact]
        public void QueryDataReadsTheQueryTableRows()
        {
            AddCustomer(501, "Zeta Mines");
            AddCustomer(502, "Acme Mining");
            AddCustomer(503, "Old Works", 0);
            const string name = "CustomerDetails_CustomerDetails_CustomerTradingName";
            using (var context = new QuotesContext())
            {
                // With no orderBy, rows come back in the order the test inserted them, and the
                // inactive Old Works row is left out.
                Assert.Equal(new object[] { "Zeta Mines", "Acme Mining" }, Col(context.GetSurfaceQueryData<Customer>(UserId), name));
                // Sorting by trading name puts Acme first, and maxRows 1 cuts the result to that
                // single row.
                Assert.Equal(new object[] { "Acme Mining" }, Col(context.GetSurfaceQueryData<Customer>(UserId, orderBy: name, maxRows: 1), name));
                Assert.Equal(new object[] { "Acme Mining" }, Col(context.GetSurfaceQueryData<Customer>(UserId, search: "acme"), name));
                // Single-item reads take an itemID and return one dictionary row; GetCustomer
                // returns null for an itemID that has no row.
                Assert.Equal("Zeta Mines", ((IDictionary<string, object>)context.GetSurfaceQueryItemData<Customer>(501))[name]);
                Assert.Equal("Acme Mining", ((IDictionary<string, object>)context.GetCustomer(502))[name]);
                Assert.Null(context.GetCustomer(999));
            }
        }

        [Fact]
        public void PickListsGiveValueAndTextOfActiveRowsInOrder()
        {
            AddCustomer(501, "Zeta Mines");
            AddCustomer(502, "Acme Mining");
            AddCustomer(503, "Old Works", 0);
            // Suppliers are inserted in reverse alphabetical order, so the pick list's sort by
            // text is visible.
            Run("INSERT INTO publ_Suppliers (itemID, surfaceId, isActive, SupplierDetails_SupplierDetails_SupplierTradingName) VALUES (601, 3040, 1, 'SYDAVAN'), (602, 3040, 1, 'CAT')");
            using (var context = new QuotesContext())
            {
                // Each pick-list row carries Value, the customer itemID, and Text, the trading
                // name; rows are sorted by Text and the inactive customer is left out.
                var customers = context.GetCustomers().ToList();
                Assert.Equal(new object[] { "Acme Mining", "Zeta Mines" }, Col(customers, "Text"));
                // Value is compared after Convert.ToInt32, so the assertion holds whatever integer
                // type the column is read as.
                Assert.Equal(new[] { 502, 501 }, Col(customers, "Value").Select(Convert.ToInt32));
                Assert.Equal(new object[] { "CAT", "SYDAVAN" }, Col(context.GetSuppliersPickList(), "Text"));
                // Module 3 is expected to yield the same texts in the same order as GetCustomers.
                Assert.Equal(Col(customers, "Text"), Col(context.GetSurfaceModulePickList(3), "Text"));
            }
        }

        [Fact]
        public void TradingNamesAreDistinctAndOrdered()
        {
            NewQuote("Zeta Mines");
            NewQuote("Acme Mining");
            // Names that differ only in case are expected to collapse into one entry; the
            // comparison ignores case, so which spelling survives is left open.
            NewQuote("zeta mines");
            using (var context = new QuotesContext())
                Assert.Equal(new[] { "Acme Mining", "Zeta Mines" }, context.GetQuotesTradingNames().ToArray(), StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void LookupsAreTheActiveOnesOfTheCategoryInSequence()
        {
            // Category 1 gets an active 'On Hold' at sequence 0, which should lead the list, and
            // an inactive 'Withdrawn', which should not appear.
            Run("INSERT INTO pal_SurfaceLookup (categoryId, display, sequence, isActive) VALUES (1, 'On Hold', 0, 1), (1, 'Withdrawn', 6, 0)");
            using (var context = new QuotesContext())
            {
                Assert.Equal(new[] { "On Hold", "Draft", "Sent", "Accepted", "Declined", "Buyout" }, context.GetQuotesStatuses().Select(p => p.Display));
                // Reading the same category by the upper-case name "QUOTE STATUS" gives the same
                // ids in the same order.
                Assert.Equal(context.GetQuotesStatuses().Select(p => p.Id), context.GetSurfaceLookupsByCategoryName("QUOTE STATUS").Select(p => p.Id));
                Assert.Equal(new[] { "Pending", "Quote Requested", "Quote Received", "Declined" }, context.GetBuyoutStatuses().Select(p => p.Display));
                Assert.Equal(1133, context.GetBuyoutStatusesQuoteReceived().Id);
                Assert.Equal(new[] { 1137, 1138 }, context.GetBuyoutQuoteTypes().Select(p => p.Id));
            }
        }

        [Fact]
        public void StatusComparerRanksByBusinessOrderWithUnknownFirst()
        {
            // 'On Hold' at sequence 6 would sort last by sequence, yet the comparer puts it first.
            Run("INSERT INTO pal_SurfaceLookup (categoryId, display, sequence, isActive) VALUES (1, 'On Hold', 6, 1)");
            using (var context = new QuotesContext())
            {
                var ranked = context.GetQuotesStatuses().OrderBy(p => p, new QuotesContext.QuoteStatusComparer()).Select(p => p.Display);
                // The ranked order Buyout, Accepted, Sent, Draft, Declined differs from the
                // sequence order Draft, Sent, Accepted, Declined, Buyout seen in the lookup test,
                // so the comparer does not go by sequence.
                Assert.Equal(new[] { "On Hold", "Buyout", "Accepted", "Sent", "Draft", "Declined" }, ranked);
            }
        }

        [Fact]
        public void PreviousQuotedItemFlattensALineWithItsQuoteAndStatus()
        {
            var quote = NewQuote();
            using (var context = new QuotesContext())
            {
                // The line is saved before the price check is added so that its recId exists for
                // QuoteItemId to reference.
                var line = new QuoteItem { ParentSurfaceItemId = quote.itemID, QuoteItems_QuoteItems_QuoteItemsPartNumber = "1R-0750", QuoteItems_QuoteItems_QuoteItemsCostPrice = 300m, QuoteItems_QuoteItems_QuoteItemsSellingPrice = 400m, QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 4 };
                context.QuoteItems.Add(line);
                context.SaveChanges(UserId);
                // With this check linked by recId, the flattened item is expected to report
                // PriceChecked as true and to carry the old and new sell prices and the check's
                // quote number.
                context.QuoteItemsPriceChecks.Add(new QuoteItemsPriceCheck { QuoteItemId = line.recId, OldSellPrice = 380m, NewSellPrice = 400m, QuoteNumber = "QT000000" });
                context.SaveChanges(UserId);

                // The constructor takes the quote view row, the line view row and a status lookup
                // row; lookup 1102 is the one whose display is asserted as Sent.
                var item = new QuotesContext.PreviousQuotedItem(context.vQuotes.Single(p => p.itemID == quote.itemID), context.vQuoteItems.Single(p => p.recId == line.recId), context.SurfaceLookups.Find(1102));

                Assert.Equal(quote.itemID, item.Quote_itemID);
                Assert.Equal(quote.recId, item.Quote_recId);
                Assert.Equal("QT000001", item.QuoteInformation_QuoteNumber);
                Assert.Equal(DateTime.Today, item.None_QuoteInformation_QuoteDate);
                Assert.Equal("Sent", item.Quote_QuoteStatusDisplay);
                Assert.Equal(line.itemID, item.QuoteItems_itemID);
                Assert.Equal(line.recId, item.QuoteItems_recId);
                Assert.Equal("1R-0750", item.QuoteItems_QuoteItems_QuoteItemsPartNumber);
                // Decimal assertions use precision 2, so values read back with a different scale
                // still match.
                Assert.Equal(300m, item.QuoteItems_QuoteItems_QuoteItemsCostPrice, 2);
                Assert.Equal(4, item.QuoteItems_QuoteItems_QuoteItemsQuantitySelected);
                Assert.True(item.PriceChecked);
                Assert.Equal(380m, item.PriceCheck_SellPrice.Value, 2);
                Assert.Equal(400m, item.PriceCheck_NewSellPrice.Value, 2);
                Assert.Equal("QT000000", item.PriceCheck_QuoteNumber);
            }
        }
    }
}
