/*
 * Checks that creating a quote through the shared test base gives an active quote numbered
 * QT000001. Its item ID points at an active surface item under the oQuotes surface, and it is
 * linked to one sales record of type QT with invoice number 1.
 */
using System;
using System.Linq;
using framework_business;
using WELSAVO.Custom.Data;
using Xunit;

namespace WELSAVO.Custom.Tests
{
    public class QuoteTests : DatabaseTest
    {
        [Fact]
        public void CreateGivesTheNumberedQuoteWithItsSurfaceItemAndSalesRecord()
        {
            var quote = NewQuote();

            Assert.Equal("QT000001", quote.QuoteInformation_QuoteNumber);
            Assert.True(quote.isActive);
            using (var context = new QuotesContext())
            {
                var surfaceItem = context.SurfaceItems.Single(p => p.recId == quote.itemID);
                Assert.Equal(context.GetSurface("oQuotes").recId, surfaceItem.surfaceId);
                Assert.True(surfaceItem.isActive);
                // Single() also asserts that creating one quote writes exactly one sales row.
                var sale = context.Sales.Single();
                Assert.Equal("QT", sale.itemType);
                Assert.Equal(1, sale.invoiceNo);
                Assert.Equal(quote.itemID, sale.surfaceItemId);
            }
        }
    }
}
