/*
 * Extension methods for quote buyout entities. A status lookup is read through a QuotesContext on
 * first use and kept in a static field, and IsQuoteReceived compares a supplier's status with it.
 * GetParent finds the supplier row that owns an item, using either the caller's context or one it
 * creates itself.
 */
using WELSAVO.Custom.Entities;
using System;
using WELSAVO.Custom.Data;
using System.Linq;

namespace WELSAVO.Custom.Data
{
    public static class EntityExtensions
    {
        private static SurfaceLookup QuoteReceivedStatus
        {
            get
            {
                var result = _quoteReceivedStatus;
                if (Extensions.IsNull(_quoteReceivedStatus))
                {
                    lock(_lock)
                    {
                        using (var context = new QuotesContext())
                        {
                            _quoteReceivedStatus = context.GetBuyoutStatusesQuoteReceived();
                            result = _quoteReceivedStatus;
                        }
                    }
                }
                return result;
            }
        }

        public static bool IsQuoteReceived(this QuoteBuyoutSupplier entity)
        {
            // True only when the supplier's status field equals the cached lookup's Id.
            return QuoteReceivedStatus.Id.Equals(entity.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus); 
        }

        public static QuoteBuyoutSupplier GetParent(this QuoteBuyoutItem entity, QuotesContext context = null)
        {
            QuotesContext ownContext = null;
            // ownContext stays null when the caller passes a context, so the using block below
            // does nothing and leaves that context open.
            if (Extensions.IsNull(context)) { context = ownContext = new QuotesContext(); }
            // Returns null when no supplier matches and throws if more than one does. A context
            // made here is disposed once the supplier is read.
            using (ownContext)
            {
                return context.QuoteBuyoutSuppliers.SingleOrDefault(p => p.itemID == entity.ParentSurfaceItemId);
            }
        }

        #region Private fields

        /// <summary>
        /// Static, so one loaded lookup is shared by all callers.
        /// </summary>
        private static SurfaceLookup _quoteReceivedStatus;

        private static object _lock = new object();

        #endregion
    }
}
