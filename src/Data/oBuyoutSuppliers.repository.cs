using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using framework_business;
using WELSAVO.Custom.Entities;

namespace WELSAVO.Custom.Data
{
    public class oBuyoutSuppliersRepository : PublishedRepository
    {
        public oQuoteBuyoutSuppliers Get(int itemId)
        {
            return this.Get<oQuoteBuyoutSuppliers>(itemId);
        }
        public bool Delete(oUser user, int itemId)
        {
            return this.Delete<oQuoteBuyoutSuppliers>(user, itemId);
        }

        /// <summary>
        /// Saves a surface item first, then the supplier row linked to it, and returns the supplier
        /// re-read by itemID.
        /// </summary>
        public oQuoteBuyoutSuppliers Create(int userId, oQuoteBuyoutSuppliers entity)
        {
            // Suppliers are filed under the "QuoteBuyoutSuppliers" surface, as Delete looks them up.
            oSurface surface = this.GetSurface<oQuoteBuyoutSuppliers>();

            oSurfaceItem surfaceItem = new oSurfaceItem
            {
                createdBy = userId,
                dateCreated = DateTime.Now,
                isActive = true,
                isDeleted = false,
                surfaceId = surface.recId
            };

            // Must run before the supplier save, because this recId becomes the supplier's itemID.
            surfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_");

            // By here new surface item is created
            entity.itemID = surfaceItem.recId;
            entity.surfaceId = surfaceItem.surfaceId;
            entity.isActive = true;
            

            entity.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteBuyoutSuppliers), entity, Constants.PUBL_PREFIX); // create buyout

            // Re-reads from the store rather than returning entity, so the caller gets the stored
            // values.
            return Get(entity.itemID);
        }

        public oQuoteBuyoutSuppliers Update(int userId, oQuoteBuyoutSuppliers entity)
        {
            // The supplier's itemID is its surface item's recId. FirstOrDefault gives null when no
            // surface item has that recId, and the next line then throws NullReferenceException.
            oSurfaceItem surfaceItem = xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurfaceItem), "recId", entity.itemID.ToString(), "", "pal_").Cast<oSurfaceItem>().FirstOrDefault();

            surfaceItem.updatedBy = userId;
            surfaceItem.dateUpdated = System.DateTime.Now;
            // Only the surface item's audit fields change here. The supplier row is updated
            // separately by its own recId.
            xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_");

            xData.UpdateTyped(Constants.RECID, entity.recId.ToString(), typeof(oQuoteBuyoutSuppliers), entity, Constants.PUBL_PREFIX);

            return Get(entity.itemID);
        }
    }
}
