/*
 * Recomputes a quote request item's selected and outstanding quantities from the published quote
 * items under the same parent, then saves the item.
 */
using framework_business;
using framework_library;
using System.Linq;

namespace WELSAVO.Custom.Data
{
    public class oQuotesRequestItemsRepository : PublishedRepository
    {
        public virtual bool Recalculate(int userId, oQuoteRequestItems entity)
        {
            // The item is reloaded by ID, so the required quantity comes from the stored copy, not
            // from the caller's entity.
            oQuoteRequestItems requestItem = Get<oQuoteRequestItems>(entity.itemID);
            
            var matchingQuoteItems = xData.GetChildPublishedSurfaceData(this.GetSurface<oQuoteItems>().recId, entity.ParentSurfaceItemId, userId).CreateListFromTable<oQuoteItems>().Where(p => p.QuoteItems_QuoteItems_PartsMasterPartNumber == entity.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber);

            // If no quote items match, the sum is 0.
            requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = matchingQuoteItems.Sum(p => p.QuoteItems_QuoteItems_QuoteItemsQuantitySelected);
            // Example: required 10 and selected 7 give outstanding 3, while selected 12 gives -2
            // because the result is not clamped.
            requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding 
                = (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired 
                - requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected);
            return Update(requestItem);
        }
    }
}
