/*
 * Handles quote records. Get and Delete pass straight to the generic base methods. Create builds a
 * new quote in order: a surface item, a sales record with its note, and then a quote number made
 * from the setup prefix and the sales invoice number, before it saves the quote and reads it back.
 * ProcessEnquiryItems saves the enquiry lines it is given and resolves each stored line's part
 * number to a parts master. It then writes one request line per sequence, adds quote items from
 * matching stock and supplier price lists, and builds buyout supplier and buyout item rows for
 * every supplier other than inventory. Each stage reads rows the earlier stages saved, so their
 * order matters.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System;
using framework_business;
using framework_library;
using WELSAVO.Custom.Entities;

namespace WELSAVO.Custom.Data
{
  /// <summary>
  /// Gets the generic Get, Delete, Update and GetSurface used below from PublishedRepository.
  /// Surface items, surfaces, fields, setup and sales rows are saved with the "pal_" prefix, and
  /// the typed quote data with Constants.PUBL_PREFIX.
  /// </summary>
  public class oQuotesRepository : PublishedRepository
    {
        /// <summary>
        /// Loads a quote by its itemID, which is the id of its surface item. Create uses this to
        /// return the stored copy.
        /// </summary>
        public oQuotes Get(int itemId)
        {
            return Get<oQuotes>(itemId);
        }

        /// <summary>
        /// Removes a quote by itemID through the base class, on behalf of the given user.
        /// </summary>
        public bool Delete(oUser user, int itemId)
        {
            return Delete<oQuotes>(user, itemId);
        }

        /// <summary>
        /// Fills in the given quote and saves it, and returns the stored copy. Steps must run in
        /// this order: the surface item id becomes the quote's itemID and the sale's link, and the
        /// sale's invoice number is needed before the quote number can be built.
        /// </summary>
        public oQuotes Create(oUser user, oQuotes quote)
        {
            // The quote surface's id is the surfaceId for the new surface item, and through it for
            // the quote.
            var quoteSurfaceId = GetSurface<oQuotes>().recId;

            const bool quoteIsActive = true;

            // Active setup rows supply the invoice numbering used by GetInvoiceNoSales, as well as
            // the prefix and total length of the quote number.
            var activeSetups = xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSetup), "isActive", "1", "", "pal_");

            // When more than one setup row is active, the first one returned is used.
            var setup = activeSetups.Cast<oSetup>().FirstOrDefault();

            // The surface item is stored active, as the quote row itself is.
            var quoteSurfaceItem = new oSurfaceItem
            {
                surfaceId = quoteSurfaceId,
                isActive = quoteIsActive,
                isDeleted = false,
                dateCreated = DateTime.Now,
                createdBy = user.recId
            };

            // SaveTyped returns the id of the new row. It is kept as recId so the quote and the
            // sale can point at this surface item.
            quoteSurfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), quoteSurfaceItem,
              "pal_");

            // The quote's itemID is the surface item id, not its own row id, and the Get call at
            // the end looks the quote up by this value.
            quote.itemID = quoteSurfaceItem.recId;
            quote.surfaceId = quoteSurfaceItem.surfaceId;
            quote.isActive = true;
            // These three fields and the margin field below are given fixed display text on every
            // new quote.
            quote.QuoteFinal_QuoteFinalItems_QuoteFinalItemsRefresh = "Quote Final Items Refresh";
            quote.QuoteFinal_QuoteFinalItems_QuoteFinalItemsFinaliseQuote = "Quote Final Items Finalise Quote";
            quote.QuoteEnquiryItems_QuoteEnquiryItems_QuoteRequestItemsUploadList = "Quote Request Items Upload List";

            // An update date in or before the year 1900 counts as never updated, and the text
            // shows only the creation date.
            if (quoteSurfaceItem.dateUpdated.Year <= 1900)
            {
                quote.None_QuoteInformation_QuoteLastUpdated = utils.formatDateToString(quoteSurfaceItem.dateCreated);
            }
            else
            {
                // An updated item gives the creation date followed by a bracketed last-updated
                // date, both from utils.formatDateToString.
                quote.None_QuoteInformation_QuoteLastUpdated = utils.formatDateToString(quoteSurfaceItem.dateCreated) + " (last updated on " + 
                  utils.formatDateToString(quoteSurfaceItem.dateUpdated) + ")";
            }

            quote.QuoteItems_QuoteItems_QuoteItemsDefaultMarginApplyToAll = "Quote Items Default Margin Apply To All";

            // An updatedBy of 0 means nobody has updated the item yet, so the creator's display
            // name is shown. In both branches the loop stops after the first user row that
            // matches.
            if (quoteSurfaceItem.updatedBy == 0)
            {
                foreach (ovUserShared sharedUser in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(ovUserShared), "recId", quoteSurfaceItem.createdBy.ToString(), "", "pal_"))
                {
                    quote.None_QuoteInformation_QuoteUpdatedBy = sharedUser.userDisplay;
                    break;
                }
            }
            else
            {
                foreach (ovUserShared sharedUser in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(ovUserShared), "recId", quoteSurfaceItem.updatedBy.ToString(), "", "pal_"))
                {
                    // Any earlier bracketed suffix is cut at the first "(" before a new one is
                    // added. So "Name (last updated by A)" becomes "Name (last updated by B)" and
                    // the suffixes never pile up.
                    if (quote.None_QuoteInformation_QuoteUpdatedBy.IndexOf("(") >= 0)
                    {
                        quote.None_QuoteInformation_QuoteUpdatedBy = quote.None_QuoteInformation_QuoteUpdatedBy.Substring(0, quote.None_QuoteInformation_QuoteUpdatedBy.IndexOf("(")) + " (last updated by " + sharedUser.userDisplay + ")";
                    }
                    else
                    {
                        quote.None_QuoteInformation_QuoteUpdatedBy = quote.None_QuoteInformation_QuoteUpdatedBy + " (last updated by " + sharedUser.userDisplay + ")";
                    }

                    break;
                }
            }

            // The quote is mirrored as a sales record of item type "QT". Its customer and contact
            // details come from the quote's fields.
            oSales sale = new oSales();
            sale.itemType = "QT";
            sale.dateOfService = quote.None_QuoteInformation_QuoteDate;
            sale.dateOfCapture = DateTime.Now;
            sale.dateOfService = quote.None_QuoteInformation_QuoteDate;
            sale.isVisible = true;
            // A new quote sale always starts with the New status.
            sale.statusId = (int)framework_business.pNums.SalesSatus.New;
            // The sale is tied to the quote through the shared surface item id.
            sale.surfaceItemId = quoteSurfaceItem.recId;
            sale.name = quote.QuoteInformation_CustomerTradingName;
            sale.surname = quote.None_QuoteInformation_ContactName;
            sale.postalAddress = quote.QuoteCustomerDetails_QuoteCustomerDetails_CustomerPostalAddress;
            sale.vatNum = quote.QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATNumber;
            sale.accountNo = quote.QuoteCustomerDetails_QuoteCustomerDetails_CustomerCode;
            // The invoice number is drawn for type "QT" using the setup row found above. The same
            // number is used on the note and at the end of the quote number.
            sale.invoiceNo = xData.GetInvoiceNoSales("QT", false, setup);
            // The final notes are also kept as an extra note of the quote document type. It is
            // tied to the sale by number rather than by row id, so it can be saved before the
            // sale.
            oSalesExtraNote saleNote = new oSalesExtraNote();
            saleNote.note = quote.QuoteFinal_QuoteFinalItems_QuoteFinalItemsNotes;
            saleNote.type = (int)framework_business.pNums.DocumentType.Quote;
            saleNote.number = sale.invoiceNo;
            saleNote.dateSaved = DateTime.Now;
            xData.SaveTyped(Constants.RECID, typeof(oSalesExtraNote), saleNote, "pal_");
            sale.comments = quote.QuoteFinal_QuoteFinalItems_QuoteFinalItemsNotes;

            //Save sales item
            sale.recId = xData.SaveTyped(Constants.RECID, typeof(oSales), sale, "pal_");

            // The prefix is padded with zeros to the total length minus the digit count of the
            // invoice number, and then the number is appended. A prefix "Q", a length of 6 and
            // invoice 42 give PadRight(4) = "Q000", and then "Q00042". If the prefix is already at
            // least that wide, PadRight leaves it as it is.
            var quoteQTEPrefix = setup.saleQTEPrefix;
            quoteQTEPrefix = quoteQTEPrefix.PadRight(setup.saleQTENumLength - sale.invoiceNo.ToString().Length, '0');
            quoteQTEPrefix = quoteQTEPrefix + sale.invoiceNo.ToString();

            quote.QuoteInformation_QuoteNumber = quoteQTEPrefix; 
            // The quote goes into the published table. Its recId is its own row id, which is
            // separate from itemID.
            quote.recId = xData.SaveTyped(Constants.RECID, typeof(oQuotes), quote, Constants.PUBL_PREFIX);


            // Re-reading by itemID hands the caller what was stored rather than the object that
            // was passed in.
            return Get(quote.itemID);
        }

        /// <summary>
        /// Saves the changed enquiry lines and rebuilds the quote's derived data: request lines,
        /// quote items, buyout suppliers and buyout items. Most rows are only ever added, so
        /// running it again on the same quote adds nothing that already exists. It returns 0 on
        /// every path that finishes.
        /// </summary>
        public int ProcessEnquiryItems(oUser user, int quoteId, oQuoteEnquiryItems[] items)
        {
            var enquiryItemsSurfaceId = GetSurface<oQuoteEnquiryItems>().recId;
            var quoteSurfaceId = GetSurface<oQuotes>().recId;
            // The quote itself is read only for its default margin, which prices every quote item
            // created below.
            var quote = Get<oQuotes>(quoteId);

            var enquiryItemsSurface = GetSurface<oQuoteEnquiryItems>();
            // Items with an itemID above 0 already exist, and their stored rows are read in one
            // query.
            var itemIds = items.Where(p => p.itemID > 0).Select(p => p.itemID).ToList();

            // When there are no existing ids the query is not run, so an empty "IN ()" list is
            // never sent.
            var updatableEnquiryItems = itemIds.Any()
              ? xData.GetCustomTypedTable("SELECT * FROM publ_QuoteEnquiryItems WHERE itemID IN (" + string.Join(",", itemIds.ToArray()) + ")").CreateListFromTable<oQuoteEnquiryItems>()
              : new List<oQuoteEnquiryItems>();


            // Each incoming item is handled in one of three ways. An itemID of 0 creates a new
            // line, an existing item marked inactive is deleted, and any other existing item gets
            // its part number and quantity copied onto the stored row.
            foreach (var item in items)
            {
                // A new line first gets a surface item in the enquiry items surface. That id
                // becomes the line's itemID, and the quote's id becomes its parent.
                if (item.itemID == 0)
                {
                    var surfaceItem = new oSurfaceItem();
                    surfaceItem.createdBy = user.recId;
                    surfaceItem.dateCreated = DateTime.Now;
                    surfaceItem.isActive = true;
                    surfaceItem.isDeleted = false;
                    surfaceItem.isWizardCompleted = false;
                    surfaceItem.lastTabCompleted = 0;
                    surfaceItem.surfaceId = enquiryItemsSurfaceId;
                    var surfaceItemId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_");

                    item.surfaceId = enquiryItemsSurfaceId;
                    item.itemID = surfaceItemId;
                    item.isActive = true;
                    item.ParentSurfaceItemId = quoteId;


                    // The new line is saved to the published table, so the read of child rows
                    // below already includes it.
                    item.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteEnquiryItems), item, Constants.PUBL_PREFIX);

                    continue;
                }

                // If the query found none of the given existing ids, every existing item is passed
                // over, and that includes deletes.
                if (!updatableEnquiryItems.Any())
                {
                    continue;
                }

                // An existing item sent back with isActive false is removed through the base
                // Delete.
                if (!item.isActive)
                {
                    Delete<oQuoteEnquiryItems>(user, item.itemID);
                    continue;
                }

                // Only the part number and quantity are copied, so any other stored field on the
                // line keeps its value.
                var updatableEnquiryItem = updatableEnquiryItems.SingleOrDefault(p => p.itemID == item.itemID);
                updatableEnquiryItem.QuoteEnquiryItems_QuoteEnquiryItems_PartNumber = item.QuoteEnquiryItems_QuoteEnquiryItems_PartNumber;
                updatableEnquiryItem.QuoteEnquiryItems_QuoteEnquiryItems_Quantity = item.QuoteEnquiryItems_QuoteEnquiryItems_Quantity;
                Update(updatableEnquiryItem);
            }

            // Three SQL IN lists are built as quoted, comma-separated strings. stockMasterNumbers
            // holds entries that matched a master directly, and stockAlternateNumbers holds entries
            // that matched through an alternate; both feed the stock search. priceListNumbers holds
            // every resolved number, without repeats, for the supplier price lists.
            var stockMasterNumbers = "";
            var stockAlternateNumbers = "";
            var priceListNumbers = "";

            // All stored enquiry lines of the quote are read in order of their sequence number,
            // the ones just saved included. Each is resolved, in this order, against an exact
            // parts master, then an alternate number, then a current price list entry for one
            // supplier, and when none of these match a new master record is created.
            foreach (DataRow enquiryItem in xData.GetChildPublishedSurfaceData(enquiryItemsSurfaceId, quoteId, user.recId, 0, "QuoteEnquiryItems_QuoteEnquiryItems_Sequence ASC").Rows)
            {
              Int32 sequence = 0;
              // A missing or non-numeric sequence becomes 0.
              Int32.TryParse(enquiryItem["QuoteEnquiryItems_QuoteEnquiryItems_Sequence"].ToString(), out sequence);
              // Trimming stops leading or trailing spaces from blocking the exact-match lookups.
              var partNumber = enquiryItem["QuoteEnquiryItems_QuoteEnquiryItems_PartNumber"].ToString().Trim();

              Int32 partQty = 0;
              // A quantity that won't parse becomes 0, and a quantity of 0 makes the line count as
              // empty in the save check further down.
              Int32.TryParse(enquiryItem["QuoteEnquiryItems_QuoteEnquiryItems_Quantity"].ToString(), out partQty);

              // These stay empty for a blank part number, and the stored line then shows the
              // master number as "Not found".
              var partDescription = "";
              var partAdditionalDescription = "";
              var masterPartNumber = "";
              var matchedPartNumber = "";
              decimal partWeight = 0;

              // A blank part number skips every lookup and leaves masterPartNumber empty.
              if (partNumber != "")
              {
                // The table is reused for the master lookup and then for the alternate lookup. An
                // empty table counts as no match.
                DataTable lookupRows = new DataTable();

                //search part master for exact match
                var partsMasterCriteria = " PartsMaster_PartsMasterDetails_PartsMasterPartNumber = '" + partNumber.Replace("'", "''") + "' ";

                // The surface is held outside the loop because the alternate, price list and
                // not-found branches below need its recId and isPublished.
                framework_business.oSurface partsMasterSurface = new framework_business.oSurface();

                // The loop runs once for each surface named PartsMaster, and the last one returned
                // decides both the lookup and partsMasterSurface. With no such surface, lookupRows
                // stays empty.
                foreach (var surfaceRow in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurface), "name", "PartsMaster", "", "pal_"))
                {
                  partsMasterSurface = (oSurface)surfaceRow;

                  if (partsMasterSurface.isPublished)
                  {
                    // A published surface is read from its published data and an unpublished one
                    // through its surface query. Only the first row of the result is used.
                    lookupRows = xData.GetPublishedSurfaceDataPaged(partsMasterSurface.recId, 0, 1, "", "", user.recId, 0, partsMasterCriteria, true);
                  }
                  else
                  {
                    lookupRows = xData.GetSurfaceQueryDataPaged(partsMasterSurface.recId, 0, 1, "", "", user.recId, 0, partsMasterCriteria, true);
                  }
                }

                // On an exact master hit, the matched and master numbers are the same, so the line
                // is later added to stockMasterNumbers.
                if ((lookupRows != null) && (lookupRows.Rows.Count > 0))
                {
                  masterPartNumber = lookupRows.Rows[0][("PartsMaster_PartsMasterDetails_PartsMasterPartNumber")].ToString();
                  matchedPartNumber = masterPartNumber;
                  partDescription = lookupRows.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterDescription"].ToString();
                  partAdditionalDescription = lookupRows.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription"].ToString();
                  // A weight that won't parse leaves partWeight at 0.
                  decimal.TryParse(lookupRows.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterWeightKG"].ToString(), out partWeight);
                }
                else
                {
                  //search alternates for match
                  lookupRows = new DataTable();

                  // Both queries require a non-zero ParentSurfaceItemId, so they only count
                  // alternates attached to a master. Only the published table is also filtered on
                  // isActive.
                  foreach (var surfaceRow in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurface), "name", "PartsAlternates", "", "pal_"))
                  {
                    if (((oSurface)surfaceRow).isPublished)
                    {
                      // Doubling the single quotes keeps the entry inside the SQL literal, so
                      // O'Brien is sent as 'O''Brien'.
                      lookupRows = xData.GetCustomTypedTable("select PartsAlternates_PartsAlternates_AlternatePartNumber,PartsAlternates_PartsAlternates_PartsMasterPartNumber from publ_PartsAlternates where PartsAlternates_PartsAlternates_AlternatePartNumber = '" + partNumber.Replace("'", "''") + "' AND ParentSurfaceItemId <> 0 and isActive = 1 ");
                    }
                    else
                    {
                      lookupRows = xData.GetCustomTypedTable("select PartsAlternates_PartsAlternates_AlternatePartNumber,PartsAlternates_PartsAlternates_PartsMasterPartNumber from qt_PartsAlternates where PartsAlternates_PartsAlternates_AlternatePartNumber = '" + partNumber.Replace("'", "''") + "' AND ParentSurfaceItemId <> 0 ");
                    }
                  }

                  if ((lookupRows != null) && (lookupRows.Rows.Count > 0))
                  {
                    // After an alternate match, matchedPartNumber holds the alternate number that
                    // was entered, and masterPartNumber holds the master it maps to.
                    matchedPartNumber = lookupRows.Rows[0]["PartsAlternates_PartsAlternates_AlternatePartNumber"].ToString();
                    masterPartNumber = lookupRows.Rows[0]["PartsAlternates_PartsAlternates_PartsMasterPartNumber"].ToString();

                    // The master's own details are fetched with the master number taken from the
                    // alternate row.
                    var partsStandardCriteria = " PartsMaster_PartsMasterDetails_PartsMasterPartNumber = '" + masterPartNumber.Replace("'", "''") + "' ";

                    DataTable masterRows = new DataTable();

                    // The master's details are read from the PartsMaster surface found above.
                    if (partsMasterSurface.isPublished)
                    {
                      masterRows = xData.GetPublishedSurfaceDataPaged(partsMasterSurface.recId, 0, 1, "", "", user.recId, 0, partsStandardCriteria, true);
                    }
                    else
                    {
                      masterRows = xData.GetSurfaceQueryDataPaged(partsMasterSurface.recId, 0, 1, "", "", user.recId, 0, partsStandardCriteria, true);
                    }

                    // If the master row itself isn't found, the description stays empty and the
                    // weight stays 0, but both numbers are kept.
                    if ((masterRows != null) && (masterRows.Rows.Count > 0))
                    {
                      partDescription = masterRows.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterDescription"].ToString();
                      partAdditionalDescription = masterRows.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription"].ToString();
                      decimal.TryParse(masterRows.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterWeightKG"].ToString(), out partWeight);
                    }
                  }
                  else
                  {
                    //search cat price list for possible match
                    DataTable catPriceListRows = xData.GetCustomTypedTable("select p.itemID, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription, p.SupplierPricelistParts_SupplierPricelistParts_WeightKG, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, p.SupplierPricelistParts_SupplierPricelistParts_WeightLBS from publ_SupplierPricelistParts p  where p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName = 'CAT' and p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current' and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber in ('" + partNumber.Replace("'", "''") + "') ");

                  // Only an active, current price list row of the supplier named in the query
                  // counts. On a match, a parts master and an alternate row are created from it,
                  // so a later run finds the part through the exact master lookup.
                  if ((catPriceListRows != null) && (catPriceListRows.Rows.Count > 0))
                  {
                      // A price-list match makes matchedPartNumber and masterPartNumber the same
                      // number, so the line goes into stockMasterNumbers as a direct master.
                      matchedPartNumber = partNumber;
                      masterPartNumber = catPriceListRows.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
                      partDescription = catPriceListRows.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription"].ToString();
                      partAdditionalDescription = catPriceListRows.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription"].ToString();
                      decimal.TryParse(catPriceListRows.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_WeightKG"].ToString(), out partWeight);

                      // The new master gets its own surface item in the PartsMaster surface that
                      // was found above.
                      oSurfaceItem partsItem = new oSurfaceItem();
                      partsItem.createdBy = user.recId;
                      partsItem.dateCreated = DateTime.Now;
                      partsItem.isActive = true;
                      partsItem.isDeleted = false;
                      partsItem.surfaceId = partsMasterSurface.recId;
                      partsItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), partsItem, "pal_");

                      oPartsMaster partsMaster = new oPartsMaster();
                      partsMaster.itemID = partsItem.recId;
                      partsMaster.surfaceId = partsItem.surfaceId;
                      partsMaster.isActive = partsItem.isActive;
                      // The price list's alternate numbers text is copied onto the master as it
                      // is.
                      partsMaster.PartsMaster_PartsMasterAlternates_AlternatePartNumbers = catPriceListRows.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers"].ToString();
                      partsMaster.PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription = catPriceListRows.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription"].ToString();

                      // The number counter is incremented and saved before use, in one statement so
                      // that two users never get the same number, and the new number is the prefix
                      // followed by the counter. A prefix of "P" with a counter of 41 stores 42 and
                      // gives "P42". A counter that won't parse starts at 1.
                      foreach (oSurfaceField surfaceField in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurfaceField), "surfaceId,isActive,surfaceFieldName", partsItem.surfaceId + ",1,PartsMaster_PartsMasterDetails_PartsMasterSYDAVANNumber", "", "pal_"))
                      {
                        // The generated number is only set when an active field with this name
                        // exists on the master surface. With no such field it is left unset.
                        int nextNumber;
                        // A context is created and disposed for each call, so the counter step
                        // runs on its own.
                        using (var context = new QuotesContext()) { nextNumber = context.SurfaceFields_NextControlledValue(surfaceField.recId); }
                        
                        partsMaster.PartsMaster_PartsMasterDetails_PartsMasterSYDAVANNumber =  surfaceField.controlPrefix + nextNumber;
                      }

                      partsMaster.PartsMaster_PartsMasterDetails_PartsMasterDescription = catPriceListRows.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription"].ToString();
                      // This is the same fixed vetted lookup id that the not-found branch writes
                      // below.
                      partsMaster.PartsMaster_PartsMasterDetails_PartsMasterItemVetted = (int)WELSAVOComboEnquiryItemVetted.Yes;
                      // The price list number is used both as the part number and as the
                      // MasterNumber, which the alternate row below copies.
                      partsMaster.PartsMaster_PartsMasterDetails_PartsMasterPartNumber = catPriceListRows.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
                      partsMaster.PartsMaster_PartsMasterDetails_MasterNumber = catPriceListRows.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();

                      decimal weightKG = 0;
                      // Both weights fall back to 0 when their text won't parse.
                      decimal.TryParse(catPriceListRows.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_WeightKG"].ToString(),out weightKG);
                      partsMaster.PartsMaster_PartsMasterDetails_PartsMasterWeightKG = weightKG;

                      decimal weightLBS = 0;
                      decimal.TryParse(catPriceListRows.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_WeightLBS"].ToString(), out weightLBS);
                      partsMaster.PartsMaster_PartsMasterDetails_PartsMasterWeightLBS = weightLBS;

                      // The typed master row is saved to the published table.
                      partsMaster.recId = xData.SaveTyped(Constants.RECID, typeof(oPartsMaster), partsMaster, Constants.PUBL_PREFIX);



                      //ADD A CAT ALTERNATE
                      foreach (oSurface alternatesSurface in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurface), "name", "PartsAlternates", "", "pal_"))
                      { 
                        // One alternate row is created per PartsAlternates surface. Both its
                        // alternate and master numbers are the master number, so the new part is
                        // found again through the alternates lookup above.
                        oSurfaceItem partsAlternateItem = new oSurfaceItem();
                        partsAlternateItem.createdBy = user.recId;
                        partsAlternateItem.dateCreated = DateTime.Now;
                        partsAlternateItem.isActive = true;
                        partsAlternateItem.isDeleted = false;
                        partsAlternateItem.surfaceId = alternatesSurface.recId;
                        // Each alternate row gets its own surface item in the alternates surface.
                        partsAlternateItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), partsAlternateItem, "pal_");

                        oPartsAlternates partsAlternate = new oPartsAlternates();
                        partsAlternate.PartsAlternates_PartsAlternates_PartsMasterSYDAVANNumber = partsMaster.PartsMaster_PartsMasterDetails_PartsMasterSYDAVANNumber;
                        partsAlternate.PartsAlternates_PartsAlternates_AlternatePartNumber = partsMaster.PartsMaster_PartsMasterDetails_MasterNumber;
                        partsAlternate.PartsAlternates_PartsAlternates_PartsMasterPartNumber = partsMaster.PartsMaster_PartsMasterDetails_MasterNumber;                        
                        
                        partsAlternate.itemID = partsAlternateItem.recId;
                        partsAlternate.surfaceId = partsAlternateItem.surfaceId;
                        partsAlternate.isActive = true;
                        // Making the master the parent gives the row the non-zero
                        // ParentSurfaceItemId that the alternate lookup above requires.
                        partsAlternate.ParentSurfaceItemId = partsMaster.itemID;
                        partsAlternate.recId = xData.SaveTyped(Constants.RECID, typeof(oPartsAlternates), partsAlternate, Constants.PUBL_PREFIX);
                      }
                    }
                    else
                    {
                      //not found

                      matchedPartNumber = partNumber;
                      masterPartNumber = partNumber; //save as part master so all part master records are reverse indexable
                      // This fixed text is written to the new master and to the request line, and
                      // a user is expected to replace it.
                      partDescription = "***Description Required***";
                      partAdditionalDescription = "";

                      // For a part that wasn't found, the master gets a surface item plus one
                      // field data row per editable field, and then a typed master record.
                      oSurfaceItem partsItem = new oSurfaceItem();
                      partsItem.createdBy = user.recId;
                      partsItem.dateCreated = DateTime.Now;
                      partsItem.isActive = true;
                      partsItem.isDeleted = false;
                      partsItem.surfaceId = partsMasterSurface.recId;
                      partsItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), partsItem, "pal_");


                      //ADD TO PARTS MASTER LIST
                      var fieldDataRows = new ArrayList();

                      // The typed record is filled alongside the field rows, so both stores hold
                      // the same four values.
                      var partsMaster = new oPartsMaster();
                      partsMaster.itemID = partsItem.recId;
                      partsMaster.surfaceId = partsItem.surfaceId;
                      partsMaster.isActive = partsItem.isActive;

                      // The loop reads every active field of the master surface. System,
                      // calculated and generated-by-calculated fields are skipped, and no field
                      // data row is written for them.
                      foreach (oSurfaceField surfaceField in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurfaceField), "surfaceId,isActive", partsItem.surfaceId + ",1", "", "pal_"))
                      {
                        if (surfaceField.surfaceFieldTypeId != (int)framework_business.pNums.FieldType.System)
                        {
                          if (surfaceField.surfaceFieldTypeId != (int)framework_business.pNums.FieldType.GeneratedByCalculatedColumn)
                          {
                            if (surfaceField.surfaceFieldTypeId != (int)framework_business.pNums.FieldType.CalculatedColumn)
                            {
                              // Each row starts blank. The four fields named below are given
                              // values, and every other editable field is stored empty.
                              var fieldData = new oSurfaceFieldData();
                              fieldData.surfaceFieldID = surfaceField.recId;
                              fieldData.surfaceFieldLookupID = 0;
                              fieldData.surfaceFieldValueBool = false;
                              fieldData.surfaceFieldValueChar = "";
                              fieldData.surfaceFieldValueDate = DateTime.MinValue;
                              fieldData.surfaceFieldValueDecimal = 0;
                              fieldData.surfaceFieldValueNum = 0;
                              fieldData.surfaceFieldValueTime = DateTime.MinValue;
                              fieldData.surfaceId = partsItem.surfaceId;
                              fieldData.surfaceItemId = partsItem.recId;

                              // The generated number is the field's control prefix followed by the
                              // next counter value, as in the price list branch.
                              if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterSYDAVANNumber")
                              {
                                int nextNumber;
                                using (var context = new QuotesContext()) { nextNumber = context.SurfaceFields_NextControlledValue(surfaceField.recId); }

                                fieldData.surfaceFieldValueChar = surfaceField.controlPrefix + nextNumber;
                                partsMaster.PartsMaster_PartsMasterDetails_PartsMasterSYDAVANNumber = fieldData.surfaceFieldValueChar;
                              }
                              else if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterDescription")
                              {
                                fieldData.surfaceFieldValueChar = partDescription;
                                partsMaster.PartsMaster_PartsMasterDetails_PartsMasterDescription = fieldData.surfaceFieldValueChar;
                              }
                              else if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterItemVetted")
                              {
                                // The vetted field is a lookup, so its value goes in
                                // surfaceFieldLookupID and not in the text column.
                                fieldData.surfaceFieldLookupID = (int)WELSAVOComboEnquiryItemVetted.Yes;
                                partsMaster.PartsMaster_PartsMasterDetails_PartsMasterItemVetted = fieldData.surfaceFieldLookupID;
                              }
                              else if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterPartNumber")
                              {
                                // The entered number becomes both the master part number and the
                                // MasterNumber.
                                fieldData.surfaceFieldValueChar = masterPartNumber;
                                partsMaster.PartsMaster_PartsMasterDetails_MasterNumber = fieldData.surfaceFieldValueChar;
                                partsMaster.PartsMaster_PartsMasterDetails_PartsMasterPartNumber = fieldData.surfaceFieldValueChar;
                              }

                              fieldDataRows.Add(fieldData);
                            }
                          }
                        }
                      }

                      // All field rows are saved together as one collection, before the typed
                      // record.
                      xData.SaveTypedCollection(Constants.RECID, typeof(oSurfaceFieldData), fieldDataRows, "pal_");

                      partsMaster.recId = xData.SaveTyped(Constants.RECID, typeof(oPartsMaster), partsMaster, Constants.PUBL_PREFIX);

                      //ADD A GENERIC PARTS ALTERNATE RECORD
                      foreach (oSurface alternatesSurface in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurface), "name", "PartsAlternates", "", "pal_"))
                      {
                        // As in the price list branch, one alternate row is added per alternates
                        // surface. Its alternate and master numbers are both the new master
                        // number.
                        oSurfaceItem partsAlternateItem = new oSurfaceItem();
                        partsAlternateItem.createdBy = user.recId;
                        partsAlternateItem.dateCreated = DateTime.Now;
                        partsAlternateItem.isActive = true;
                        partsAlternateItem.isDeleted = false;
                        partsAlternateItem.surfaceId = alternatesSurface.recId;
                        partsAlternateItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), partsAlternateItem, "pal_");

                        oPartsAlternates partsAlternate = new oPartsAlternates();
                        partsAlternate.PartsAlternates_PartsAlternates_PartsMasterSYDAVANNumber = partsMaster.PartsMaster_PartsMasterDetails_PartsMasterSYDAVANNumber;
                        partsAlternate.PartsAlternates_PartsAlternates_AlternatePartNumber = partsMaster.PartsMaster_PartsMasterDetails_MasterNumber;
                        partsAlternate.PartsAlternates_PartsAlternates_PartsMasterPartNumber = partsMaster.PartsMaster_PartsMasterDetails_MasterNumber;
                        partsAlternate.itemID = partsAlternateItem.recId;
                        partsAlternate.surfaceId = partsAlternateItem.surfaceId;
                        partsAlternate.isActive = true;
                        // The parent link to the new master lets the alternate lookup find this
                        // row on later runs.
                        partsAlternate.ParentSurfaceItemId = partsMaster.itemID;
                        partsAlternate.recId = xData.SaveTyped(Constants.RECID, typeof(oPartsAlternates), partsAlternate, Constants.PUBL_PREFIX);
                      }

                    }
                  }
                }
              }

              // Numbers are compared in their quoted form, so an existing 'AB' does not count as
              // already holding 'B'. Each number is added to priceListNumbers once, whatever the
              // number of lines that use it.
              if ((matchedPartNumber != "") && !priceListNumbers.Contains("'" + matchedPartNumber.Replace("'","''") + "'"))
              {
                if (priceListNumbers == "")
                {
                  priceListNumbers = "'" + matchedPartNumber.Replace("'", "''") + "'";
                }
                else
                {
                  priceListNumbers = priceListNumbers + ",'" + matchedPartNumber.Replace("'", "''") + "'";
                }
              }

              // When the entry matched through an alternate, the master number is added as well,
              // so price lists are searched under both numbers.
              if ((matchedPartNumber != "") && (masterPartNumber != "") && (masterPartNumber != matchedPartNumber) && !priceListNumbers.Contains("'" + masterPartNumber.Replace("'", "''") + "'"))
              {
                if (priceListNumbers == "")
                {
                  priceListNumbers = "'" + masterPartNumber.Replace("'", "''") + "'";
                }
                else
                {
                  priceListNumbers = priceListNumbers + ",'" + masterPartNumber.Replace("'", "''") + "'";
                }
              }

              // A blank request line with recId 0 stands for a line that isn't stored yet.
              var quoteRequestItems = new oQuoteRequestItems();

              // The stored request line is found by quote, active flag and sequence. If several
              // match, the last one returned is kept.
              foreach (oQuoteRequestItems storedRequestItem in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oQuoteRequestItems), "ParentSurfaceItemId,isActive,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence", quoteId + ",1," + sequence, "", Constants.PUBL_PREFIX))
              {
                quoteRequestItems = storedRequestItem;
              }

              // Nothing is saved when there was nothing stored and nothing entered, or when the
              // quantity and the resolved part number are unchanged. The number is compared in the
              // same form it is written below.
              if (((quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0) && ((partNumber == "") || (partQty == 0)))
                || ((quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == partQty) && (quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber == ((masterPartNumber == "") ? partNumber : matchedPartNumber))))
              {
                // A stored line that had a quantity of 0 and now has no number or no quantity is
                // removed. Its published row is deleted, and its surface item is flagged as
                // deleted and inactive.
                if ((quoteRequestItems.recId > 0) && (quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0) && ((partNumber == "") || (partQty == 0)))
                {
                  xData.DeletePublishedSurfaceItem(quoteRequestItems.surfaceId, quoteRequestItems.itemID);

                  // The surface item is looked up by its record id, which is the request line's
                  // itemID.
                  foreach (oSurfaceItem requestSurfaceItem in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurfaceItem), Constants.RECID, quoteRequestItems.itemID.ToString(), "", "pal_"))
                  {
                    requestSurfaceItem.isDeleted = true;
                    requestSurfaceItem.isActive = false;
                    xData.UpdateTyped(Constants.RECID, requestSurfaceItem.recId.ToString(), typeof(oSurfaceItem), requestSurfaceItem, "pal_");
                  }
                }

                // An unchanged line skips the rest of the loop, so it never joins the stock lists
                // built at its end. Its numbers were already added to the price-list list above,
                // so supplier options are still looked up for it on every run.
                continue;
              }
              else
              {
                //the given part number was changed after being added to the selected quantity.
                //deselect all previously selected parts.

                if (quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0)
                {
                  // A line that had no quantity before takes the whole new quantity as
                  // outstanding, with nothing selected. Entering 4 gives required 4, outstanding 4
                  // and selected 0.
                  quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = partQty;
                  quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = partQty;
                  quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 0;
                }
                else
                {
                  // Quote items must be released when items were already selected and the resolved
                  // number changed, or when the new quantity is below what was selected. With 3
                  // selected and the quantity lowered to 1, 2 are released.
                  if (
                    ((quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected > 0) && (quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber != ((masterPartNumber == "") ? partNumber : matchedPartNumber)))
                    ||
                    (partQty < quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected)
                  ) //User has created items, and then changed the part number or quantity is less that manually set quantity.
                  {
                    //deselect everything
                    var quantityToRelease = 0;

                    // A changed number releases everything that was selected and restarts the line
                    // at the new quantity with nothing selected.
                    if (quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber != ((masterPartNumber == "") ? partNumber : matchedPartNumber))
                    {
                      quantityToRelease = quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected;
                      quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = partQty;
                      quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = partQty;
                      quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 0;
                    }
                    else
                    {
                      // A lower quantity releases only the excess. With 5 selected and a new
                      // quantity of 3, quantityToRelease is 2, and both required and selected
                      // become 3 with nothing outstanding.
                      quantityToRelease = quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected - partQty;
                      quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = 0;
                      quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = partQty;
                      quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = partQty;
                    }

                    // This query must use the stored part number and master number, which are only
                    // overwritten further down, when the line is saved. That way it finds the quote
                    // items picked under the previous part number.
                    var pickedItemsSql = "select * from publ_QuoteItems \r\n" +
                                             "where ParentSurfaceItemId = " + quoteId + " \r\n" +
                                             "and isActive = 1 \r\n" +
                                             "and (\r\n" +
                                             "	QuoteItems_QuoteItems_QuoteItemsPartNumber = '" + (quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber ?? "").Replace("'", "''") + "' \r\n" +
                                             "	or QuoteItems_QuoteItems_PartsMasterPartNumber = '" + (quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber ?? "").Replace("'", "''") + "'\r\n" +
                                             ")";

                    // Picked items are visited newest first, by itemID descending, and each gives
                    // up selection until the release amount is used up. Releasing 3 from items
                    // selected 2 and then 4 sets the first to 0, leaving 1 to release, and the
                    // second becomes 3.
                    foreach (oQuoteItems pickedItem in xData.GetCustomCollection(Constants.RECID, typeof(oQuoteItems), pickedItemsSql, "itemID DESC", Constants.PUBL_PREFIX))
                    {
                      // Once nothing is left to release, the loop stops before any more items are
                      // updated.
                      if (quantityToRelease <= 0)
                      {
                        break;
                      }

                      if (pickedItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected >= quantityToRelease)
                      {
                        pickedItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = pickedItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected - quantityToRelease;
                        quantityToRelease = 0;
                      }
                      else
                      {
                        quantityToRelease = quantityToRelease - pickedItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected;
                        pickedItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;
                      }

                      // Each item visited is written back with its reduced selection.
                      xData.UpdateTyped(Constants.RECID, pickedItem.recId.ToString(), typeof(oQuoteItems), pickedItem, Constants.PUBL_PREFIX);

                    }
                  }
                  else
                  {
                    // With the same number and a quantity at or above the selection, only the
                    // totals change. With 2 selected and a new quantity of 5, 3 are outstanding.
                    quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = partQty - quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected;
                    quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = partQty;
                  }
                }
              }

              //save the enquiry with all the part information
              quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription = partDescription;
              quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsAdditionalDescription = partAdditionalDescription;
              // A line with no master is stored as "Not found" rather than as an empty value.
              quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = ((masterPartNumber == "") ? "Not found" : masterPartNumber);
              // This holds the entered or alternate number when a master was found, and the raw
              // entry otherwise. The unchanged check and the deselection check above compare against
              // this same form.
              quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = ((masterPartNumber == "") ? partNumber : matchedPartNumber);
              quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG = partWeight;

              // A new request line gets a surface item with the fixed surface id. Its sequence is
              // stored so that the lookup by sequence finds it on the next run.
              if (quoteRequestItems.recId == 0)
              {
                var surfaceItem = new oSurfaceItem();
                surfaceItem.createdBy = user.recId;
                surfaceItem.dateCreated = DateTime.Now;
                surfaceItem.isActive = true;
                surfaceItem.surfaceId = 3055; //expected surface id for quote requestitems;
                surfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_");

                quoteRequestItems.isActive = true;
                quoteRequestItems.itemID = surfaceItem.recId;
                quoteRequestItems.ParentSurfaceItemId = quoteId;
                quoteRequestItems.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence = sequence;
                quoteRequestItems.surfaceId = surfaceItem.surfaceId;
                quoteRequestItems.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteRequestItems), quoteRequestItems, Constants.PUBL_PREFIX);
              }
              else
              {
                // An existing line is updated in place under its own recId.
                xData.UpdateTyped(Constants.RECID, quoteRequestItems.recId.ToString(), typeof(oQuoteRequestItems), quoteRequestItems, Constants.PUBL_PREFIX);
              }

              // Lines that matched a master directly go to stockMasterNumbers, and lines that
              // matched through an alternate go to stockAlternateNumbers. Lines with a blank
              // number go to neither. Repeats aren't removed here, which does no harm in an SQL IN
              // list.
              if (masterPartNumber != "")
              {
                if (masterPartNumber == matchedPartNumber)
                {
                  if (stockMasterNumbers == "")
                  {
                    stockMasterNumbers = "'" + masterPartNumber.Replace("'", "''") + "'";
                  }
                  else
                  {
                    stockMasterNumbers = stockMasterNumbers + ",'" + masterPartNumber.Replace("'", "''") + "'";
                  }
                }
                else if (matchedPartNumber != "")
                {
                  if (stockAlternateNumbers == "")
                  {
                    stockAlternateNumbers = "'" + matchedPartNumber.Replace("'", "''") + "'";
                  }
                  else
                  {
                    stockAlternateNumbers = stockAlternateNumbers + ",'" + matchedPartNumber.Replace("'", "''") + "'";
                  }
                }
              }

            }

            // A default margin that is missing or won't parse is treated as 0.
            decimal quoteDefaultMargin = quote.QuoteItems_QuoteItems_QuoteItemsDefaultMargin.TryParseDecimal() ?? 0;
            var stockCriteria = "";
            var priceListCriteria = "";

            // The two stock lists are joined with "or". Masters 'A' and alternates 'B' give master
            // in ('A') or alternate in ('B'), and either list alone gives just its own clause.
            if (!stockMasterNumbers.IsEmpty()) 
            {
              stockCriteria = " InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber in (" + stockMasterNumbers + ") ";
            }

            if (!stockAlternateNumbers.IsEmpty()) 
            {
              stockCriteria = (stockCriteria.IsEmpty() ? " InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber in (" + stockAlternateNumbers + ") " : stockCriteria + " or InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber in (" + stockAlternateNumbers + ") ");
            }

            if (!priceListNumbers.IsEmpty())
            {
              // The price list clause uses every resolved number, including lines that were
              // unchanged and skipped above.
              priceListCriteria = " SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber in (" + priceListNumbers + ") ";
            }

            if (!stockCriteria.IsEmpty())
            {
              // The OR of master and alternate matches is wrapped in brackets so that it binds
              // inside the "isActive = 1 and" added below.
              stockCriteria = " ( " + stockCriteria + " ) ";
            }

            // With no stock criteria the table stays empty, so the stock loop below creates
            // nothing.
            var itemsToInvestigate = new DataTable();

            //SELECT all items from the inventory list that match the part numbers requested for quote
            //the part numbers should be matched against the referenced part master record and all it's alternates.
            if (!stockCriteria.IsEmpty())
            {
              // A published inventory surface is read only for active rows. Its unpublished table
              // is read without that filter, and if several surfaces share the name, the last
              // one's result is used.
              foreach (var surfaceRow in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurface), "name", "InventoryItems", "", "pal_"))
              {
                if (((oSurface)surfaceRow).isPublished)
                {
                  itemsToInvestigate = xData.GetCustomTypedTable("select * from publ_InventoryItems where isActive = 1 and " + stockCriteria + " ");
                }
                else
                {
                  itemsToInvestigate = xData.GetCustomTypedTable("select * from qt_InventoryItems where " + stockCriteria + " ");
                }
              }
            }

            // A stock row the quote already offered before this run, by the same unique and master
            // number, is skipped, so a rerun adds no second quote item for it.
            if (!utils.IsNull(itemsToInvestigate))
            {
              // Existing active quote items from inventory are read once here, not once per stock
              // row.
              var offeredStock = xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oQuoteItems), "isActive,ParentSurfaceItemId", "1," + quoteId, "", Constants.PUBL_PREFIX).Cast<oQuoteItems>()
                .Where(q => q.QuoteItems_QuoteItems_QuoteItemsSupplier == "SYDAVAN Inventory").ToList();
              foreach (DataRow stockRow in itemsToInvestigate.Rows)
              {
                if (offeredStock.Any(q => q.QuoteItems_QuoteItems_InventoryItemsUniqueNumber == stockRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber"].ToString()
                    && q.QuoteItems_QuoteItems_PartsMasterPartNumber == stockRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber"].ToString()))
                {
                  continue;
                }

                //create quote items for SYDAVAN for the items returned in the query
                var surfaceItem = new oSurfaceItem();
                surfaceItem.createdBy = user.recId;
                surfaceItem.dateCreated = DateTime.Now;
                surfaceItem.isActive = true;
                surfaceItem.surfaceId = 3058; //expected surface id for quote items;
                // The new quote item gets a surface item with the fixed surface id for quote
                // items.
                surfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_");

                var quoteItem = new oQuoteItems();
                quoteItem.isActive = true;
                quoteItem.itemID = surfaceItem.recId;
                quoteItem.ParentSurfaceItemId = quoteId;
                // The unique number and master number saved here are the pair the rerun check
                // above compares against.
                quoteItem.QuoteItems_QuoteItems_InventoryItemsUniqueNumber = stockRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber"].ToString();
                quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber = stockRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber"].ToString();
                quoteItem.QuoteItems_QuoteItems_QuoteItemsBinLocation = "";
                quoteItem.QuoteItems_QuoteItems_QuoteItemsBrand = stockRow["InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsBrand"].ToString();
                quoteItem.QuoteItems_QuoteItems_QuoteItemsCategory = stockRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCategory"].ToString();
                quoteItem.QuoteItems_QuoteItems_QuoteItemsCondition = stockRow["InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsCondition"].ToString();

                decimal costPrice = 0;
                // The stock row's average cost is used as the cost price, or 0 when it won't
                // parse.
                decimal.TryParse(stockRow["InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost"].ToString(), out costPrice);

                quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice = costPrice;
                // Stock items always show "STOCK" as their lead time.
                quoteItem.QuoteItems_QuoteItems_QuoteItemsLeadTime = "STOCK"; 
                quoteItem.QuoteItems_QuoteItems_QuoteItemsMargin = quoteDefaultMargin;
                quoteItem.QuoteItems_QuoteItems_QuoteItemsMinorCode = stockRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsMinorCode"].ToString();

                // The stock row's alternate number is shown as the part number when it has one,
                // and the master number otherwise.
                var partNo = stockRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber"].ToString();
                if (partNo == "")
                {
                  partNo = quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber;
                }
                quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber = partNo;

                var quantityAvailable = 0;
                // A quantity available that won't parse becomes 0.
                Int32.TryParse(stockRow["InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalAvailable"].ToString(), out quantityAvailable);
                quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = quantityAvailable;

                quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0; //no longer select by default

                // The selling price is cost / (1 − margin/100). A cost of 100 at a margin of 20
                // gives 100 / 0.8 = 125, and a margin of 100 gives a divisor of 0 and a selling
                // price of 0.
                decimal marginDivisor = decimal.One - quoteDefaultMargin / 100M;

                quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice = marginDivisor == 0 ? 0 : (quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice / marginDivisor);
                quoteItem.QuoteItems_QuoteItems_QuoteItemsSubcategory = stockRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSubcategory"].ToString();
                quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier = "SYDAVAN Inventory";
                quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = "ZAR";
                quoteItem.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = "";

                // The request line is found by master number or by part number. Taking the first
                // line by sequence gives the item that line's sequence, weight and description.
                string requestLineSql = "select * from publ_QuoteRequestItems where ParentSurfaceItemId = " + quoteId + " and isActive = 1\r\n" +
                  "and (\r\n" +
                  "	QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = '" + quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber.Replace("'", "''") + "' \r\n" +
                  "	or QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = '" + quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber.Replace("'", "''") + "'\r\n" +
                  ")";

                foreach (oQuoteRequestItems requestLine in xData.GetCustomCollection(Constants.RECID, typeof(oQuoteRequestItems), requestLineSql, "QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence", Constants.PUBL_PREFIX))
                {
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsSequenceNumber = requestLine.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence;
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG = requestLine.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG;
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription = requestLine.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription;
                  break;
                }

                // Inventory ranks 1, the first named supplier 2 and all others 3. Here the
                // supplier was just set to inventory, so the rank is 1.
                quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier == "SYDAVAN Inventory" ? 1 : quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier == "CAT" ? 2 : 3;
                quoteItem.surfaceId = surfaceItem.surfaceId;
                quoteItem.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteItems), quoteItem, Constants.PUBL_PREFIX);
              }
            }

            var priceListRows = new DataTable();

            //fetch the supplier price list items for the requested part numbers
            if (!priceListCriteria.IsEmpty())
            {
              // The query runs once for each surface with this name, and the last result is kept.
              foreach (var surfaceRow in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurface), "name", "SupplierPricelistParts", "", "pal_"))
              {
                oSurface priceListSurface = (oSurface)surfaceRow;

                // The first half takes rows of the two suppliers in the IN list and maps each
                // price list number to its master through the alternates join. Rows that share
                // supplier, master, brand, condition, currency, lead time, alternate numbers, note
                // and availability are ranked by sales price, highest first, and only rank 1 is
                // kept. The second half takes every current row of all other suppliers. UNION
                // drops rows that are exactly the same.
                priceListRows = xData.GetCustomTypedTable("select " +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName, \r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber, \r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice \r\n" +
"from (\r\n" +
  "select\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName, \r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber,\r\n" +
  "ISNULL(m.PartsAlternates_PartsAlternates_PartsMasterPartNumber, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber) as alternateMaster,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice, \r\n" +
  "ROW_NUMBER() OVER (PARTITION BY \r\n" +
    "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName,  \r\n" +
    "ISNULL(m.PartsAlternates_PartsAlternates_PartsMasterPartNumber, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber), \r\n" +
    "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand, \r\n" +
    "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition, \r\n" +
    "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency, \r\n" +
    "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime, \r\n" +
    "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, \r\n" +
    "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote, \r\n" +
    "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability  \r\n" +
  "ORDER BY SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice DESC) priceRank \r\n" +
     "from publ_SupplierPricelistParts p  \r\n" +
     "left outer join publ_PartsAlternates m on m.PartsAlternates_PartsAlternates_AlternatePartNumber = p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber  " +
     "where " +
     "p.isActive = 1 " +
     "and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current' " +
     "and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName IN ('CAT', 'SURPLUS WAREHOUSE') " +
     "and " + priceListCriteria + "\r\n" +
     ") t  where t.priceRank = 1 " +

" union " +

  "select SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote,\r\n" +
  "SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice\r\n" +
" from publ_SupplierPricelistParts p\r\n" +
" where " + priceListCriteria + " " +
" and p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current'" +
" and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName NOT IN ('CAT', 'SURPLUS WAREHOUSE')");

              }
            }

            // Each price list row becomes at most one quote item.
            if (priceListRows != null)
            {
              //build the quote item
              foreach (DataRow priceRow in priceListRows.Rows)
              {
                var saveItem = true;
                // The request line below is matched on the price list's alternate numbers field when
                // it has a value, and the part number otherwise.
                var requestPartNumber = priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers"].ToString();
                if (requestPartNumber.IsEmpty())
                {
                  requestPartNumber = priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
                }
                
                // The six criteria name the fields that make a supplier item a duplicate. Only the
                // first two are passed to the query.
                var duplicateCriteria = new string[]{ 
                  nameof(oQuoteItems.isActive),
                  nameof(oQuoteItems.ParentSurfaceItemId),
                  nameof(oQuoteItems.QuoteItems_QuoteItems_QuoteItemsPartNumber),
                  nameof(oQuoteItems.QuoteItems_QuoteItems_QuoteItemsBrand),
                  nameof(oQuoteItems.QuoteItems_QuoteItems_QuoteItemsCondition),
                  nameof(oQuoteItems.QuoteItems_QuoteItems_QuoteItemsSupplier)
                };

                var duplicateValues = new string[] { 
                  "1",
                  quoteId.ToString(),
                  priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString(),
                  priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand"].ToString(),
                  priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition"].ToString(),
                  priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName"].ToString()
                };

                // An active item on this quote with the same part number, brand, condition and
                // supplier stops a second copy from being created. Only the first two criteria go to
                // the query; the text fields are compared here, since a comma in one would split
                // the comma-joined values.
                foreach (oQuoteItems existingItem in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oQuoteItems), duplicateCriteria[0] + "," + duplicateCriteria[1], duplicateValues[0] + "," + duplicateValues[1], "", Constants.PUBL_PREFIX))
                {
                  // The comparison ignores case, so "ABC" and "abc" count as the same part number.
                  if (string.Equals(existingItem.QuoteItems_QuoteItems_QuoteItemsPartNumber, duplicateValues[2], StringComparison.OrdinalIgnoreCase)
                    && string.Equals(existingItem.QuoteItems_QuoteItems_QuoteItemsBrand, duplicateValues[3], StringComparison.OrdinalIgnoreCase)
                    && string.Equals(existingItem.QuoteItems_QuoteItems_QuoteItemsCondition, duplicateValues[4], StringComparison.OrdinalIgnoreCase)
                    && string.Equals(existingItem.QuoteItems_QuoteItems_QuoteItemsSupplier, duplicateValues[5], StringComparison.OrdinalIgnoreCase))
                  {
                    saveItem = false;
                  }
                }

                if (saveItem)
                {
                  var surfaceItem = new oSurfaceItem();
                  surfaceItem.createdBy = user.recId;
                  surfaceItem.dateCreated = DateTime.Now;
                  surfaceItem.isActive = true;
                  surfaceItem.surfaceId = 3058; //expected surface id for quote items;
                  // Supplier items get a surface item with the same fixed quote item surface id as
                  // stock items.
                  surfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_");

                  var quoteItem = new oQuoteItems();
                  quoteItem.isActive = true;
                  quoteItem.itemID = surfaceItem.recId;
                  quoteItem.ParentSurfaceItemId = quoteId;
                  quoteItem.QuoteItems_QuoteItems_InventoryItemsUniqueNumber = ""; //does not matter for supplier items.
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsBinLocation = "";
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsBrand = priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand"].ToString();
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsCategory = "";
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsCondition = priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition"].ToString();

                  decimal costPrice = 0;
                  // The supplier's sales price is taken as the quote item's cost, or 0 when it
                  // won't parse.
                  decimal.TryParse(priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice"].ToString(), out costPrice);

                  var currency = priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency"].ToString();

                  // A cost in a currency other than ZAR is multiplied by the buy rate, so 10 at a
                  // rate of 18.5 becomes 185. If no rate row is found or the rate won't parse, the
                  // cost stays in the supplier's currency.
                  if ((currency != "") && (currency != "ZAR"))
                  {
                    var exchangeSurfaceId = 3060; //exchange rate;
                    // The rate is read from the first row of the fixed exchange rate surface whose
                    // currency matches.
                    var exchangeRates = xData.GetSurfaceQueryDataPaged(exchangeSurfaceId, 0, 1, "", "", user.recId, 0, "ExchangeRateManagement_ExchangeRateManagement_ForexCurrency = '" + currency.Replace("'", "''") + "'", true);

                    if (!utils.IsNull(exchangeRates) && exchangeRates.Rows.Count > 0)
                    {
                      decimal rate = 0;
                      if (decimal.TryParse(exchangeRates.Rows[0]["ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate"].ToString(), out rate))
                      {
                        costPrice = costPrice * rate;
                      }
                    }
                  }

                  quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice = costPrice;

                  quoteItem.QuoteItems_QuoteItems_QuoteItemsLeadTime = priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime"].ToString();
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsMargin = quoteDefaultMargin;
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsMinorCode = ""; //does not matter for supplier items.

                  // The price list number, not the alternate numbers field, is stored as the
                  // item's part number. This is also the value the duplicate check compares.
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber = priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();

                  var quantityAvailable = 0;
                  // Availability that won't parse becomes 0.
                  Int32.TryParse(priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability"].ToString(), out quantityAvailable);

                  quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = quantityAvailable;

                  quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0; //no longer select by default

                  decimal marginDivisor = decimal.One - quoteDefaultMargin / 100M;

                  // Same margin formula as for stock items, applied to the cost after conversion.
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice = marginDivisor == 0 ? 0 : (quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice / marginDivisor);
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsSubcategory = ""; //does not matter for supplier items.
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier = priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName"].ToString();
                  // The price list note is stored in the warehouse location field.
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = priceRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote"].ToString();
                  // The source currency code is kept even after the cost has been converted. The
                  // supplier query below groups these codes per supplier to choose the buyout
                  // exchange rate.
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = currency;

                  // Supplier items also take their master number from the request line. Stock
                  // items got theirs from the inventory row above.
                  string requestLineSql = "select * from publ_QuoteRequestItems where ParentSurfaceItemId = " + quoteId + " and isActive = 1 \r\n" +
                                             "and (\r\n" +
                                             "  QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = '" + quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber.Replace("'", "''") + "' \r\n" +
                                             "  or QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = '" + requestPartNumber.Replace("'", "''") + "'\r\n" +
                                             ")";

                  // The first matching request line by sequence gives the item its sequence,
                  // weight, description and master number. If none matches, these are left unset.
                  foreach (oQuoteRequestItems requestLine in xData.GetCustomCollection(Constants.RECID, typeof(oQuoteRequestItems), requestLineSql, "QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence", Constants.PUBL_PREFIX))
                  {
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsSequenceNumber = requestLine.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG = requestLine.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription = requestLine.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription;
                    quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber = requestLine.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber;
                    break;
                  }

                  // Supplier items rank 2 for the first named supplier and 3 for all others.
                  quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier == "SYDAVAN Inventory" ? 1 : quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier == "CAT" ? 2 : 3;
                  quoteItem.surfaceId = surfaceItem.surfaceId;
                  quoteItem.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteItems), quoteItem, Constants.PUBL_PREFIX);
                }
              }
            }

            //fetch all the suppliers that were involved in the quote
            var quoteSuppliers = xData.GetCustomTypedTable("\r\n" +
              "				select \r\n" +
              "					MAX(QuoteItems_QuoteItems_QuoteItemsSupplierCurrency) as QuoteItems_QuoteItems_QuoteItemsSupplierCurrency, \r\n" +
              "					QuoteItems_QuoteItems_QuoteItemsSupplier \r\n" +
              "				from publ_QuoteItems \r\n" +
              "				where isActive = 1 \r\n" +
              "					and QuoteItems_QuoteItems_QuoteItemsSupplier <> 'SYDAVAN Inventory' \r\n" +
              "					and ParentSurfaceItemId = " + quoteId + " \r\n" +
              "				group by QuoteItems_QuoteItems_QuoteItemsSupplier ");

            // The loop covers every supplier other than inventory that has an active item on this
            // quote, counting items from earlier runs. MAX picks one currency code per supplier
            // when its items carry several.
            if ((quoteSuppliers != null) && (quoteSuppliers.Rows.Count > 0))
            {
              foreach (DataRow supplierRow in quoteSuppliers.Rows)
              {
                var supplierTradingName = supplierRow["QuoteItems_QuoteItems_QuoteItemsSupplier"].ToString();
                var currency = supplierRow["QuoteItems_QuoteItems_QuoteItemsSupplierCurrency"].ToString();
                // Suppliers are looked up by trading name in the qt_Suppliers table.
                var supplierSql = "SELECT * FROM dbo.qt_Suppliers WHERE SupplierDetails_SupplierDetails_SupplierTradingName = '" + supplierTradingName.Replace("'", "''") + "'";

                // These stay empty when no supplier row has this trading name.
                var contactPerson = "";
                var supplierEmail = "";
                var supplierTelephone = "";

                var supplierVAT = "";
                var supplierCurrency = "";
                var supplierDiscount = "";
                var supplierLeadtime = "";

                // If several supplier rows share the name, the details come from the last one,
                // while contacts from all of them are collected.
                foreach (oSuppliers supplier in xData.GetCustomCollection(Constants.RECID, typeof(oSuppliers), supplierSql, "", Constants.PUBL_PREFIX))
                {
                  // Child rows under the fixed surface id are joined as "Name Surname, Name
                  // Surname".
                  foreach (DataRow contactRow in xData.GetChildSurfaceQueryData(3038, supplier.itemID, user.recId).Rows)
                  {

                    if (contactPerson == "")
                    {
                      contactPerson = contactRow["ContactDetails_ContactDetails_ContactName"].ToString() + " " + contactRow["ContactDetails_ContactDetails_ContactSurname"].ToString();
                    }
                    else
                    {
                      contactPerson = contactPerson + ", " + contactRow["ContactDetails_ContactDetails_ContactName"].ToString() + " " + contactRow["ContactDetails_ContactDetails_ContactSurname"].ToString();
                    }
                  }

                  supplierEmail = supplier.SupplierDetails_SupplierDetails_SupplierPrimaryEmail;
                  supplierTelephone = supplier.SupplierDetails_SupplierDetails_SupplierTelephone;
                  supplierVAT = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRate;
                  supplierCurrency = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency;
                  supplierDiscount = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount;
                  supplierLeadtime = supplier.SupplierDetails_SupplierDetails_SupplierDefaultLeadtime;
                }

                // The rate stays 0 for ZAR, for an empty currency, or when no rate is found. A
                // rate of 0 later gives forex prices of 0.
                decimal exchangeRate = 0;

                if (!currency.IsEmpty() && (currency != "ZAR"))
                {
                  var exchangeSurfaceId = 3060; //exchange rate;
                  var exchangeRates = xData.GetSurfaceQueryDataPaged(exchangeSurfaceId, 0, 1, "", "", user.recId, 0, "ExchangeRateManagement_ExchangeRateManagement_ForexCurrency = '" + currency.Replace("'", "''") + "'", true);

                  if (!utils.IsNull(exchangeRates) && exchangeRates.Rows.Count > 0)
                  {
                    decimal.TryParse(exchangeRates.Rows[0]["ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate"].ToString(), out exchangeRate);
                  }
                }

                var buyoutSupplier = new oQuoteBuyoutSuppliers();
                // An existing buyout supplier is matched by trading name, ignoring case, and the
                // last match is kept. A stored one is reused without its details being refreshed.
                foreach (oQuoteBuyoutSuppliers storedSupplier in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oQuoteBuyoutSuppliers), "ParentSurfaceItemId", quoteId.ToString(), "", Constants.PUBL_PREFIX).Cast<oQuoteBuyoutSuppliers>()
                  .Where(p => string.Equals(p.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName, supplierTradingName, StringComparison.OrdinalIgnoreCase)))
                {
                  buyoutSupplier = storedSupplier;
                }

                // A missing buyout supplier is created with the contact, financial and rate
                // details gathered above.
                if (buyoutSupplier.recId == 0)
                {
                  //new
                  var surfaceItem = new oSurfaceItem();
                  surfaceItem.createdBy = user.recId;
                  surfaceItem.dateCreated = DateTime.Now;
                  surfaceItem.isActive = true;
                  surfaceItem.isDeleted = false;
                  surfaceItem.surfaceId = 3061;
                  surfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_");

                  buyoutSupplier.isActive = true;
                  buyoutSupplier.itemID = surfaceItem.recId;
                  buyoutSupplier.ParentSurfaceItemId = quoteId;
                  buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName = supplierTradingName;
                  buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierTelephone = supplierTelephone;
                  buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierEmail = supplierEmail;
                  buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson = contactPerson;

                  decimal supplierBuyoutVAT = 0;
                  // VAT text that won't parse becomes 0.
                  decimal.TryParse(supplierVAT, out supplierBuyoutVAT);
                  buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierVATRate = supplierBuyoutVAT;

                  buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency = supplierCurrency;
                  buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate = exchangeRate;

                  buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount = supplierDiscount;
                  buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime = supplierLeadtime;
                  buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType = (int)QuoteBuyoutSuppliersQuoteBuyoutQuoteType.Normal;

                  decimal freightCost = 0;
                  // Freight rows for this supplier are read from the "qt_" tables by trading name,
                  // and the last match sets the value.
                  foreach (oFreightManagement freightRow in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oFreightManagement), "", "", "", "qt_").Cast<oFreightManagement>()
                    .Where(p => string.Equals(p.FreightManagement_FreightManagement_SupplierTradingName, supplierTradingName, StringComparison.OrdinalIgnoreCase)))
                  {
                    freightCost = Convert.ToDecimal(freightRow.FreightManagement_FreightManagement_Freight);
                  }

                  // The supplier's freight value is applied below as a percentage of each item's
                  // cost.
                  buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight = freightCost;
                  buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty = 0;

                  buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus = (int)QuoteBuyoutSuppliersQuoteBuyoutSupplierStatus.New;

                  buyoutSupplier.surfaceId = surfaceItem.surfaceId;
                  buyoutSupplier.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteBuyoutSuppliers), buyoutSupplier, Constants.PUBL_PREFIX);
                }

                //apply quote items to buyout items for related supplier id (fetch each item)
                // Names are compared here, not in the criteria, since a comma in one would split the
                // comma-joined values.
                var itemsToWriteBuyout = xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oQuoteItems), nameof(oQuoteItems.isActive) + ",ParentSurfaceItemId", "1," + quoteId, "", Constants.PUBL_PREFIX).Cast<oQuoteItems>()
                  .Where(p => string.Equals(p.QuoteItems_QuoteItems_QuoteItemsSupplier, supplierTradingName, StringComparison.OrdinalIgnoreCase)).ToList();

                // A supplier with quote items gets one buyout item per master number taken from
                // them. Otherwise its buyout items are built from the request lines as an empty
                // template.
                if ((itemsToWriteBuyout != null)  && (itemsToWriteBuyout.Count > 0))
                {
                  foreach (oQuoteItems quoteItem in itemsToWriteBuyout)
                  {
                    var buyoutItem = new oQuoteBuyoutItems();

                    // An existing buyout item under this supplier with the same master number,
                    // ignoring case, is left untouched.
                    foreach (oQuoteBuyoutItems storedBuyoutItem in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oQuoteBuyoutItems), "ParentSurfaceItemId", buyoutSupplier.itemID.ToString(), "", Constants.PUBL_PREFIX).Cast<oQuoteBuyoutItems>()
                      .Where(p => string.Equals(p.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber, quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber, StringComparison.OrdinalIgnoreCase)))
                    {
                      buyoutItem = storedBuyoutItem;
                    }

                    // The pricing below runs only when a buyout item is new, so running again does
                    // not add freight twice to the same quote item.
                    if (buyoutItem.recId == 0)
                    {
                      //new
                      var surfaceItem = new oSurfaceItem();
                      surfaceItem.createdBy = user.recId;
                      surfaceItem.dateCreated = DateTime.Now;
                      surfaceItem.isActive = true;
                      surfaceItem.isDeleted = false;
                      surfaceItem.surfaceId = 3059;
                      surfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_");

                      buyoutItem.isActive = true;
                      buyoutItem.itemID = surfaceItem.recId;
                      buyoutItem.ParentSurfaceItemId = buyoutSupplier.itemID;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = quoteItem.QuoteItems_QuoteItems_QuoteItemsBrand;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = quoteItem.QuoteItems_QuoteItems_QuoteItemsCondition;
                      
                      decimal costPrice = quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice;
                      decimal forexPrice = 0;

                      if (exchangeRate != 0)
                      {
                        // The local cost is turned back into the supplier's currency. A cost of
                        // 185 at a rate of 18.5 gives 10, and a rate of 0 leaves the forex price
                        // at 0.
                        forexPrice = costPrice / exchangeRate;
                      } 

                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = costPrice;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = forexPrice; 
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription;

                      decimal discount = 0;
                      // The supplier's default discount is parsed as a number, or 0, and below it
                      // is subtracted as an amount rather than as a percentage.
                      decimal.TryParse(supplierDiscount, out discount);

                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = discount;

                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = 0;

                      // With freight 5 and a cost of 200, the freight cost is 5/100 × 200 = 10.
                      decimal costFreight = (buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight / 100M) * costPrice;

                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = costFreight; 
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = supplierLeadtime;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable;
                      // The required quantity copies the item's selected quantity, which is 0 for
                      // items this method just created.
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected;
                      // With a cost of 200, freight of 10 and a discount of 3, the total is 207.
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = costPrice + costFreight - discount;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = quoteItem.QuoteItems_QuoteItems_QuoteItemsSequenceNumber;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;
                      buyoutItem.surfaceId = surfaceItem.surfaceId;
                      buyoutItem.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteBuyoutItems), buyoutItem, Constants.PUBL_PREFIX);

                      // The quote item's cost becomes the buyout total and its selling price is
                      // worked out again. 207 at a margin of 20 gives 258.75.
                      quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice = costPrice + costFreight - discount;
                      decimal marginDivisor = decimal.One - quoteDefaultMargin / 100M;
                      quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice = marginDivisor == 0 ? 0 : (quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice / marginDivisor);


                      // The quote item is updated in place with its new cost and selling price.
                      xData.UpdateTyped(Constants.RECID, quoteItem.recId.ToString(), typeof(oQuoteItems), quoteItem, Constants.PUBL_PREFIX);

                    }
                  }
                }
                else
                {
                  //buyout items template is created but empty.
                  var sqlOldBuyoutDetails = "\r\n" +
              "				;WITH cte AS (\r\n" +
              "					SELECT *,\r\n" +
              "						ROW_NUMBER() OVER(PARTITION BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber \r\n" +
              "						ORDER BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber DESC, QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence ASC) AS rn \r\n" +
              "					FROM publ_QuoteRequestItems\r\n" +
              "					WHERE isActive = 1 \r\n" +
              "						AND ParentSurfaceItemId = " + quoteId + "\r\n" +
              "				)\r\n" +
              "				SELECT  QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber \r\n" +
              "						,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber \r\n" +
              "						,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription \r\n" +
              "						,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG \r\n" +
              "						,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence \r\n" +
              "						,SUM(QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired) AS QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired \r\n" +
              "				FROM cte \r\n" +
              "				WHERE rn = 1 \r\n" +
              "				GROUP BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber \r\n" +
              "						,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber \r\n" +
              "						,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription \r\n" +
              "						,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG \r\n" +
              "						,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence \r\n" +
              "				ORDER BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber ";


                  // The query keeps, for each master number, the active request line with the
                  // lowest sequence, and returns its fields and its required quantity, ordered by
                  // master number.
                  var oldBuyoutDetails = xData.GetCustomTypedTable(sqlOldBuyoutDetails);

                  // A template item is created for each master number not already under this
                  // supplier. It has no prices, its cost and freight are 0, and the supplier's
                  // discount and lead time are filled in.
                  foreach (DataRow requestRow in oldBuyoutDetails.Rows)
                  {
                    var buyoutItem = new oQuoteBuyoutItems();

                    foreach (oQuoteBuyoutItems storedBuyoutItem in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oQuoteBuyoutItems), "ParentSurfaceItemId", buyoutSupplier.itemID.ToString(), "", Constants.PUBL_PREFIX).Cast<oQuoteBuyoutItems>()
                      .Where(p => string.Equals(p.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber, requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString(), StringComparison.OrdinalIgnoreCase)))
                    {
                      buyoutItem = storedBuyoutItem;
                    }

                    if (buyoutItem.recId == 0)
                    {
                      //new
                      var surfaceItem = new oSurfaceItem();
                      surfaceItem.createdBy = user.recId;
                      surfaceItem.dateCreated = DateTime.Now;
                      surfaceItem.isActive = true;
                      surfaceItem.isDeleted = false;
                      surfaceItem.surfaceId = 3059;
                      surfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_");

                      buyoutItem.isActive = true;
                      buyoutItem.itemID = surfaceItem.recId;
                      buyoutItem.ParentSurfaceItemId = buyoutSupplier.itemID;
                      // The template takes its master number, part number, description, weight and
                      // sequence from the request line.
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString();
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = "";
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = "";
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = 0;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = 0;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription"].ToString();

                      decimal discount = 0;
                      decimal.TryParse(supplierDiscount, out discount);

                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = discount;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = 0;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = 0;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = supplierLeadtime;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber"].ToString();
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = 0;
                      int quantityRequired = 0;
                      // Quantity, weight and sequence values that won't parse fall back to 0.
                      Int32.TryParse(requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired"].ToString(), out quantityRequired);
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = quantityRequired;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = 0;

                      decimal weightKG = 0;
                      decimal.TryParse(requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG"].ToString(), out weightKG);

                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = weightKG;

                      int itemSequence = 0;
                      Int32.TryParse(requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence"].ToString(), out itemSequence);

                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = itemSequence;
                      buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;
                      buyoutItem.surfaceId = surfaceItem.surfaceId;
                      buyoutItem.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteBuyoutItems), buyoutItem, Constants.PUBL_PREFIX);
                    }
                  }
                }
              }
            }

            // The result is 0 whatever was created or updated above.
            return 0;
        }
    }
}
