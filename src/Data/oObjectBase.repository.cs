/*
 * Generic data access over surfaces: each entity type maps to a surface row found by name, and
 * each stored entity is paired with a surface item row whose recId becomes the entity's itemID.
 * GetSurface resolves and caches the surface, Create writes the surface item before the entity,
 * and Get, Update, Delete and GetChildData read or change those rows through xData.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using framework_business;
using WELSAVO.Custom.Entities;
using framework_library;

namespace WELSAVO.Custom.Data
{
    public abstract class oObjectRepositoryBase
    {
        #region Vars

        /// <summary>
        /// Only Get and Update pass this prefix to xData; surface lookups, surface item saves,
        /// Create's entity save and Delete's SQL use their own fixed values, so overriding it does
        /// not move them.
        /// </summary>
        protected virtual string TablePrefix
        { get { return "pal_"; } }

        /// <summary>
        /// Process-wide cache keyed by surface name, safe to read and write from several threads.
        /// Entries are never removed, and a lookup that finds no surface stores null, which later
        /// calls return.
        /// </summary>
        private static ConcurrentDictionary<string, oSurface> SurfaceCache = new ConcurrentDictionary<string, oSurface>(); // This eliminate 2 database hits -will only work in a single server env
        /// <summary>
        /// Held only while filling a missing cache entry in GetSurface; reads that find the key
        /// never take it.
        /// </summary>
        private static object surfaceCacheLock = new object();

        #endregion Vars

        #region Methods

        public virtual string GetSurfaceName<TEntity>()
        {
            // Drops the first character of the type name, so oQuoteBuyoutSuppliers maps to the
            // surface named "QuoteBuyoutSuppliers".
            return typeof(TEntity).Name.Substring(1);
        }

        public virtual oSurface GetSurface<TEntity>()
        {
            string surfaceName = this.GetSurfaceName<TEntity>();

            // Checking and filling are separate steps, so two threads can both miss and both
            // query; the later indexer write replaces the earlier one.
            if (!SurfaceCache.ContainsKey(surfaceName))
            {
                bool lockTaken = false;
                try
                {
                    // Waits at most 500 ms; on timeout the else branch still queries and stores
                    // the result, just without holding the lock.
                    System.Threading.Monitor.TryEnter(surfaceCacheLock, 500, ref lockTaken);
                    if (lockTaken)
                    {
                        SurfaceCache[surfaceName] = xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurface), "name", surfaceName, "", "pal_").Cast<oSurface>().FirstOrDefault();
                        return SurfaceCache[surfaceName];
                    }
                    else
                    {
                        return SurfaceCache[surfaceName] = xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurface), "name", surfaceName, "", "pal_").Cast<oSurface>().FirstOrDefault();
                    }
                }
                finally
                {
                    // Releases only when TryEnter succeeded, since Monitor.Exit on a monitor the
                    // thread does not own throws SynchronizationLockException.
                    if (lockTaken) System.Threading.Monitor.Exit(surfaceCacheLock);
                }
            }
            else { return SurfaceCache[surfaceName]; }
        }

        public virtual TEntity Get<TEntity>(int itemId)
        {
            // Matches on the itemID column, not recId, and yields the type's default when no row
            // matches.
            return xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(TEntity), "itemID", itemId.ToString(), "", this.TablePrefix).Cast<TEntity>().FirstOrDefault();
        }

        public virtual int Create<TEntity>(int userId, TEntity entity) where TEntity : class
        {
            // A surface row must exist for the name; a null result here makes surface.recId throw
            // NullReferenceException.
            oSurface surface = this.GetSurface<TEntity>();

            oSurfaceItem surfaceItem = new oSurfaceItem
            {
                createdBy = userId,
                dateCreated = DateTime.Now,
                isActive = true,
                isDeleted = false,
                isWizardCompleted = false,
                lastTabCompleted = 0,
                surfaceId = surface.recId
            };
            // The surface item is saved first because its returned id becomes the entity's itemID.
            int itemId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_");

            // By here surface item is created
            entity.SetPropertyValue("surfaceId", surface.recId);
            entity.SetPropertyValue("itemID", itemId);
            entity.SetPropertyValue("isActive", true);

            // The recId this save returns is not kept; callers get itemId and can read the row
            // back with Get.
            xData.SaveTyped(Constants.RECID, typeof(TEntity), entity, Constants.PUBL_PREFIX);

            return itemId;
        }

        public virtual bool Delete<TEntity>(oUser user, int itemId) where TEntity : new()
        {
            // Flags the surface item row as deleted first; only DeletePublishedSurfaceItem's
            // result is returned.
            xData.RunCustomQuery(string.Format("UPDATE pal_SurfaceItem SET isDeleted = 1 where recId = {0}", itemId));
            return xData.DeletePublishedSurfaceItem(this.GetSurface<TEntity>().recId, itemId);
        }

        public virtual bool Update<TEntity>(TEntity entity) where TEntity : class
        {
            // The entity's recId, read as an int and passed as a string, selects the row that is
            // overwritten.
            return xData.UpdateTyped(Constants.RECID, entity.GetPropertyValue<int>("recId").ToString(), typeof(TEntity), entity, this.TablePrefix);
        }

        /// <summary>
        /// Reads the child rows under the parent from the surface's query data.
        /// </summary>
        public virtual IEnumerable<TEntity> GetChildData<TEntity>(int userId, int parentItemId, int rowLimit = 0, string orderBy = "")
        {
            // Passes the surface's recId, the parent item id and the user id; CreateListFromTable
            // turns the returned table into TEntity objects.
            return xData.GetChildSurfaceQueryData(GetSurface<TEntity>().recId, parentItemId, userId).CreateListFromTable<TEntity>();
        }

        #endregion Methods
    }
}
