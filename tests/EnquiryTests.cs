using System;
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
            var quote = NewQuote();

            new oQuotesRepository().ProcessEnquiryItems(User, quote.itemID, new[] { Line(1, "1R-0750", 4), Line(2, "7X-2054", 10), Line(3, "", 1) });

            using (var context = new QuotesContext())
            {
                var requests = context.QuoteRequestItems.Where(p => p.ParentSurfaceItemId == quote.itemID).OrderBy(p => p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence).ToList();
                Assert.Equal(new[] { "1R-0750", "7X-2054" }, requests.Select(p => p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber));
                Assert.Equal(new int?[] { 4, 10 }, requests.Select(p => p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding));
                var options = context.QuoteItems.Where(p => p.ParentSurfaceItemId == quote.itemID).OrderBy(p => p.QuoteItems_QuoteItems_QuoteItemsSequenceNumber).ToList();
                Assert.Equal(new[] { 300m, 45m }, options.Select(p => p.QuoteItems_QuoteItems_QuoteItemsCostPrice.Value));
                Assert.Equal(new[] { 400m, 60m }, options.Select(p => p.QuoteItems_QuoteItems_QuoteItemsSellingPrice.Value));
                Assert.Equal("CAT", options[1].QuoteItems_QuoteItems_QuoteItemsSupplier);
            }
        }
    }
}
