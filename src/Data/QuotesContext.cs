/*
 * An Entity Framework context over the quotes database that maps quote, supplier, part and surface
 * tables, and looks up and pages data through surface metadata. Type names map to surface names in
 * GetSurfaceName; those names find Surface or grid-option rows, whose ids and column lists feed
 * stored procedures run through DynamicListFromSql. SaveChanges(userId) keeps pal_SurfaceItem rows
 * in step with tracked entities before the normal save. Insertion gives new entities their itemID,
 * updates stamp the editor, and deletions are turned into soft deletes.
 * QuoteBuyoutSuppliers_GetOrCreateBuyoutSupplier fills a buyout supplier from supplier,
 * exchange-rate and freight rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Data.Entity.Design.PluralizationServices;
using WELSAVO.Custom.Entities;
using framework_library;
using WELSAVO.Custom.Data;
using framework_business;
using System.Data.Entity.Validation;

namespace WELSAVO.Custom.Data
{
    public partial class QuotesContext : DbContext
    {
        /// <summary>
        /// The "name=" form makes Entity Framework read the connection string named Quotes from
        /// configuration, and it fails if that entry is absent.
        /// </summary>
        public QuotesContext()
            : base("name=Quotes")
        {
            // A null initializer stops Entity Framework from creating, checking or migrating the
            // schema, so the model must match the existing database as it is.
            Database.SetInitializer<QuotesContext>(null);
        }

        public DbSet<vUserShared> Users { get; set; }
        public DbSet<vQuote> vQuotes { get; set; }
        public DbSet<vQuoteGridItem> vQuoteGridItems { get; set; }
        public DbSet<vQuoteItem> vQuoteItems { get; set; }
        public DbSet<vQuoteEnquiryItem> vQuoteEnquiryItems { get; set; }
        public DbSet<vQuoteRequestItem> vQuoteRequestItems { get; set; }
        public DbSet<Surface> Surfaces { get; set; }
        public DbSet<SurfaceField> SurfaceFields { get; set; }
        public DbSet<SurfaceFieldData> SurfaceFieldDatas { get; set; }
        public DbSet<SurfaceFieldType> SurfaceFieldTypes { get; set; }
        public DbSet<SurfaceItem> SurfaceItems { get; set; }
        public DbSet<Customer> Customers { get; set; }
        public DbSet<Contact> Contacts { get; set; }
        public DbSet<SurfaceLookupCategory> SurfaceLookupCategories { get; set; }
        public DbSet<SurfaceLookup> SurfaceLookups { get; set; }
        public DbSet<Quote> Quotes { get; set; }
        public DbSet<QuoteItem> QuoteItems { get; set; }

        public DbSet<QuoteItemsPriceCheck> QuoteItemsPriceChecks { get; set; }
        public DbSet<QuoteEnquiryItem> QuoteEnquiryItems { get; set; }
        public DbSet<QuoteRequestItem> QuoteRequestItems { get; set; }
        public DbSet<QuoteBuyoutSupplier> QuoteBuyoutSuppliers { get; set; }
        public DbSet<QuoteBuyoutItem> QuoteBuyoutItems { get; set; }

        public DbSet<PartsAlternate> PartsAlternates { get; set; }
        public DbSet<PartsMaster> PartsMasters { get; set; }

        public DbSet<Sale> Sales { get; set; }
        public DbSet<SalesExtraNote> SalesExtraNotes { get; set; }
        public DbSet<Supplier> Suppliers { get; set; }
        public DbSet<ExchangeRateManagement> ExhangeRates { get; set; }
        public DbSet<FreightManagement> Freights { get; set; }
        public DbSet<Brand> Brands { get; set; }
        public DbSet<Condition> Conditions { get; set; }
        public DbSet<SupplierPricelistPart> SupplierPricelistParts { get; set; }
        public DbSet<Setup> Setups { get; set; }
        public DbSet<Currency> Currencies { get; set; }
        public DbSet<InventoryItem> InventoryItems { get; set; }

        #region helpers
        /// <summary>
        /// Maps an entity type name to its surface name. A leading lowercase "o" is dropped
        /// ("oQuote" gives "Quote"). "PartsMaster" matches in any case and stays as it is. Any
        /// other name is pluralized with the current culture ("Customer" gives "Customers").
        /// </summary>
        public string GetSurfaceName(string typeName)
        {
            string surfaceName = string.Empty;

            if( typeName.StartsWith("o") ) {
                surfaceName = typeName.Substring(1);
            } else if( "PartsMaster".Equals( typeName, StringComparison.OrdinalIgnoreCase )) {
                surfaceName = typeName;
            }else {
                surfaceName = PluralizationService.CreateService(CultureInfo.CurrentCulture).Pluralize(typeName);
            }

            return surfaceName;
        }

        public Surface GetSurface(string typeName)
        {
            var surfaceName = GetSurfaceName(typeName);

            // SingleOrDefault returns null when no surface has this name and throws when more than
            // one does; callers such as SaveChanges read recId from the result straight away.
            return Surfaces.SingleOrDefault(p => surfaceName.Equals(p.name, StringComparison.OrdinalIgnoreCase));
        }

        public Surface GetSurfaceByName(string surfaceName)
        {
            return Surfaces.SingleOrDefault(p => surfaceName.Equals(p.name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Works the same as the string overload, except that PartsMaster is matched by exact type
        /// rather than by a case-insensitive name.
        /// </summary>
        public string GetSurfaceName<TEntity>()
        {
            string typeName = typeof(TEntity).Name;
            string surfaceName = String.Empty;

            if (typeName.StartsWith("o"))
            {
                surfaceName = typeName.Substring(1);
            } else if(typeof(TEntity) == typeof(PartsMaster))
            {
                surfaceName = typeName;
            }
            else
            {
                surfaceName = PluralizationService.CreateService(CultureInfo.CurrentCulture).Pluralize(typeName);
            }

            return surfaceName;
        }
        public Surface GetSurface<TEntity>()
        {
            var surfaceName = GetSurfaceName<TEntity>();

            return Surfaces.SingleOrDefault(p => surfaceName.Equals(p.name, StringComparison.OrdinalIgnoreCase));
        }
        /// <summary>
        /// The query returns one row per surface that has a pal_SurfaceGridOptions row, because of
        /// the inner join. FirstOrDefault therefore yields null when the surface or its grid
        /// options are missing, and the paging methods below use the result without checking it.
        /// </summary>
        public SurfaceGridOptions GetSurfaceGridOptions<TEntity>()
        {
            var surfaceName = GetSurfaceName<TEntity>();
            // Columns is a comma-separated list such as "publ.A,publ.B". It is built with FOR XML
            // PATH, and STUFF removes the leading comma. It holds active fields of this surface
            // that are grid, filter or grouped fields, or ParentSurfaceItemId, in gridSequence
            // order, leaving out the listed field type ids.
            var query = @"SELECT 
					SurfaceId = surface.recId,
					SurfaceName = surface.name,
					GridOptions_Id = gridOptions.recId,
					AllowAdd = gridOptions.allowAdd,
					PagingCount = gridOptions.pagingCount,
					DefaultSort = gridOptions.defaultSort,
					AddAccessType = gridOptions.addAccessType,
					EditAccessType = gridOptions.editAccessType,
					ViewAccessType = gridOptions.viewAccessType,
					RemoveAccessType = gridOptions.removeAccessType,
					Columns = (
						select stuff((
							Select ',publ.' + sf.surfaceFieldName 
								from pal_SurfaceField sf 
								where sf.surfaceFieldTypeId NOT IN (1,2,16,11,19) 
									and sf.isActive = 1 
									and sf.surfaceId = surface.recId 
									and (sf.isGrid = 1 
										or sf.isFilter = 1 
										or sf.surfaceFieldName = 'ParentSurfaceItemId' 
										or sf.isGrouped = 1)  
									order by sf.gridSequence
							FOR XML PATH(''))
						,1,1,'')
					)
				FROM pal_Surface surface join pal_SurfaceGridOptions gridOptions on surface.recId = gridOptions.surfaceId
				WHERE surface.name = @surfaceName";

            return Database.SqlQuery<SurfaceGridOptions>(query, new System.Data.SqlClient.SqlParameter("@surfaceName", surfaceName)).FirstOrDefault();
        }
        /// <summary>
        /// Pages published rows for the entity's surface. startIndex and maxRows default to the
        /// whole set, and the column list comes from the grid options.
        /// </summary>
        public IEnumerable<object> GetPublishedSurfaceDataPaged<TEntity>(int userId, int startIndex = 0, int maxRows = Int32.MaxValue,
            string orderBy = "", string search = "", string filter = "")
        {
            var surface = GetSurfaceGridOptions<TEntity>();
            var sql = @"sp_GetPublishedSurfaceDataPaged @SurfaceID, @StartIndex, @MaxRows, 
							@OrderBy, @Search, @UserLink, @Filter, @UserId, @ShowAllFields, @Cols";

            // The keys match the placeholders in sql without the @ prefix. OrderBy falls back to
            // the surface's DefaultSort when the caller passes an empty value, so the default call
            // sorts as the grid is configured.
            var parameters = new Dictionary<string, object>()
			{
				{"SurfaceID", surface.SurfaceId},
				{"StartIndex", startIndex},
				{"MaxRows", maxRows},
				{"OrderBy", !orderBy.IsEmpty()? orderBy : surface.DefaultSort},
				{"Search", search},
				{"UserLink", 0},
				{"Filter", filter },
				{"UserId", userId },
				{"ShowAllFields", true},
				{"Cols", surface.Columns}
			};

            return this.DynamicListFromSql(sql, parameters);
        }
        /// <summary>
        /// Returns every child row under parentItemId, since RowLimit is Int32.MaxValue. It is
        /// always sorted by the surface's DefaultSort and uses the same column list as the paged
        /// query.
        /// </summary>
        public IEnumerable<object> GetChildPublishedSurfaceData<TEntity>(int userId, int parentItemId)
        {
            var surface = GetSurfaceGridOptions<TEntity>();
            var sql = @"sp_GetChildPublishedSurfaceData @SurfaceID, @ParentSurfaceItemId, @RowLimit, @GridOnly, @UserId, @Cols, @OrderBy";

            var parameters = new Dictionary<string, object>()
			{
				{"SurfaceID", surface.SurfaceId},
				{"ParentSurfaceItemId", parentItemId},
				{"RowLimit", Int32.MaxValue},
				{"GridOnly", false},
				{"UserId", userId },
				{"Cols", surface.Columns},
				{"OrderBy", surface.DefaultSort}
			};

            return this.DynamicListFromSql(sql, parameters);
        }

        /// <summary>
        /// Unlike GetPublishedSurfaceDataPaged, this reads the Surface entity rather than the grid
        /// options. It passes no column list and sends orderBy through without a default, with
        /// ShowAllFields left to the caller.
        /// </summary>
        public IEnumerable<object> GetSurfaceQueryData<TEntity>(int userId, int startIndex = 0, int maxRows = Int32.MaxValue,
            string orderBy = "", string search = "", string filter = "", bool showAllFields = false)
        {
            var surface = GetSurface<TEntity>();
            var sql = @"sp_GetSurfaceQueryDataPaged @SurfaceID, @StartIndex, @MaxRows, @OrderBy,
				@Search, @UserLink, @Filter, @UserId, @ShowAllFields";

            var parameters = new Dictionary<string, object>()
			{
				{"SurfaceID", surface.recId},
				{"StartIndex", startIndex},
				{"MaxRows", maxRows},
				{"OrderBy", orderBy},
				{"Search", search},
				{"UserLink", 0},
				{"Filter", filter},
				{"UserId", userId},
				{"ShowAllFields", showAllFields }
			};

            return this.DynamicListFromSql(sql, parameters);
        }
        /// <summary>
        /// Runs the single-item procedure and returns only its first row, or null when it returns
        /// none.
        /// </summary>
        public object GetSurfaceQueryItemData<TEntity>(int itemId)
        {
            var surface = GetSurface<TEntity>();
            var sql = @"sp_GetSurfaceQueryItemData @SurfaceID, @SurfaceItemID";

            var parameters = new Dictionary<string, object>()
			{
				{"SurfaceID", surface.recId},
				{"SurfaceItemID", itemId}
			};

            return this.DynamicListFromSql(sql, parameters).FirstOrDefault();
        }
        /// <summary>
        /// Runs the picklist procedure for one surface field id and returns its rows as dynamic
        /// objects.
        /// </summary>
        public IEnumerable<object> GetSurfaceModulePickList(int surfaceFieldId)
        {
            var sql = @"sp_GetSurfaceModulePicklist @surfaceFieldId";

            var parameters = new Dictionary<string, object>()
			{
				{"surfaceFieldId", surfaceFieldId }
			};

            return this.DynamicListFromSql(sql, parameters);
        }
        /// <summary>
        /// The query is deferred and runs in the database when enumerated. It returns each customer
        /// trading name once, sorted, including null if any quote has none.
        /// </summary>
        public IEnumerable<string> GetQuotesTradingNames()
        {
            return Quotes
                .Select(p => p.QuoteInformation_CustomerTradingName)
                .Distinct()
                .OrderBy(p => p);
        }

        /// <summary>
        /// Returns only active lookups in the named category, compared without case, ordered by
        /// Sequence.
        /// </summary>
        public IEnumerable<SurfaceLookup> GetSurfaceLookupsByCategoryName(string categoryName)
        {
            return SurfaceLookups.Where(p => p.IsActive.Value
                && p.SurfaceLookupCategory.LookupCategory.Equals(categoryName, StringComparison.OrdinalIgnoreCase))
                .OrderBy(p => p.Sequence);
        }

        public IEnumerable<SurfaceLookup> GetQuotesStatuses()
        {
            return GetSurfaceLookupsByCategoryName(Constants.LooupCategoryNames.QuoteStatus);
        }
        public IEnumerable<SurfaceLookup> GetBuyoutStatuses()
        {
            return GetSurfaceLookupsByCategoryName(Constants.LooupCategoryNames.BuyOutStatus);
        }
        /// <summary>
        /// Because GetBuyoutStatuses is typed as IEnumerable, this SingleOrDefault runs in memory
        /// after the category query, with a case-sensitive match on Display. It throws if two
        /// statuses read "Quote Received".
        /// </summary>
        public SurfaceLookup GetBuyoutStatusesQuoteReceived()
        {
            return GetBuyoutStatuses().SingleOrDefault(p => "Quote Received".Equals( p.Display));
        }

        public IEnumerable<SurfaceLookup> GetBuyoutQuoteTypes()
        {
            return GetSurfaceLookupsByCategoryName("Buyout Quote Type");
        }

        /// <summary>
        /// Passes a fixed surface field id to the picklist procedure; GetSuppliersPickList does the
        /// same with its own id.
        /// </summary>
        public IEnumerable<object> GetCustomers()
        {
            return GetSurfaceModulePickList(3);
        }

        public IEnumerable<object> GetSuppliersPickList()
        {
            return GetSurfaceModulePickList(54);
        }

        public object GetCustomer(int itemId)
        {
            return GetSurfaceQueryItemData<Customer>(itemId);
        }
        #endregion

        /// <summary>
        /// Saves with surface bookkeeping in a fixed order. Views are discarded first, then new
        /// items get pal_SurfaceItem rows, then modified items are stamped, then deletions become
        /// soft deletes, and only then does the base save run.
        /// </summary>
        public int SaveChanges(int userId)
        {
            Users.Find(userId);

            var added = 0;
            var updated = 0;
            var deleted = 0;

            //0. Mark all IView or IQueryEntity entries as unchanged - DO NOT SAVE!
            this.ChangeTracker.DetectChanges();
            // DetectChanges must run first so the states read here are current. Putting view and
            // query entities back to Unchanged stops the base save from writing rows for them.
            foreach (var entry in this.ChangeTracker.Entries().Where(t => (t.Entity is IView || t.Entity is IQueryEntity) && t.State != EntityState.Unchanged ).ToList())
            {
                entry.State = EntityState.Unchanged;
            }

            //1. Handle all the newly added SurfaceItems first
            var newlyAdded = this.ChangeTracker.Entries()
                .Where(t => t.State == EntityState.Added).Select(t => t.Entity).ToArray();
            // Each added published entity with an itemID property gets a new pal_SurfaceItem row.
            // The recId returned by OUTPUT INSERTED becomes its itemID, and the entity is also
            // marked active and given its surfaceId before it is inserted.
            foreach (var addedEntity in newlyAdded)
            {

                //Make sure it is one of our models
                if (addedEntity is IPublishedEntity && addedEntity.HasProperty("itemID"))
                {
                    //Add a SurfaceItem record to the database - first, we need to pull out the surfaceId for the model
                    int surfaceId = this.GetSurface(addedEntity.GetType().Name).recId;

                    //Next, insert a new SurfaceItem for this model
                    var sqlSurface =
                        @"INSERT INTO [dbo].[pal_SurfaceItem] ([surfaceId],[dateCreated],[isActive],[createdBy],[dateUpdated],[updatedBy]) 
					OUTPUT INSERTED.recId VALUES ({0}, GETDATE(), 1, {1}, GETDATE(), {2});";
                    // The {0}, {1} and {2} placeholders are sent as SQL parameters by SqlQuery.
                    // The insert runs right away, outside the later base save, so it stays in
                    // place even if that save fails.
                    var surfaceItemId = this.Database.SqlQuery<int>(sqlSurface, surfaceId, userId, userId).SingleOrDefault();

                    addedEntity.SetPropertyValue("itemID", surfaceItemId);
                    addedEntity.SetPropertyValue("isActive", true);
                    addedEntity.SetPropertyValue("surfaceId", surfaceId);
                    added++;
                }
            }

            //2. Update any records in which anything has changed - also update the timestamp for these surfaces so that the projection of these records is updated
            var updates = this.ChangeTracker.Entries()
                .Where(t => t.State == EntityState.Modified).Select(t => t.Entity).ToArray();
            // Entities added above are still in the Added state, so this pass only stamps the
            // editor and time on items that already existed.
            foreach (var modifiedEntity in updates)
            {
                //Make sure it is one of our models
                if (modifiedEntity is IPublishedEntity && modifiedEntity.HasProperty("itemID"))
                {
                    var itemId = modifiedEntity.GetPropertyValue<int>("itemID");
                    var sqlSurface = "UPDATE pal_SurfaceItem SET updatedBy = {0}, dateUpdated = GETDATE() WHERE recId = {1}";
                    this.Database.ExecuteSqlCommand(sqlSurface, userId, itemId);
                    updated++;
                }
            }

            //3. Handle all names added for deletion
            var deletes = this.ChangeTracker.Entries()
                .Where(t => t.State == EntityState.Deleted).Select(t => t.Entity).ToArray();
            // Deleted published entities are never removed. Their surface item is flagged isActive
            // = 0 and isDeleted = 1, and the entity is switched to Modified with isActive false,
            // so the base save writes an update instead of a DELETE.
            foreach (var deletedEntity in deletes)
            {

                //Make sure it is one of our models
                if (deletedEntity is IPublishedEntity && deletedEntity.HasProperty("itemID"))
                {
                    var itemId = deletedEntity.GetPropertyValue<int>("itemID");
                    var sqlSurface =
                        @"UPDATE [dbo].[pal_SurfaceItem] 
						SET [isActive] = 0
							,[updatedBy] = {0}
							,[dateUpdated] = GETDATE()
							,[isDeleted] = 1
						WHERE recId = {1}";

                    this.Database.ExecuteSqlCommand(sqlSurface, userId, itemId);
                    deletedEntity.SetPropertyValue("isActive", false);
                    // The update pass has already run, so switching to Modified here does not
                    // stamp the item a second time.
                    this.Entry(deletedEntity).State = EntityState.Modified;
                    deleted++;
                }
            }

            try
            {
                // The return value is the base save's count of written entries; the surface
                // bookkeeping above is not included in it.
                return base.SaveChanges();
            }
            catch (DbEntityValidationException dbEx)
            {
                // Joins every validation message into one readable exception message, for example
                // "... The validation errors are: Name is required; Code is too long". The
                // original error collection is rethrown with it.
                var errorMessages = dbEx.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
                var fullErrorMessage = string.Join("; ", errorMessages);
                var exceptionMessage = string.Concat(dbEx.Message, " The validation errors are: ", fullErrorMessage);
                throw new DbEntityValidationException(exceptionMessage, dbEx.EntityValidationErrors);

            }
        }
        /// <summary>
        /// This function returns an existing buyout supplier - if the supplier
        /// doesn't currently exist then one will have to be created
        /// </summary>
        public QuoteBuyoutSupplier QuoteBuyoutSuppliers_GetOrCreateBuyoutSupplier(int quoteId, int supplierId)
        {
            // A supplier matching supplierId is expected, since its fields are read below without
            // a null check.
            var supplier = Suppliers.FirstOrDefault(p => p.itemID == supplierId);
            // An existing buyout supplier is reused only when it is active, belongs to this quote
            // and has the same trading name, compared without case.
            var quoteBuyoutSupplier = QuoteBuyoutSuppliers.FirstOrDefault(p => p.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName.Equals(supplier.SupplierDetails_SupplierDetails_SupplierTradingName, StringComparison.OrdinalIgnoreCase)
                                                                               && p.ParentSurfaceItemId == quoteId && p.isActive.Value);
            if (utils.IsNull(quoteBuyoutSupplier))
            {
                // The new supplier copies the supplier's contact, currency, discount, lead time,
                // email, notes and telephone details; VAT is parsed with TryParseDecimal. This
                // method does not add it to QuoteBuyoutSuppliers, so the caller has to attach it
                // before saving.
                quoteBuyoutSupplier = new QuoteBuyoutSupplier
                {
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson =
                        supplier.SupplierContacts_SupplierContacts_SupplierContacts,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency =
                        supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount =
                        supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime =
                        supplier.SupplierDetails_SupplierDetails_SupplierDefaultLeadtime,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierEmail =
                        supplier.SupplierDetails_SupplierDetails_SupplierPrimaryEmail,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierNotes =
                        supplier.SupplierDetails_SupplierDetails_SupplierNotes,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierTelephone =
                        supplier.SupplierDetails_SupplierDetails_SupplierTelephone,
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierVATRate =
                        supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRate.TryParseDecimal(),
                    QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName = supplier.SupplierDetails_SupplierDetails_SupplierTradingName
                };
            }


            // Exchange rate and freight are refreshed for both reused and new suppliers. A rate is
            // looked up only when a currency is set and it is not ZAR; otherwise the existing rate
            // is kept.
            if (!string.IsNullOrWhiteSpace(quoteBuyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency)
                && !"ZAR".Equals(quoteBuyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency, StringComparison.OrdinalIgnoreCase))
            {
                // Takes the buy rate from the first active exchange-rate row for the currency. If
                // there is none, the rate is left unchanged.
                var exchangeRateManagement = ExhangeRates.FirstOrDefault(p => p.isActive.Value && p.ExchangeRateManagement_ExchangeRateManagement_ForexCurrency.Equals(quoteBuyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency));
                if (!utils.IsNull(exchangeRateManagement))
                {
                    quoteBuyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate =
                        exchangeRateManagement.ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate.TryParseDecimal();
                }
            }

            // Freight comes from the first freight row with the same supplier trading name; it is
            // left unchanged when no row matches.
            var freightManagement =
                Freights.FirstOrDefault(
                    p =>
                        p.FreightManagement_FreightManagement_SupplierTradingName.Equals(quoteBuyoutSupplier
                            .QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName));
            if (!utils.IsNull(freightManagement))
            {
                quoteBuyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight =
                    freightManagement.FreightManagement_FreightManagement_Freight.TryParseDecimal();
            }
            // Always sets the parent quote, which links a newly created supplier to the quote it
            // was requested for.
            quoteBuyoutSupplier.ParentSurfaceItemId = quoteId;


            return quoteBuyoutSupplier;
        }
    }
}
