/*
 * Exercises the write side: QuotesContext.SaveChanges(userId), the CEP counter, and the
 * repositories built on the context. SaveChanges pairs a new published entity with a surface item
 * and stamps who made or changed it. Removing a part only flags it, and adds to view or query
 * entities are not written. Each test writes through one context or repository and reads back
 * through a fresh QuotesContext, so it checks what was committed rather than what a tracked entity
 * holds. The link the tests rely on is that a published row's itemID equals its surface item's
 * recId.
 */
using System;
using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;
using System.Linq;
using framework_business;
using WELSAVO.Custom.Data;
using WELSAVO.Custom.Entities;
using Xunit;

namespace WELSAVO.Custom.Tests
{
    public class RecordTests : DatabaseTest
    {
        /// <summary>
        /// Loads the surface item whose recId is the entity's itemID; Single throws if there is
        /// none.
        /// </summary>
        private static SurfaceItem SurfaceItem(int itemId)
        {
            using (var context = new QuotesContext())
                return context.SurfaceItems.Single(p => p.recId == itemId);
        }

        /// <summary>
        /// Builds an unsaved alternate-part row under the given parent item ID; the tests use
        /// parents 7 and 8 without creating any row for them.
        /// </summary>
        private static oPartsAlternates Alternate(int parent, string partNumber)
        {
            return new oPartsAlternates { ParentSurfaceItemId = parent, PartsAlternates_PartsAlternates_AlternatePartNumber = partNumber };
        }

        private static PartsMaster Part(string partNumber)
        {
            return new PartsMaster { PartsMaster_PartsMasterDetails_PartsMasterPartNumber = partNumber };
        }

        [Fact]
        public void SaveChangesGivesANewPublishedEntityItsSurfaceItem()
        {
            var part = Part("1R-0750");
            using (var context = new QuotesContext())
            {
                context.PartsMasters.Add(part);
                // SaveChanges fills itemID and surfaceId on the tracked entity itself, so the
                // assertions below can read them after the context is disposed.
                context.SaveChanges(UserId);
            }

            Assert.True(part.itemID > 0);
            Assert.Equal(3042, part.surfaceId);
            var surfaceItem = SurfaceItem(part.itemID);
            Assert.Equal(3042, surfaceItem.surfaceId);
            Assert.Equal(UserId, surfaceItem.createdBy);
            Assert.Equal(UserId, surfaceItem.updatedBy);
            Assert.True(surfaceItem.isActive);
            Assert.NotNull(surfaceItem.dateCreated);
            Assert.NotNull(surfaceItem.dateUpdated);
            // isActive is set on the published row as well, not only on its surface item.
            using (var context = new QuotesContext())
                Assert.True(context.PartsMasters.Single(p => p.itemID == part.itemID).isActive);
        }

        [Fact]
        public void SaveChangesAddsStampsAndSoftDeletesInOneCallAndNeverWritesViewsOrQueryEntities()
        {
            PartsMaster changed = Part("A"), removed = Part("B"), added = Part("C");
            using (var context = new QuotesContext())
            {
                context.PartsMasters.Add(changed);
                context.PartsMasters.Add(removed);
                context.SaveChanges(UserId);
            }
            // Clears the stamps on every surface item, so after the second save updatedBy and
            // dateUpdated can only come from that save.
            Run("UPDATE pal_SurfaceItem SET updatedBy = NULL, dateUpdated = NULL");

            using (var context = new QuotesContext())
            {
                context.PartsMasters.Single(p => p.itemID == changed.itemID).PartsMaster_PartsMasterDetails_PartsMasterDescription = "Changed";
                context.PartsMasters.Remove(context.PartsMasters.Single(p => p.itemID == removed.itemID));
                context.PartsMasters.Add(added);
                // The Brand add and the user rename are expected to be dropped by SaveChanges: no
                // brand row appears and the display name stays Admin User.
                context.Brands.Add(new Brand { Brands_Brands_BrandName = "CAT" });
                context.Users.Find(UserId).userDisplay = "Renamed";
                context.SaveChanges(UserId);
            }

            var changedItem = SurfaceItem(changed.itemID);
            Assert.Equal(UserId, changedItem.updatedBy);
            Assert.NotNull(changedItem.dateUpdated);
            Assert.True(changedItem.isActive);
            var removedItem = SurfaceItem(removed.itemID);
            Assert.False(removedItem.isActive);
            Assert.True(removedItem.isDeleted);
            Assert.Equal(UserId, removedItem.updatedBy);
            Assert.Equal(3042, SurfaceItem(added.itemID).surfaceId);
            using (var context = new QuotesContext())
            {
                Assert.Equal("Changed", context.PartsMasters.Single(p => p.itemID == changed.itemID).PartsMaster_PartsMasterDetails_PartsMasterDescription);
                Assert.False(context.PartsMasters.Single(p => p.itemID == removed.itemID).isActive);
                // Three parts remain because the removed one is only flagged inactive, with its
                // surface item marked deleted, not removed.
                Assert.Equal(3, context.PartsMasters.Count());
                Assert.Empty(context.Brands);
                Assert.Equal("Admin User", context.Users.Find(UserId).userDisplay);
            }
        }

        [Fact]
        public void NextCEPNumberIsThePrefixAndTheNextCounterValueWrittenBack()
        {
            using (var context = new QuotesContext())
            {
                // The number is the CEP prefix plus the counter raised by one; starting from a
                // stored value that gives 1001, two calls in one context yield CEP1001 and then
                // CEP1002.
                Assert.Equal("CEP1001", context.PartsMasters_GetNextCEPNumber());
                Assert.Equal("CEP1002", context.PartsMasters_GetNextCEPNumber());
            }
            // The counter is kept as text in controlledValue of surface field recId 100 and holds
            // the last number issued, without the prefix.
            using (var context = new QuotesContext())
                Assert.Equal("1002", context.SurfaceFields.Single(p => p.recId == 100).controlledValue);
        }

        [Fact]
        public void NextCEPNumberStaysUniqueWhenAnotherUserTakesOneBetweenTheReadAndTheWrite()
        {
            // The interceptor makes a second context take a number right after this context reads
            // the counter, as a concurrent user would.
            var other = new OtherUserTakesANumber();
            // Interceptors added to DbInterception apply to every context in the process, so the
            // finally block removes it even when the assertion fails.
            DbInterception.Add(other);
            try
            {
                using (var context = new QuotesContext())
                    Assert.Equal("CEP1002", context.PartsMasters_GetNextCEPNumber());
            }
            finally { DbInterception.Remove(other); }
            // The interleaved call got 1001, so the outer call must not reuse it and moves on to
            // 1002.
            Assert.Equal("CEP1001", other.Number);
        }

        /// <summary>Once the counter field has been read, another user's context takes a number.</summary>
        private class OtherUserTakesANumber : DbCommandInterceptor
        {
            /// <summary>
            /// The number the nested context received, read by the test after its own call returns.
            /// </summary>
            public string Number;
            /// <summary>
            /// Limits the hook to one nested call; without it, the nested context's own counter
            /// read would re-enter this method and recurse.
            /// </summary>
            private bool taken;

            /// <summary>
            /// ReaderExecuted runs after a query has executed, so the nested call falls between the
            /// outer context's read of the counter and its write back.
            /// </summary>
            public override void ReaderExecuted(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
            {
                // Fires on the first SELECT whose text mentions pal_SurfaceField; any other
                // command passes through untouched.
                if (taken || !command.CommandText.TrimStart().StartsWith("SELECT") || !command.CommandText.Contains("pal_SurfaceField")) return;
                taken = true;
                using (var context = new QuotesContext())
                    Number = context.PartsMasters_GetNextCEPNumber();
            }
        }

        [Fact]
        public void QuotesGetReadsTheQuoteByItemIdAndNullWhenNoneHasIt()
        {
            var quote = NewQuote();
            var repository = new oQuotesRepository();

            // Get looks up by itemID; an itemID 100 past the quote's has no row and gives null.
            var read = repository.Get(quote.itemID);

            Assert.Equal(quote.recId, read.recId);
            Assert.Equal("QT000001", read.QuoteInformation_QuoteNumber);
            // A quote made by NewQuote without a name is expected to carry Acme Mining as its
            // trading name.
            Assert.Equal("Acme Mining", read.QuoteInformation_CustomerTradingName);
            Assert.Null(repository.Get(quote.itemID + 100));
        }

        [Fact]
        public void QuotesDeleteFlagsTheSurfaceItemAndRemovesThePublishedRow()
        {
            var quote = NewQuote();

            // Delete takes the user object, returns true, and flags the surface item as deleted,
            // but removes the Quotes row outright, unlike the soft delete SaveChanges applies to
            // parts.
            Assert.True(new oQuotesRepository().Delete(User, quote.itemID));

            Assert.True(SurfaceItem(quote.itemID).isDeleted);
            using (var context = new QuotesContext())
                Assert.False(context.Quotes.Any(p => p.itemID == quote.itemID));
        }

        [Fact]
        public void CreateSavesTheSurfaceItemThenTheRowUnderIt()
        {
            // Create returns the new itemID; both the surface item and the row it writes are filed
            // under surface 3043, and the row carries the surface item's recId as its itemID.
            var itemId = new PublishedRepository().Create(UserId, Alternate(7, "A1"));

            var surfaceItem = SurfaceItem(itemId);
            Assert.Equal(3043, surfaceItem.surfaceId);
            Assert.Equal(UserId, surfaceItem.createdBy);
            Assert.True(surfaceItem.isActive);
            Assert.False(surfaceItem.isDeleted);
            using (var context = new QuotesContext())
            {
                var row = context.PartsAlternates.Single();
                Assert.Equal(itemId, row.itemID);
                Assert.Equal(3043, row.surfaceId);
                Assert.True(row.isActive);
                Assert.Equal("A1", row.PartsAlternates_PartsAlternates_AlternatePartNumber);
            }
        }

        [Fact]
        public void UpdateWritesTheRowByItsRecId()
        {
            var repository = new PublishedRepository();
            var itemId = repository.Create(UserId, Alternate(7, "A1"));
            // A second alternate is created to show that only the row with the matching recId
            // changes; A2 must stay as created.
            repository.Create(UserId, Alternate(7, "A2"));
            var record = repository.Get<oPartsAlternates>(itemId);
            record.PartsAlternates_PartsAlternates_AlternatePartNumber = "B1";

            Assert.True(repository.Update(record));

            using (var context = new QuotesContext())
                Assert.Equal(new[] { "B1", "A2" }, context.PartsAlternates.OrderBy(p => p.recId).Select(p => p.PartsAlternates_PartsAlternates_AlternatePartNumber));
        }

        [Fact]
        public void GetChildDataReadsThePublishedOrQueryRowsUnderTheParent()
        {
            var published = new PublishedRepository();
            published.Create(UserId, Alternate(7, "A1"));
            published.Create(UserId, Alternate(8, "B1"));
            published.Create(UserId, Alternate(7, "A2"));

            // Only children of parent 7 come back, in creation order for the published read; the
            // query read is sorted before comparing because its order is not asserted.
            Assert.Equal(new[] { "A1", "A2" }, published.GetChildData<oPartsAlternates>(UserId, 7).Select(p => p.PartsAlternates_PartsAlternates_AlternatePartNumber));
            Assert.Equal(new[] { "A1", "A2" }, new QueryRepository().GetChildData<oPartsAlternates>(UserId, 7).Select(p => p.PartsAlternates_PartsAlternates_AlternatePartNumber).OrderBy(p => p));
        }

        [Fact]
        public void BuyoutSupplierCreateFilesItUnderTheBuyoutSuppliersSurface()
        {
            // This repository's Create returns the saved entity, with recId, surfaceId 3061 and
            // isActive filled in, instead of an itemID.
            var supplier = new oBuyoutSuppliersRepository().Create(UserId, new oQuoteBuyoutSuppliers { ParentSurfaceItemId = 5, QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName = "SYDAVAN" });

            Assert.True(supplier.recId > 0);
            Assert.Equal("SYDAVAN", supplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName);
            Assert.Equal(3061, supplier.surfaceId);
            Assert.True(supplier.isActive);
            var surfaceItem = SurfaceItem(supplier.itemID);
            Assert.Equal(3061, surfaceItem.surfaceId);
            Assert.Equal(UserId, surfaceItem.createdBy);
            Assert.True(surfaceItem.isActive);
        }

        [Fact]
        public void BuyoutSupplierUpdateStampsItsSurfaceItemAndWritesTheRowThenDeleteRemovesIt()
        {
            var repository = new oBuyoutSuppliersRepository();
            var supplier = repository.Create(UserId, new oQuoteBuyoutSuppliers { ParentSurfaceItemId = 5, QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName = "SYDAVAN" });
            supplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierNotes = "Call first";
            // Two seconds of slack let dateUpdated be compared with the test's clock despite
            // rounding of the stored time.
            var before = DateTime.Now.AddSeconds(-2);

            // Update returns the written entity and stamps updatedBy and dateUpdated on the
            // surface item, leaving createdBy as it was.
            var updated = repository.Update(UserId, supplier);

            Assert.Equal("Call first", updated.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierNotes);
            var surfaceItem = SurfaceItem(supplier.itemID);
            Assert.Equal(UserId, surfaceItem.updatedBy);
            Assert.True(surfaceItem.dateUpdated >= before);
            Assert.Equal(UserId, surfaceItem.createdBy);

            // After Delete the surface item is flagged deleted and Get returns null for that
            // itemID.
            Assert.True(repository.Delete(User, supplier.itemID));
            Assert.True(SurfaceItem(supplier.itemID).isDeleted);
            Assert.Null(repository.Get(supplier.itemID));
        }

        [Theory]
        [InlineData("1R-0750", 7, 3)]
        [InlineData("9Z-9999", 0, 10)]
        public void RecalculateSumsTheSelectedQuantitiesOfTheMastersQuoteLines(string masterNumber, int selected, int outstanding)
        {
            var quote = NewQuote();
            var request = new QuoteRequestItem { ParentSurfaceItemId = quote.itemID, QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = masterNumber, QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = 10 };
            using (var context = new QuotesContext())
            {
                context.QuoteRequestItems.Add(request);
                // Two lines carry 1R-0750 under this quote (4 + 3 = 7); one is another part and
                // one sits under another parent. So 1R-0750 gives selected 7 and outstanding 10 -
                // 7 = 3, while 9Z-9999 matches nothing and gives 0 and 10.
                foreach (var line in new[] { Tuple.Create(quote.itemID, "1R-0750", 4), Tuple.Create(quote.itemID, "1R-0750", 3), Tuple.Create(quote.itemID, "7X-2054", 5), Tuple.Create(quote.itemID + 100, "1R-0750", 6) })
                    context.QuoteItems.Add(new QuoteItem { ParentSurfaceItemId = line.Item1, QuoteItems_QuoteItems_PartsMasterPartNumber = line.Item2, QuoteItems_QuoteItems_QuoteItemsQuantitySelected = line.Item3 });
                context.SaveChanges(UserId);
            }
            var repository = new oQuotesRequestItemsRepository();

            // Recalculate works on a freshly read request and writes its totals back; the second
            // read shows the stored values, with QuantityRequired still 10.
            Assert.True(repository.Recalculate(UserId, repository.Get<oQuoteRequestItems>(request.itemID)));

            var read = repository.Get<oQuoteRequestItems>(request.itemID);
            Assert.Equal(selected, read.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected);
            Assert.Equal(outstanding, read.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding);
            Assert.Equal(10, read.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired);
        }
    }
}
