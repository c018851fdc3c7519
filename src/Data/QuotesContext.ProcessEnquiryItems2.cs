using WELSAVO.Custom.Entities;
using framework_business;
using framework_library;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reflection;
using System.Text;
namespace WELSAVO.Custom.Data
{
    public partial class QuotesContext: DbContext
	{
		/// <summary>
		/// Builds a quote from its enquiry lines in order. It matches each part, creates or updates
		/// request lines, and adds stock and supplier offers with margin prices. Then it sets up
		/// buyout suppliers and items. Each step saves as it goes.
		/// </summary>
		public void Quotes_ProcessEnquiryItems2(int userId, int quoteId)
		{
			try
			{
				var quote = Quotes.SingleOrDefault(p => p.itemID == quoteId);
				var masterEnquiryNumbers = "";
				var masterAlternateEnquiryNumbers = "";
				var enquiryNumbers = "";

				// Materialised with ToList so the loop's SaveChanges calls do not overlap an open
				// query. Active lines are processed in sequence order.
				foreach (var item in vQuoteEnquiryItems.Where(p => p.ParentSurfaceItemId == quoteId && p.isActive.Value).OrderBy(p => p.QuoteEnquiryItems_QuoteEnquiryItems_Sequence).ToList())
				{
					// A missing sequence or quantity counts as 0.
					int sequence = item.QuoteEnquiryItems_QuoteEnquiryItems_Sequence ?? 0;
					string enquiryPartNumber = (item.QuoteEnquiryItems_QuoteEnquiryItems_PartNumber ?? "").Trim();
					int qty = item.QuoteEnquiryItems_QuoteEnquiryItems_Quantity ?? 0;
					string masterNumber = "";
					string requestPartNumber = "";
					string requestDescription = "";
					string requestAddDescription = "";
					decimal requestWeight = 0;

					// A blank part number skips matching and leaves the master and request numbers
					// empty, so nothing is added to the lookup lists for this line.
					if (enquiryPartNumber != "")
					{
						//CHECK IF PART ALREADY IN MASTER LIST (ACTIVE RECORD)
						var pm = PartsMasters.FirstOrDefault(p => p.isActive.Value && p.PartsMaster_PartsMasterDetails_PartsMasterPartNumber == enquiryPartNumber);
						if (!utils.IsNull(pm))
						{
							masterNumber = pm.PartsMaster_PartsMasterDetails_PartsMasterPartNumber;
							requestPartNumber = masterNumber;
							requestDescription = pm.PartsMaster_PartsMasterDetails_PartsMasterDescription;
							requestAddDescription = pm.PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription;
							requestWeight = pm.PartsMaster_PartsMasterDetails_PartsMasterWeightKG ?? 0;
						}
						else
						{
							//CHECK IF PART ALREADY IN ALTERNATE NUMBER LIST AND USED IN REQUEST
							var pa = PartsAlternates.FirstOrDefault(p => p.PartsAlternates_PartsAlternates_AlternatePartNumber == enquiryPartNumber && p.ParentSurfaceItemId != 0 && p.isActive.Value);
							// Only alternates attached to a master record (ParentSurfaceItemId not
							// 0) count. If no active master is found, description and weight stay
							// empty.
							if (!utils.IsNull(pa))
							{
								requestPartNumber = pa.PartsAlternates_PartsAlternates_AlternatePartNumber;
								masterNumber = pa.PartsAlternates_PartsAlternates_PartsMasterPartNumber;

								var pm2 = PartsMasters.FirstOrDefault(p => p.isActive.Value && p.PartsMaster_PartsMasterDetails_PartsMasterPartNumber == masterNumber);
								if (!utils.IsNull(pm2))
								{
									requestDescription = pm2.PartsMaster_PartsMasterDetails_PartsMasterDescription;
									requestAddDescription = pm2.PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription;
									requestWeight = pm2.PartsMaster_PartsMasterDetails_PartsMasterWeightKG ?? 0;
								}
							}
							else
							{
								//CHECK IF PART ALREADY IN SUPPLIER PRICELIST - CATERPILLAR
								var ps = SupplierPricelistParts.FirstOrDefault(p => p.isActive.Value && p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName == "CAT" && p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus == "Current" && p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber == enquiryPartNumber);
								// A part found only on the current "CAT" list is registered as a
								// master with an alternate pointing at itself. Its master and
								// request numbers are equal, so it counts as a master match below.
								if (!utils.IsNull(ps))
								{
									requestPartNumber = enquiryPartNumber;
									masterNumber = ps.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber;
									requestDescription = ps.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription;
									requestAddDescription = ps.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription;
									requestWeight = ps.SupplierPricelistParts_SupplierPricelistParts_WeightKG ?? 0;

									var newMaster = new PartsMaster()
									{
										isActive = true,
										PartsMaster_PartsMasterAlternates_AlternatePartNumbers = ps.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers,
										PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription = ps.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription,
										PartsMaster_PartsMasterDetails_PartsMasterDescription = ps.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription,
										PartsMaster_PartsMasterDetails_PartsMasterItemVetted = Convert.ToInt32(WELSAVOComboEnquiryItemVetted.Yes),
										PartsMaster_PartsMasterDetails_PartsMasterPartNumber = ps.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber,
										PartsMaster_PartsMasterDetails_MasterNumber = ps.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber,
										PartsMaster_PartsMasterDetails_PartsMasterWeightKG = ps.SupplierPricelistParts_SupplierPricelistParts_WeightKG ?? 0,
										PartsMaster_PartsMasterDetails_PartsMasterWeightLBS = ps.SupplierPricelistParts_SupplierPricelistParts_WeightLBS ?? 0
									};
									// The CEP number is taken before the alternate is built so
									// that both records carry the same value.
									newMaster.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber = PartsMasters_GetNextCEPNumber();

									var newAlt = new PartsAlternate()
									{
										isActive = true,
										PartsAlternates_PartsAlternates_PartsMasterCEPNumber = newMaster.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber,
										PartsAlternates_PartsAlternates_AlternatePartNumber = newMaster.PartsMaster_PartsMasterDetails_MasterNumber,
										PartsAlternates_PartsAlternates_PartsMasterPartNumber = newMaster.PartsMaster_PartsMasterDetails_MasterNumber,
									};

									PartsMasters.Add(newMaster);
									SaveChanges(userId);
									newAlt.ParentSurfaceItemId = newMaster.itemID;
									PartsAlternates.Add(newAlt);
									SaveChanges(userId);
								}
								else
								{
									//ADD PART TO MASTER LIST AS A NEW RECORD
									requestPartNumber = enquiryPartNumber;
									masterNumber = enquiryPartNumber;
									// The placeholder marks the new master as needing a
									// description.
									requestDescription = "***Description Required***";
									requestAddDescription = "";

									var newMaster = new PartsMaster()
									{
										isActive = true,
										PartsMaster_PartsMasterDetails_PartsMasterCEPNumber = PartsMasters_GetNextCEPNumber(),
										PartsMaster_PartsMasterDetails_PartsMasterDescription = requestDescription,
										PartsMaster_PartsMasterDetails_PartsMasterItemVetted = Convert.ToInt32(WELSAVOComboEnquiryItemVetted.Yes),
										PartsMaster_PartsMasterDetails_MasterNumber = requestPartNumber,
										PartsMaster_PartsMasterDetails_PartsMasterPartNumber = requestPartNumber,

									};
									PartsMasters.Add(newMaster);
									// Saved on its own first so that newMaster.itemID is assigned
									// before the alternate takes it as its parent id.
									SaveChanges(userId);

									var newAlt = new PartsAlternate()
									{
										PartsAlternates_PartsAlternates_PartsMasterCEPNumber = newMaster.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber,
										PartsAlternates_PartsAlternates_AlternatePartNumber = newMaster.PartsMaster_PartsMasterDetails_MasterNumber,
										PartsAlternates_PartsAlternates_PartsMasterPartNumber = newMaster.PartsMaster_PartsMasterDetails_MasterNumber,
										isActive = true,
										ParentSurfaceItemId = newMaster.itemID
									};

									PartsAlternates.Add(newAlt);
									SaveChanges(userId);
								}
							}
						}
					}

					//APPEND MASTER NUMBERS
					if (requestPartNumber != "" && !enquiryNumbers.Contains("'" + requestPartNumber.Replace("'", "''") + "'"))
					{
						if (enquiryNumbers == "") enquiryNumbers = "'" + requestPartNumber.Replace("'", "''") + "'";
						else enquiryNumbers = enquiryNumbers + ",'" + requestPartNumber.Replace("'", "''") + "'";
					}

					// On an alternate match the master number is listed too, so supplier rows
					// priced under either number are found.
					if (requestPartNumber != "" && masterNumber != "" && masterNumber != requestPartNumber && !enquiryNumbers.Contains("'" + masterNumber.Replace("'", "''") + "'"))
					{
						if (enquiryNumbers == "") enquiryNumbers = "'" + masterNumber.Replace("'", "''") + "'";
						else enquiryNumbers = enquiryNumbers + ",'" + masterNumber.Replace("'", "''") + "'";
					}

					//CHECK IF REQUEST REQ ITEM PART EXISTS - IF YES, UPDATE, ELSE CREATE NEW
					var requestItem = QuoteRequestItems.FirstOrDefault(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence.Value == sequence) ?? new QuoteRequestItem { ParentSurfaceItemId = quoteId, QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence = sequence, QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = 0 };
					//IF ENQ QTY = 0 AND PART NUMBER IS BLANK. DELETE
					if (((requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0) && (enquiryPartNumber.IsEmpty() || qty == 0)) 
						|| (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == qty && requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber == (masterNumber.IsEmpty() ? enquiryPartNumber : requestPartNumber)))
					{
						//Delete
						if (requestItem.recId > 0 && ((requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0) && (enquiryPartNumber.IsEmpty() || qty == 0)))
						{
							QuoteRequestItems.Remove(requestItem);
							SaveChanges(userId);
						}
						// Lines skipped here never reach the master and alternate lists below, so
						// they are not searched in inventory again. Their part numbers are already
						// in enquiryNumbers, so supplier offers are still looked up, and the
						// existence check filters out repeats.
						continue;
					}

					// A line with no required quantity yet starts fresh, with all of qty
					// outstanding and nothing selected.
					if (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0)
					{
						requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = qty;
						requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = qty;
						requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 0;

					}
					else if ((requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected > 0 && requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber != (masterNumber.IsEmpty() ? enquiryPartNumber : requestPartNumber))
						|| (qty < requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected))
					{
						// newQty is the amount of selection to take back from quote items. If the
						// part changed, it is the whole old selection. Otherwise it is the old
						// selected minus the new qty: 5 selected with qty 3 releases 2.
						int newQty = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected ?? 0;

						// If the part changed, the line restarts with nothing selected and the
						// whole old selection is released. If the part is the same but qty
						// dropped, selected is capped at qty and nothing stays outstanding.
						if (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber != (masterNumber.IsEmpty() ? enquiryPartNumber : requestPartNumber))
						{
							requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = qty;
							requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = qty;
							requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 0;
						}
						else
						{
							newQty = (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected ?? 0) - qty;

							requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = 0;
							requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = qty;
							requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = qty;
						}

						//Change selected quantity in buyout
						foreach (var quoteItem in QuoteItems.Where(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && (p.QuoteItems_QuoteItems_QuoteItemsPartNumber == requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber || p.QuoteItems_QuoteItems_PartsMasterPartNumber == requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber)).OrderByDescending(p => p.itemID).ToList())
						{
							// Spends newQty across items until it reaches 0. Releasing 4 against
							// items selected 3 and then 5 takes the first to 0 with 1 left, then
							// takes the second to 4.
							if (newQty <= 0) break;
							if (quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected >= newQty)
							{
								quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected - newQty;
								newQty = 0;
							}
							else
							{
								newQty = newQty - (quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected ?? 0);
								quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;
							}
							SaveChanges(userId);
						}
					}
					else {
						// The selection is kept and outstanding is the rest: qty 10 with 4
						// selected leaves 6.
						requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = qty - requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected;
						requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = qty;
					}
					requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription = requestDescription;
					requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsAdditionalDescription = requestAddDescription;
					// "Not found" is stored whenever no master number was resolved, and the part
					// number then falls back to the enquiry text.
					requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = (masterNumber == "") ? "Not found" : masterNumber;
					requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = (masterNumber == "") ? enquiryPartNumber : requestPartNumber;
					requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG = requestWeight;

					// Only new lines are added, because loaded lines are already tracked by the
					// context.
					if (requestItem.recId == 0) QuoteRequestItems.Add(requestItem);
					SaveChanges(userId);

					//APPEND PART & MASTER NUMBERS
					if (masterNumber != "")
					{
						if (masterNumber == requestPartNumber)
						{
							//MASTER MATCH
							if (masterEnquiryNumbers == "") masterEnquiryNumbers = "'" + masterNumber.Replace("'", "''") + "'";
							else masterEnquiryNumbers = masterEnquiryNumbers + ",'" + masterNumber.Replace("'", "''") + "'";
						}
						else if (requestPartNumber != "")
						{
							//ALTERNATE MATCH
							if (masterAlternateEnquiryNumbers == "") masterAlternateEnquiryNumbers = "'" + requestPartNumber.Replace("'", "''") + "'";
							else masterAlternateEnquiryNumbers = masterAlternateEnquiryNumbers + ",'" + requestPartNumber.Replace("'", "''") + "'";
						}
					}
				}

				//CHECK INVENTORY DATA
				var margin = quote.QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultMargin.TryParseDecimal() ?? 0;
				var mainWhereClause = "";
				var subWhereClause = "";

				if (masterEnquiryNumbers != "")
				{
					mainWhereClause = " InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber in (" + masterEnquiryNumbers + ") ";
				}
				if (masterAlternateEnquiryNumbers != "")
				{
					mainWhereClause = (mainWhereClause == "") ? " InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber in (" + masterAlternateEnquiryNumbers + ") " : mainWhereClause + " or InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber in (" + masterAlternateEnquiryNumbers + ") ";
				}
				if (enquiryNumbers != "")
				{
					subWhereClause = " SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber in (" + enquiryNumbers + ") ";
				}
				//ENCLOSE WHERE STATEMENT IN BRACKETS
				if (mainWhereClause != "")
				{
					// The brackets keep the master and alternate tests together as one condition.
					mainWhereClause = " ( " + mainWhereClause + " ) ";
				}
				//INSERT ALL EXISTING PARTS IN CEP INVENTORY TABLE
				if (mainWhereClause != "")
				{
					// Each matching inventory row is added as a new stock quote item, costed at
					// its average cost, unless the quote already offered it before this run. The rows
					// are read with ToList first, so the loop's queries and saves run on no open reader.
					var offeredStock = QuoteItems.Where(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && p.QuoteItems_QuoteItems_QuoteItemsSupplier == "CEP Inventory").ToList();
					foreach (var item in Database.SqlQuery<InventoryItem>("select * from publ_InventoryItems where isActive = 1 and " + mainWhereClause).ToList())
					{
						if (offeredStock.Any(p => p.QuoteItems_QuoteItems_InventoryItemsUniqueNumber == item.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber
							&& p.QuoteItems_QuoteItems_PartsMasterPartNumber == item.InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber)) continue;
						// Selling price is cost / (1 - margin/100): cost 100 at margin 20 gives
						// 125. A margin of exactly 100 would divide by zero, so the price is set
						// to 0 instead.
						var quoteItemObj = new QuoteItem()
						{
							isActive = true,
							ParentSurfaceItemId = quoteId,
							QuoteItems_QuoteItems_InventoryItemsUniqueNumber = item.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber,
							QuoteItems_QuoteItems_PartsMasterPartNumber = item.InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber,
							QuoteItems_QuoteItems_QuoteItemsBinLocation = "",
							QuoteItems_QuoteItems_QuoteItemsBrand = item.InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsBrand,
							QuoteItems_QuoteItems_QuoteItemsCategory = item.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCategory,
							QuoteItems_QuoteItems_QuoteItemsCondition = item.InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsCondition,
							QuoteItems_QuoteItems_QuoteItemsCostPrice = item.InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost ?? 0,
							QuoteItems_QuoteItems_QuoteItemsLeadTime = "STOCK",
							QuoteItems_QuoteItems_QuoteItemsMargin = margin,
							QuoteItems_QuoteItems_QuoteItemsMinorCode = item.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsMinorCode,
							QuoteItems_QuoteItems_QuoteItemsPartNumber = (item.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber.IsEmpty()) ? item.InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber : item.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber,
							QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = item.InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalAvailable ?? 0,
							QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0,
							QuoteItems_QuoteItems_QuoteItemsSellingPrice = ((1 - (margin / 100)) == 0) ? 0 : (item.InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost ?? 0) / (1 - (margin / 100)),
							QuoteItems_QuoteItems_QuoteItemsSubcategory = item.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSubcategory,
							QuoteItems_QuoteItems_QuoteItemsSupplier = "CEP Inventory",
							QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = "ZAR",
							QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = ""
						};

						// The lowest-sequence active request line matching by master or part
						// number supplies sequence, weight and description. Without one, those
						// fields stay unset.
						var reqItem = QuoteRequestItems
							.Where(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && (p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber == quoteItemObj.QuoteItems_QuoteItems_PartsMasterPartNumber || p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber == quoteItemObj.QuoteItems_QuoteItems_QuoteItemsPartNumber))
							.OrderBy(p => p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence)
							.FirstOrDefault();
						if (!utils.IsNull(reqItem))
						{
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsSequenceNumber = reqItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence ?? 0;
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsWeightKG = reqItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG ?? 0;
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsDescription = reqItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription;
						}
						// Stock offers get supplier sequence 0; supplier offers get 1 to 3 further
						// down.
						quoteItemObj.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = 0;

						QuoteItems.Add(quoteItemObj);
						SaveChanges(userId);
					}
				}
				// Stays an empty table when there are no enquiry numbers, which skips the supplier
				// and buyout steps.
				DataTable db = new DataTable();
				if (subWhereClause != "")
				{
					// The query does not use the returned surface, so it is built and run once per
					// result and db keeps only the last table. With no result, db stays the empty
					// table created above.
					foreach (oSurface item in framework_business.xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "SupplierPricelistParts", "", "pal_", false))
					{
						StringBuilder stringBuilder = new StringBuilder();

						stringBuilder.AppendLine("select SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice  ");

						stringBuilder.AppendLine("from ( ");
						stringBuilder.AppendLine("     select SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName,  ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber, ");
						// alternateMaster maps a price-list number to its master through
						// PartsAlternates. It falls back to the number itself when no alternate
						// row matches.
						stringBuilder.AppendLine("     ISNULL(m.PartsAlternates_PartsAlternates_PartsMasterPartNumber, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber) as alternateMaster, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice,  ");
						// For "CAT" and "SURPLUS WAREHOUSE", rows are grouped by supplier, master
						// number and the offer fields. Only the highest sales price in each group
						// (priceRank 1) is kept.
						stringBuilder.AppendLine("     ROW_NUMBER() OVER (PARTITION BY  ");
						stringBuilder.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName,   ");
						stringBuilder.AppendLine("         ISNULL(m.PartsAlternates_PartsAlternates_PartsMasterPartNumber, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber),  ");
						stringBuilder.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand,  ");
						stringBuilder.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition,  ");
						stringBuilder.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency,  ");
						stringBuilder.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime,  ");
						stringBuilder.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers,  ");
						stringBuilder.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote,  ");
						stringBuilder.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability   ");
						stringBuilder.AppendLine("         ORDER BY SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice DESC) priceRank  ");
						stringBuilder.AppendLine("     from publ_SupplierPricelistParts p   ");
						stringBuilder.AppendLine("     left outer join publ_PartsAlternates m on m.PartsAlternates_PartsAlternates_AlternatePartNumber = p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber   ");
						stringBuilder.AppendLine("     where p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current'  ");
						stringBuilder.AppendLine("     and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName IN ('CAT', 'SURPLUS WAREHOUSE')  ");
						stringBuilder.AppendLine("     and   " + subWhereClause + " ");
						stringBuilder.AppendLine(") t   ");
						stringBuilder.AppendLine("where t.priceRank = 1  ");
						// UNION also drops rows that are identical in both halves.
						stringBuilder.AppendLine("union  ");

						// All other suppliers return every matching current row without ranking.
						stringBuilder.AppendLine("select SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote, ");
						stringBuilder.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice ");

						stringBuilder.AppendLine("from publ_SupplierPricelistParts p ");
						stringBuilder.AppendLine("where " + subWhereClause + "  ");
						stringBuilder.AppendLine("and p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current' ");
						stringBuilder.AppendLine("and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName NOT IN ('CAT', 'SURPLUS WAREHOUSE') ");

						db = xData.GetCustomTypedTable(stringBuilder.ToString(), false);
					}
				}

				if (!db.IsEmpty())
				{
					foreach (DataRow item in db.Rows)
					{
						// The duplicate key is supplier, brand, condition and the part number that
						// the offer is stored under.
						string partNumberCheck = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
						string brand = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand"].ToString();
						string condition = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition"].ToString();
						string supplier = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName"].ToString();

						if (!QuoteItems.Where(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && p.QuoteItems_QuoteItems_QuoteItemsPartNumber == partNumberCheck && p.QuoteItems_QuoteItems_QuoteItemsBrand == brand
							&& p.QuoteItems_QuoteItems_QuoteItemsCondition == condition && p.QuoteItems_QuoteItems_QuoteItemsSupplier == supplier).Any())
						{
							QuoteItem quoteItemObj = new QuoteItem();
							quoteItemObj.isActive = true;
							quoteItemObj.ParentSurfaceItemId = quoteId;
							quoteItemObj.QuoteItems_QuoteItems_InventoryItemsUniqueNumber = "";
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsBinLocation = "";
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsBrand = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand"].ToString();
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsCategory = "";
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsCondition = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition"].ToString();
							// An unparseable price becomes 0.
							var salesPrice = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice"].ToString().TryParseDecimal() ?? 0;
							var currency = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency"].ToString();
							// Non-ZAR prices are converted with the buy rate: 10 at a rate of 18.5
							// becomes 185. With no rate row or an unparseable rate, the price
							// stays in the supplier currency, while the currency is still
							// recorded.
							if (!currency.IsEmpty() && currency != "ZAR")
							{
								var exchange = ExhangeRates.FirstOrDefault(p => p.isActive.Value && p.ExchangeRateManagement_ExchangeRateManagement_ForexCurrency == currency);
								if (exchange != null)
								{
									var exchangeRateValue = exchange.ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate.TryParseDecimal();
									if (exchangeRateValue.HasValue)
									{
										salesPrice = salesPrice * exchangeRateValue.Value;
									}
								}
							}
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsCostPrice = salesPrice;
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsLeadTime = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime"].ToString();
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsMargin = margin;
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsMinorCode = "";
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsPartNumber = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability"].ToString().TryParseInt() ?? 0;
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;
							// Guards the division on the next line. The same test there yields 0
							// before dividing.
							var marginDecimal = (1 - (margin / 100)) == 0 ? 0 : 1 - (margin / 100);
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsSellingPrice = ((1 - (margin / 100)) == 0) ? 0 : (salesPrice / marginDecimal);
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsSubcategory = "";
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsSupplier = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName"].ToString();
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote"].ToString();
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = currency;

							// The request line is found by a master number equal to the offered
							// part, or by a part number equal to the alternate (else part) number.
							// The lowest sequence wins.
							string requestPartNumber = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers"].ToString();
							if (requestPartNumber.IsEmpty()) requestPartNumber = item["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();

							var reqItem = QuoteRequestItems
									.Where(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && (p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber == quoteItemObj.QuoteItems_QuoteItems_QuoteItemsPartNumber || p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber == requestPartNumber))
									.OrderBy(p => p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence.Value)
									.FirstOrDefault();

							if (!utils.IsNull(reqItem))
							{
								quoteItemObj.QuoteItems_QuoteItems_QuoteItemsSequenceNumber = reqItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence ?? 0;
								quoteItemObj.QuoteItems_QuoteItems_QuoteItemsWeightKG = reqItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG ?? 0;
								quoteItemObj.QuoteItems_QuoteItems_QuoteItemsDescription = reqItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription;
								// The master number copied here is the key that buyout items are
								// matched on below.
								quoteItemObj.QuoteItems_QuoteItems_PartsMasterPartNumber = reqItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber;
							}
							// Ranks offers: "CEP Inventory" is 1, "CAT" is 2 and any other
							// supplier is 3.
							quoteItemObj.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = (quoteItemObj.QuoteItems_QuoteItems_QuoteItemsSupplier == "CEP Inventory"? 1 : (quoteItemObj.QuoteItems_QuoteItems_QuoteItemsSupplier == "CAT" ? 2 : 3));

							QuoteItems.Add(quoteItemObj);
							SaveChanges(userId);
						}
					}

					//SETUP BUYOUT SUPPLIER TABLE + ITEMS
					var dt = xData.GetCustomTypedTable(string.Format(@"
						select 
							MAX(QuoteItems_QuoteItems_QuoteItemsSupplierCurrency) as QuoteItems_QuoteItems_QuoteItemsSupplierCurrency
							,QuoteItems_QuoteItems_QuoteItemsSupplier
						from publ_QuoteItems 
						where isActive = 1 
							and QuoteItems_QuoteItems_QuoteItemsSupplier <> 'CEP Inventory' 
							and ParentSurfaceItemId = {0}
						group by QuoteItems_QuoteItems_QuoteItemsSupplier", quoteId), false);

					if (dt != null && dt.Rows.Count > 0)
					{
						foreach (DataRow row in dt.Rows)
						{
							string supplierName = row["QuoteItems_QuoteItems_QuoteItemsSupplier"].ToString();
							string currency = row["QuoteItems_QuoteItems_QuoteItemsSupplierCurrency"].ToString();

							string contacts = "";
							string contactEmail = "";
							string contactPhone = "";
							string supplierVatRate = "";
							string supplierCurrency = "";
							string supplierDefaultDiscount = "";
							string supplierLeadtime = "";

							// The supplier is matched by a trading name equal to the quote item's
							// supplier text; one with no record gives empty details.
							var supplier = Suppliers.FirstOrDefault(p => p.SupplierDetails_SupplierDetails_SupplierTradingName == supplierName) ?? new Supplier();
							// Contacts store the parent id as text, hence ToString. Names are
							// joined as "Name Surname, Name Surname".
							contacts = Contacts.Where(p => p.isActive.Value && p.ParentSurfaceItemId == supplier.itemID.ToString()).AsEnumerable().Select(p => string.Format(@"{0} {1}", p.ContactDetails_ContactDetails_ContactName, p.ContactDetails_ContactDetails_ContactSurname)).ToArray().StringJoin(", ");
							contactEmail = supplier.SupplierDetails_SupplierDetails_SupplierPrimaryEmail;
							contactPhone = supplier.SupplierDetails_SupplierDetails_SupplierTelephone;
							supplierVatRate = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRate;
							supplierCurrency = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency;
							supplierDefaultDiscount = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount;
							supplierLeadtime = supplier.SupplierDetails_SupplierDetails_SupplierDefaultLeadtime;

							// Stays 0 for ZAR, a blank currency or a missing rate. Forex cost
							// prices are then left at 0 below.
							var exchangeRateValue = 0M;
							if (!currency.IsEmpty() && currency != "ZAR")
							{
								var exchange = ExhangeRates.FirstOrDefault(p => p.isActive.Value && p.ExchangeRateManagement_ExchangeRateManagement_ForexCurrency == currency);
								if (!utils.IsNull(exchange))
								{
									exchangeRateValue = exchange.ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate.TryParseDecimal() ?? 0;
								}
							}

							var suppObj = QuoteBuyoutSuppliers.FirstOrDefault(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && p.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName == supplierName) ?? new QuoteBuyoutSupplier();
							// An existing buyout supplier is reused unchanged. Contact details,
							// rates, freight and status are set only when it is created.
							if (suppObj.recId == 0)
							{
								suppObj.isActive = true;
								suppObj.ParentSurfaceItemId = quoteId;
								suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName = supplierName;
								suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierTelephone = contactPhone;
								suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierEmail = contactEmail;
								suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson = contacts;
								suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierVATRate = supplierVatRate.TryParseDecimal() ?? 0;
								suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency = supplierCurrency;
								suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate = exchangeRateValue;
								suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount = supplierDefaultDiscount;
								suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime = supplierLeadtime;
								suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType = Convert.ToInt32(QuoteBuyoutSuppliersQuoteBuyoutQuoteType.Normal);

								var freightRateValue = 0M;
								var freight = Freights.FirstOrDefault(p => p.isActive.Value && p.FreightManagement_FreightManagement_SupplierTradingName == supplierName);
								if (!utils.IsNull(freight))
								{
									freightRateValue = freight.FreightManagement_FreightManagement_Freight.TryParseDecimal() ?? 0;
								}
								suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight = freightRateValue;
								suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty = 0;
								suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus = Convert.ToInt32(QuoteBuyoutSuppliersQuoteBuyoutSupplierStatus.New);
								QuoteBuyoutSuppliers.Add(suppObj);
								// Saved before its items so that suppObj.itemID is available as
								// their parent id.
								SaveChanges(userId);
							}

							//MAIN BUYOUT ITEMS
							var items = QuoteItems.Where(p => p.ParentSurfaceItemId == quoteId && p.QuoteItems_QuoteItems_QuoteItemsSupplier == supplierName).ToList();
							if (items.Any())
							{
								foreach (var quoteItem in items)
								{
									// There is one buyout item per supplier and master number. An
									// existing one is left untouched, so the pricing below applies
									// only once.
									var buyoutItemObj = QuoteBuyoutItems.Where(p => p.isActive.Value && p.ParentSurfaceItemId == suppObj.itemID
										&& p.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber == quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber)
										.FirstOrDefault() ?? new QuoteBuyoutItem();

									if (buyoutItemObj.recId == 0)
									{
										buyoutItemObj.isActive = true;
										buyoutItemObj.ParentSurfaceItemId = suppObj.itemID;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = quoteItem.QuoteItems_QuoteItems_QuoteItemsBrand;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = quoteItem.QuoteItems_QuoteItems_QuoteItemsCondition;
										var costPriceZAR = quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice ?? 0;
										var costPriceFX = 0M;
										if (exchangeRateValue != 0)
										{
											// Forex cost is ZAR cost divided by the buy rate: 185
											// at 18.5 gives 10.
											costPriceFX = costPriceZAR / exchangeRateValue;
										}
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = costPriceZAR;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = costPriceFX;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription;
										decimal supplierDefaultDiscountDecimal = 0;
										decimal.TryParse(supplierDefaultDiscount, out supplierDefaultDiscountDecimal);
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = supplierDefaultDiscountDecimal;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = 0;

										// Freight is a percentage of the ZAR cost, and the default
										// discount is taken off as an amount. Cost 200 at freight
										// 5 gives 10; with discount 15 the total is 195.
										var freightCost = ((suppObj.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight ?? 0) / 100) * costPriceZAR;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = freightCost;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = supplierLeadtime;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = costPriceZAR + freightCost - supplierDefaultDiscountDecimal;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = quoteItem.QuoteItems_QuoteItems_QuoteItemsSequenceNumber;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;

										// The quote item takes the landed cost, and its selling
										// price is recomputed from it with the same margin rule.
										// Because this sits in the creation branch, it happens
										// once per buyout item.
										quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice = costPriceZAR + freightCost - supplierDefaultDiscountDecimal;

										var marg = (1 - (margin / 100)) == 0 ? 0 : 1 - (margin / 100);
										quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice = ((1 - (margin / 100)) == 0) ? 0 : ((quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice ?? 0) / marg);
										QuoteBuyoutItems.Add(buyoutItemObj);
										SaveChanges(userId);
									}
								}
							}
							else
							{
								// ROW_NUMBER ordered by sequence keeps the lowest-sequence active
								// request line for each master number. With one row left per
								// group, the SUM is that line's quantity.
								foreach (DataRow reqItem in xData.GetCustomTypedTable(@";WITH cte AS (
    SELECT *, 
            ROW_NUMBER() 
            OVER(PARTITION BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber 
            ORDER BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber DESC, QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence ASC) AS rn
    FROM 
    	publ_QuoteRequestItems
    WHERE
    	isActive = 1 AND ParentSurfaceItemId = " + quoteId + @" ) 
    
SELECT 
        QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber 
        , QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber 
        , QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription 
        , QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG 
        , QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence 
        , SUM
        (
        	QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired
        ) 
        	
        	AS QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired
        FROM 
        	cte 
        WHERE 
        	rn = 1 
        GROUP BY 
        	QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber 
        	,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber 
        	,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription
        	,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG
        	,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence
        ORDER BY 
        	QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber ", false).Rows)
								{
									var buyoutItemObj = QuoteBuyoutItems.FirstOrDefault(p => p.isActive.Value && p.ParentSurfaceItemId == suppObj.itemID
											&& p.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber == reqItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString()
									) ?? new QuoteBuyoutItem();

									if (buyoutItemObj.recId == 0)
									{
										buyoutItemObj.isActive = true;
										buyoutItemObj.ParentSurfaceItemId = suppObj.itemID;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = reqItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString();
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = "";
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = "";
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = 0;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = 0;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = reqItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription"].ToString();
										decimal supplierDefaultDiscountDecimal = 0;
										decimal.TryParse(supplierDefaultDiscount, out supplierDefaultDiscountDecimal);
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = supplierDefaultDiscountDecimal;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = 0;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = 0;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = supplierLeadtime;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = reqItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber"].ToString();
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = 0;
										int reqQtyReq = 0;
										// Unparseable values fall back to 0.
										int.TryParse(reqItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired"].ToString(), out reqQtyReq);
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = reqQtyReq;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = 0;
										decimal reqWeightKG = 0;
										decimal.TryParse(reqItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG"].ToString(), out reqWeightKG);
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = reqWeightKG;

										int reqSequence = 0;
										int.TryParse(reqItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence"].ToString(), out reqSequence);
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = reqSequence;
										buyoutItemObj.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;

										QuoteBuyoutItems.Add(buyoutItemObj);
										SaveChanges(userId);
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Failures go to the shared handler along with the current user, then on to the
				// caller.
				vUserShared su = Users.Find(userId);
				exception.HandleException("surface:", MethodBase.GetCurrentMethod().Name, ex, su, true);
				throw;
			}
		}
	}
}
