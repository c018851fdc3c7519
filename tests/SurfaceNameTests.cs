/*
 * Checks that QuotesContext.GetSurfaceName maps entity names, given as strings or as type
 * arguments, to the expected surface names.
 */
using WELSAVO.Custom;
using WELSAVO.Custom.Data;
using WELSAVO.Custom.Entities;
using Xunit;

namespace WELSAVO.Custom.Tests
{
    public class SurfaceNameTests
    {
        [Fact]
        public void SurfaceNamesMapAsTheCommentsSay()
        {
            using (var context = new QuotesContext())
            {
                // The string inputs cover three cases: "oQuote" drops its leading o, "PartsMaster"
                // stays the same, and "Supplier" gains a trailing s.
                Assert.Equal("Quote", context.GetSurfaceName("oQuote"));
                Assert.Equal("PartsMaster", context.GetSurfaceName("PartsMaster"));
                Assert.Equal("Suppliers", context.GetSurfaceName("Supplier"));
                // The generic overload takes an entity type instead of a string.
                Assert.Equal("QuoteBuyoutItems", context.GetSurfaceName<oQuoteBuyoutItems>());
                Assert.Equal("PartsMaster", context.GetSurfaceName<PartsMaster>());
                Assert.Equal("QuoteItems", context.GetSurfaceName<QuoteItem>());
            }
        }
    }
}
