/*
 * Brings a quote's buying data up to date from its active enquiry lines. Each non-blank enquiry
 * part number is looked up in four places, stopping at the first that yields a result: the parts
 * master, then active alternates, then the current "CAT" supplier pricelist, and otherwise it
 * becomes a new placeholder master record. The quote request item with the same sequence is then
 * created, updated, deleted or left alone, and quote item selections are released when the
 * quantity falls below the selection or the part changes. Part numbers gathered along the way
 * become SQL IN lists that pull inventory stock and pricelist offers into new quote items priced
 * with the quote's default margin. When pricelist rows were found, each non-inventory supplier on
 * the quote also gets a buyout supplier record and buyout items. Each step is saved with
 * SaveChanges(userId) as it goes, so later steps read rows that earlier ones stored.
 */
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
		/// userId is passed to every SaveChanges call and to the error handler. quoteId selects the
		/// enquiry lines, request items, quote items and buyout suppliers that are read and
		/// written. The work runs in a fixed order: enquiry lines, then inventory, then pricelist,
		/// then buyout. The later stages look up request items by part or master number, so they
		/// depend on the rows saved by the enquiry loop.
		/// </summary>
		public void Quotes_ProcessEnquiryItems2(int userId, int quoteId)
		{
			// An exception from any stage leaves this block and reaches the catch at the end,
			// including one raised after some stages have already saved their changes.
			try
			{
				// SingleOrDefault gives null when no quote has this itemID, and throws if more
				// than one does. The quote is read again only for its default margin, after the
				// enquiry loop.
				var quote = Quotes.SingleOrDefault(p => p.itemID == quoteId);
				// masterEnquiryNumbers collects master numbers for lines where the resolved
				// request number is the master number itself. Each entry is wrapped in single
				// quotes and its own quotes are doubled, so O'R is stored as 'O''R'. Entries are
				// joined with commas, ready for an SQL IN list.
				var masterEnquiryNumbers = "";
				// masterAlternateEnquiryNumbers collects, in the same quoted form, request numbers
				// that differ from their master number. These come from the alternate-number
				// lookup.
				var masterAlternateEnquiryNumbers = "";
				// enquiryNumbers holds request numbers and master numbers without repeats. The
				// pricelist query uses it, and it is built earlier in the loop body than the other
				// two lists.
				var enquiryNumbers = "";

				// Materialised with ToList so the loop's SaveChanges calls do not overlap an open
				// query. Active lines are processed in sequence order.
				foreach (var enquiryItem in vQuoteEnquiryItems.Where(p => p.ParentSurfaceItemId == quoteId && p.isActive.Value).OrderBy(p => p.QuoteEnquiryItems_QuoteEnquiryItems_Sequence).ToList())
				{
					// A line with no sequence is treated as sequence 0. Sequence is the key used
					// to pair the line with its quote request item.
					int sequence = enquiryItem.QuoteEnquiryItems_QuoteEnquiryItems_Sequence ?? 0;
					// Null becomes "" and surrounding spaces are removed, so a part number of only
					// spaces counts as blank and skips every lookup below.
					string enquiryPartNumber = (enquiryItem.QuoteEnquiryItems_QuoteEnquiryItems_PartNumber ?? "").Trim();
					// A missing quantity is treated as 0. That feeds the delete rule further down.
					int qty = enquiryItem.QuoteEnquiryItems_QuoteEnquiryItems_Quantity ?? 0;
					// The lookups below fill these values. For a blank part number they all stay
					// empty or zero.
					string masterNumber = "";
					string requestPartNumber = "";
					string requestDescription = "";
					string requestAddDescription = "";
					decimal requestWeight = 0;

					// The branches are tried in order: active master row, active alternate row
					// with a nonzero parent, current "CAT" pricelist row, and finally a new
					// placeholder master. Each later one runs only when every earlier one found
					// nothing.
					if (enquiryPartNumber != "")
					{
						//CHECK IF PART ALREADY IN MASTER LIST (ACTIVE RECORD)
						var partsMaster = PartsMasters.FirstOrDefault(p => p.isActive.Value && p.PartsMaster_PartsMasterDetails_PartsMasterPartNumber == enquiryPartNumber);
						// On a master hit, the request number and master number are the same. The
						// line therefore counts as a master match when the lists are appended.
						if (!utils.IsNull(partsMaster))
						{
							// Description, additional description and weight all come from the
							// same master row. A null weight becomes 0.
							masterNumber = partsMaster.PartsMaster_PartsMasterDetails_PartsMasterPartNumber;
							requestPartNumber = masterNumber;
							requestDescription = partsMaster.PartsMaster_PartsMasterDetails_PartsMasterDescription;
							requestAddDescription = partsMaster.PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription;
							requestWeight = partsMaster.PartsMaster_PartsMasterDetails_PartsMasterWeightKG ?? 0;
						}
						else
						{
							//CHECK IF PART ALREADY IN ALTERNATE NUMBER LIST AND USED IN REQUEST
							var partsAlternate = PartsAlternates.FirstOrDefault(p => p.PartsAlternates_PartsAlternates_AlternatePartNumber == enquiryPartNumber && p.ParentSurfaceItemId != 0 && p.isActive.Value);
							// On an alternate hit, the request number keeps the enquiry's own
							// number, while the master number is the one the alternate points to.
							if (!utils.IsNull(partsAlternate))
							{
								requestPartNumber = partsAlternate.PartsAlternates_PartsAlternates_AlternatePartNumber;
								masterNumber = partsAlternate.PartsAlternates_PartsAlternates_PartsMasterPartNumber;

								// Details come from the active master row the alternate names. If
								// there is none, description stays empty and weight stays 0, but
								// masterNumber is still set from the alternate.
								var masterOfAlternate = PartsMasters.FirstOrDefault(p => p.isActive.Value && p.PartsMaster_PartsMasterDetails_PartsMasterPartNumber == masterNumber);
								if (!utils.IsNull(masterOfAlternate))
								{
									requestDescription = masterOfAlternate.PartsMaster_PartsMasterDetails_PartsMasterDescription;
									requestAddDescription = masterOfAlternate.PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription;
									requestWeight = masterOfAlternate.PartsMaster_PartsMasterDetails_PartsMasterWeightKG ?? 0;
								}
							}
							else
							{
								//CHECK IF PART ALREADY IN SUPPLIER PRICELIST - CATERPILLAR
								var pricelistPart = SupplierPricelistParts.FirstOrDefault(p => p.isActive.Value && p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName == "CAT" && p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus == "Current" && p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber == enquiryPartNumber);
								// A pricelist hit is copied into a new master record and a
								// matching alternate record. Because both are saved at once, a
								// later line in the same run with the same number is resolved by
								// the first lookup, the master check, instead of creating another
								// master.
								if (!utils.IsNull(pricelistPart))
								{
									requestPartNumber = enquiryPartNumber;
									// masterNumber equals the pricelist part number here, which
									// equals enquiryPartNumber. This line therefore counts as a
									// master match later.
									masterNumber = pricelistPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber;
									requestDescription = pricelistPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription;
									requestAddDescription = pricelistPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription;
									requestWeight = pricelistPart.SupplierPricelistParts_SupplierPricelistParts_WeightKG ?? 0;

									var newMaster = new PartsMaster()
									{
										isActive = true,
										PartsMaster_PartsMasterAlternates_AlternatePartNumbers = pricelistPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers,
										PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription = pricelistPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription,
										PartsMaster_PartsMasterDetails_PartsMasterDescription = pricelistPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription,
										PartsMaster_PartsMasterDetails_PartsMasterItemVetted = (int)WELSAVOComboEnquiryItemVetted.Yes,
										PartsMaster_PartsMasterDetails_PartsMasterPartNumber = pricelistPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber,
										PartsMaster_PartsMasterDetails_MasterNumber = pricelistPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber,
										PartsMaster_PartsMasterDetails_PartsMasterWeightKG = pricelistPart.SupplierPricelistParts_SupplierPricelistParts_WeightKG ?? 0,
										PartsMaster_PartsMasterDetails_PartsMasterWeightLBS = pricelistPart.SupplierPricelistParts_SupplierPricelistParts_WeightLBS ?? 0
									};
									// The alternate copies this CEP number, so the number has to
									// be set before newAlternate is built just below.
									newMaster.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber = PartsMasters_GetNextCEPNumber();

									// The alternate maps the master number to itself. Its parent
									// id is filled in only after the master has been saved.
									var newAlternate = new PartsAlternate()
									{
										isActive = true,
										PartsAlternates_PartsAlternates_PartsMasterCEPNumber = newMaster.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber,
										PartsAlternates_PartsAlternates_AlternatePartNumber = newMaster.PartsMaster_PartsMasterDetails_MasterNumber,
										PartsAlternates_PartsAlternates_PartsMasterPartNumber = newMaster.PartsMaster_PartsMasterDetails_MasterNumber,
									};

									// The master is saved first so that newMaster.itemID can be
									// read as the alternate's ParentSurfaceItemId. The alternate
									// is then added and saved in a second call.
									PartsMasters.Add(newMaster);
									SaveChanges(userId);
									newAlternate.ParentSurfaceItemId = newMaster.itemID;
									PartsAlternates.Add(newAlternate);
									SaveChanges(userId);
								}
								else
								{
									//ADD PART TO MASTER LIST AS A NEW RECORD
									requestPartNumber = enquiryPartNumber;
									// No source knows this part, so it becomes its own master and
									// request number. Weight stays 0 and the description is the
									// placeholder text below.
									masterNumber = enquiryPartNumber;
									requestDescription = "***Description Required***";
									requestAddDescription = "";

									// Unlike the pricelist branch, this master takes its CEP
									// number in the initializer. It sets no alternate numbers, no
									// additional description and no weights.
									var newMaster = new PartsMaster()
									{
										isActive = true,
										PartsMaster_PartsMasterDetails_PartsMasterCEPNumber = PartsMasters_GetNextCEPNumber(),
										PartsMaster_PartsMasterDetails_PartsMasterDescription = requestDescription,
										PartsMaster_PartsMasterDetails_PartsMasterItemVetted = (int)WELSAVOComboEnquiryItemVetted.Yes,
										PartsMaster_PartsMasterDetails_MasterNumber = requestPartNumber,
										PartsMaster_PartsMasterDetails_PartsMasterPartNumber = requestPartNumber,

									};
									// The master is saved before newAlternate is built, so the
									// initializer below can read newMaster.itemID.
									PartsMasters.Add(newMaster);
									SaveChanges(userId);

									var newAlternate = new PartsAlternate()
									{
										PartsAlternates_PartsAlternates_PartsMasterCEPNumber = newMaster.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber,
										PartsAlternates_PartsAlternates_AlternatePartNumber = newMaster.PartsMaster_PartsMasterDetails_MasterNumber,
										PartsAlternates_PartsAlternates_PartsMasterPartNumber = newMaster.PartsMaster_PartsMasterDetails_MasterNumber,
										isActive = true,
										ParentSurfaceItemId = newMaster.itemID
									};

									// After this save, a later line with the same number matches
									// the new master at the first lookup.
									PartsAlternates.Add(newAlternate);
									SaveChanges(userId);
								}
							}
						}
					}

					//APPEND MASTER NUMBERS
					if (requestPartNumber != "" && !enquiryNumbers.Contains("'" + requestPartNumber.Replace("'", "''") + "'"))
					{
						// Searching for the quoted form matches only whole entries. For example,
						// with "'123'" already present, request number 12 searches for "'12'",
						// finds nothing, and is appended to give "'123','12'".
						if (enquiryNumbers == "") enquiryNumbers = "'" + requestPartNumber.Replace("'", "''") + "'";
						else enquiryNumbers = enquiryNumbers + ",'" + requestPartNumber.Replace("'", "''") + "'";
					}

					// When an alternate resolved to a different master, both numbers are added, so
					// offers filed under either number are found. Enquiry X with master M gives
					// "'X','M'".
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
							// A stored request item (recId above 0) is removed only for the first
							// case: its required quantity is 0 and the enquiry has no part number
							// or a zero quantity. A request item that was never stored is simply
							// skipped.
							QuoteRequestItems.Remove(requestItem);
							SaveChanges(userId);
						}
						// Skipped lines, whether deleted or unchanged (same quantity and same
						// resolved part number), are not updated. They have already been added to
						// enquiryNumbers above, but they do not reach the master and alternate
						// lists at the end of the loop body, so the inventory step only sees their
						// numbers if another line supplies them.
						continue;
					}

					// A request item with no required quantity, whether new or stored at 0, starts
					// fresh. For example, qty 4 gives outstanding 4, required 4 and selected 0.
					if (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0)
					{
						// The else-if below runs when a positive selection exists and the resolved
						// part changed, or when the new quantity is below the selection. Any other
						// case falls to the final else.
						requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = qty;
						requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = qty;
						requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 0;

					}
					else if ((requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected > 0 && requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber != (masterNumber.IsEmpty() ? enquiryPartNumber : requestPartNumber))
						|| (qty < requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected))
					{
						// qtyToRelease is the amount of selection to take back from quote items. If the
						// part changed, it is the whole old selection. Otherwise it is the old
						// selected minus the new qty: 5 selected with qty 3 releases 2.
						int qtyToRelease = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected ?? 0;

						// If the part changed, the request item starts over and its whole old
						// selection is released. This check wins even when the quantity also
						// dropped below the selection.
						if (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber != (masterNumber.IsEmpty() ? enquiryPartNumber : requestPartNumber))
						{
							// The request item still carries its old part and master numbers at
							// this point, because the new ones are written after this block. The
							// release loop therefore finds the quote items that hold the old
							// selection.
							requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = qty;
							requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = qty;
							requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 0;
						}
						else
						{
							// Same part with a smaller quantity: the selection is cut down to the
							// new quantity.
							qtyToRelease = (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected ?? 0) - qty;

							// Outstanding is 0 because the whole new quantity is already covered
							// by the remaining selection.
							requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = 0;
							requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = qty;
							requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = qty;
						}

						//Change selected quantity in buyout
						foreach (var quoteItem in QuoteItems.Where(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && (p.QuoteItems_QuoteItems_QuoteItemsPartNumber == requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber || p.QuoteItems_QuoteItems_PartsMasterPartNumber == requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber)).OrderByDescending(p => p.itemID).ToList())
						{
							// Spends qtyToRelease across items until it reaches 0. Releasing 4 against
							// items selected 3 and then 5 takes the first to 0 with 1 left, then
							// takes the second to 4.
							if (qtyToRelease <= 0) break;
							// Quote items are visited from highest itemID down, so the most
							// recently added ones give up their selection first. A quote item with
							// a null selection fails this comparison and goes to the else branch,
							// which subtracts 0 and sets the selection to 0.
							if (quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected >= qtyToRelease)
							{
								// This quote item has enough selection to cover the rest of the
								// release, so it keeps whatever is left over.
								quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected - qtyToRelease;
								qtyToRelease = 0;
							}
							else
							{
								// This quote item does not cover the remaining release, so all of
								// its selection is taken and the rest carries on to the next item.
								qtyToRelease = qtyToRelease - (quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected ?? 0);
								quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;
							}
							// Each changed quote item is saved on its own pass through the loop.
							SaveChanges(userId);
						}
					}
					else {
						// This covers either no selection, or the same part with a quantity at or
						// above the selection. For example, qty 6 with 2 selected gives
						// outstanding 4 and required 6. A null selection makes the lifted
						// subtraction null.
						requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = qty - requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected;
						requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = qty;
					}
					// Every line that was not skipped gets its details rewritten from the lookup
					// result, including the empty values from a blank part.
					requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription = requestDescription;
					requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsAdditionalDescription = requestAddDescription;
					// "Not found" is stored when no master number was resolved. Within this code
					// that happens for a line whose part number was cleared while its request item
					// still has a quantity.
					requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = (masterNumber == "") ? "Not found" : masterNumber;
					// This is the same expression used in the skip and release checks above. A
					// line whose quantity and resolved part stay the same on the next run is
					// therefore skipped as unchanged.
					requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = (masterNumber == "") ? enquiryPartNumber : requestPartNumber;
					requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG = requestWeight;

					// The code treats recId 0 as an item not yet stored, so only new request items
					// are added. The one SaveChanges call stores both new and edited items.
					if (requestItem.recId == 0) QuoteRequestItems.Add(requestItem);
					SaveChanges(userId);

					//APPEND PART & MASTER NUMBERS
					if (masterNumber != "")
					{
						// Master matches feed the inventory master-number column, and alternate
						// matches feed the inventory alternate-number column. These lists are not
						// checked for repeats, but repeated values in an IN list do not change its
						// result.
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
				// margin, parsed just above from the quote's default margin text, becomes 0 when
				// it cannot be parsed. It prices every quote item added from here on. Each where
				// clause stays "" when its list is empty, and an empty clause stops its query from
				// running.
				var inventoryWhereClause = "";
				var pricelistWhereClause = "";

				if (masterEnquiryNumbers != "")
				{
					// For example, masterEnquiryNumbers "'A','B'" becomes "
					// InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber
					// in ('A','B') ".
					inventoryWhereClause = " InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber in (" + masterEnquiryNumbers + ") ";
				}
				if (masterAlternateEnquiryNumbers != "")
				{
					// Either list may be missing. When both exist, the two tests are joined with
					// or, so an inventory row matching either one is returned.
					inventoryWhereClause = (inventoryWhereClause == "") ? " InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber in (" + masterAlternateEnquiryNumbers + ") " : inventoryWhereClause + " or InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber in (" + masterAlternateEnquiryNumbers + ") ";
				}
				if (enquiryNumbers != "")
				{
					// The pricelist filter uses the combined request and master numbers. It is
					// inserted in two places in the query built below.
					pricelistWhereClause = " SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber in (" + enquiryNumbers + ") ";
				}
				//ENCLOSE WHERE STATEMENT IN BRACKETS
				if (inventoryWhereClause != "")
				{
					// The clause follows "isActive = 1 and" in the inventory query. Without
					// brackets, "and a or b" would group as "(isActive = 1 and a) or b" and also
					// return inactive rows that match b.
					inventoryWhereClause = " ( " + inventoryWhereClause + " ) ";
				}
				//INSERT ALL EXISTING PARTS IN CEP INVENTORY TABLE
				if (inventoryWhereClause != "")
				{
					// Each matching inventory row is added as a new stock quote item, costed at
					// its average cost, unless the quote already offered it before this run. The rows
					// are read with ToList first, so the loop's queries and saves run on no open reader.
					var offeredStock = QuoteItems.Where(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && p.QuoteItems_QuoteItems_QuoteItemsSupplier == "CEP Inventory").ToList();
					// Database.SqlQuery maps result columns to InventoryItem properties by name,
					// so select * relies on the table's column names matching the entity's
					// properties.
					foreach (var inventoryItem in Database.SqlQuery<InventoryItem>("select * from publ_InventoryItems where isActive = 1 and " + inventoryWhereClause).ToList())
					{
						// offeredStock is a snapshot read before this loop. Stock added during
						// this loop is not checked against it, so the check only compares against
						// stock offered before the run.
						if (offeredStock.Any(p => p.QuoteItems_QuoteItems_InventoryItemsUniqueNumber == inventoryItem.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber
							&& p.QuoteItems_QuoteItems_PartsMasterPartNumber == inventoryItem.InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber)) continue;
						// The selling price divides cost by one minus the margin fraction. Cost
						// 100 at margin 20 gives 100 / 0.8 = 125. Margin 100 makes the divisor 0,
						// and the price is set to 0 instead of dividing. The part number shown is
						// the alternate number when the row has one, and otherwise the master
						// number.
						var quoteItem = new QuoteItem()
						{
							isActive = true,
							ParentSurfaceItemId = quoteId,
							QuoteItems_QuoteItems_InventoryItemsUniqueNumber = inventoryItem.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber,
							QuoteItems_QuoteItems_PartsMasterPartNumber = inventoryItem.InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber,
							QuoteItems_QuoteItems_QuoteItemsBinLocation = "",
							QuoteItems_QuoteItems_QuoteItemsBrand = inventoryItem.InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsBrand,
							QuoteItems_QuoteItems_QuoteItemsCategory = inventoryItem.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCategory,
							QuoteItems_QuoteItems_QuoteItemsCondition = inventoryItem.InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsCondition,
							QuoteItems_QuoteItems_QuoteItemsCostPrice = inventoryItem.InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost ?? 0,
							QuoteItems_QuoteItems_QuoteItemsLeadTime = "STOCK",
							QuoteItems_QuoteItems_QuoteItemsMargin = margin,
							QuoteItems_QuoteItems_QuoteItemsMinorCode = inventoryItem.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsMinorCode,
							QuoteItems_QuoteItems_QuoteItemsPartNumber = (inventoryItem.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber.IsEmpty()) ? inventoryItem.InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber : inventoryItem.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber,
							QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = inventoryItem.InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalAvailable ?? 0,
							QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0,
							QuoteItems_QuoteItems_QuoteItemsSellingPrice = ((1 - (margin / 100)) == 0) ? 0 : (inventoryItem.InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost ?? 0) / (1 - (margin / 100)),
							QuoteItems_QuoteItems_QuoteItemsSubcategory = inventoryItem.InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSubcategory,
							QuoteItems_QuoteItems_QuoteItemsSupplier = "CEP Inventory",
							QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = "ZAR",
							QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = ""
						};

						// The request item that matches by master or part number with the lowest
						// sequence supplies the sequence, weight and description. When none
						// matches, those fields keep their defaults.
						var requestItem = QuoteRequestItems
							.Where(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && (p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber == quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber || p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber == quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber))
							.OrderBy(p => p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence)
							.FirstOrDefault();
						if (!utils.IsNull(requestItem))
						{
							quoteItem.QuoteItems_QuoteItems_QuoteItemsSequenceNumber = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence ?? 0;
							quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG ?? 0;
							quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription;
						}
						// Stock items get supplier sequence 0. Pricelist items get 1, 2 or 3
						// below.
						quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = 0;

						// Each stock item is saved as soon as it is added.
						QuoteItems.Add(quoteItem);
						SaveChanges(userId);
					}
				}
				// An empty table is created up front, so the check below always has a table to
				// test even when no pricelist query runs.
				DataTable pricelistTable = new DataTable();
				if (pricelistWhereClause != "")
				{
					// The query does not use the returned surface, so it is built and run once per
					// result and pricelistTable keeps only the last table. With no result,
					// pricelistTable stays the empty table created above.
					foreach (oSurface surface in framework_business.xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "SupplierPricelistParts", "", "pal_", false))
					{
						StringBuilder stringBuilder = new StringBuilder();

						// The query has two parts joined by UNION. Rows from "CAT" and "SURPLUS
						// WAREHOUSE" are reduced to the highest-priced row per group, and rows
						// from every other supplier are returned as they are. Both parts keep only
						// active rows with status 'Current' that match pricelistWhereClause.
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
						// alternateMaster is the master number when the part appears as an
						// alternate, and the part's own number otherwise. Different part numbers
						// that share a master can therefore fall into one group.
						stringBuilder.AppendLine("     ISNULL(m.PartsAlternates_PartsAlternates_PartsMasterPartNumber, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber) as alternateMaster, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote, ");
						stringBuilder.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice,  ");
						// Rows are grouped by supplier, alternateMaster, brand, condition,
						// currency, lead time, alternate numbers, note and availability, then
						// ranked by sales price from high to low. For example, two "CAT" rows for
						// different alternates of master M, priced 120 and 100 with all other
						// group fields equal, keep only the 120 row.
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
						// The left outer join keeps pricelist rows that have no alternate record;
						// their alternateMaster falls back to their own number. A part listed in
						// several alternate rows appears once for each of them before the ranking.
						stringBuilder.AppendLine("     left outer join publ_PartsAlternates m on m.PartsAlternates_PartsAlternates_AlternatePartNumber = p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber   ");
						stringBuilder.AppendLine("     where p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current'  ");
						stringBuilder.AppendLine("     and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName IN ('CAT', 'SURPLUS WAREHOUSE')  ");
						// The where clause was built without a table alias, so it refers to the
						// unqualified pricelist column.
						stringBuilder.AppendLine("     and   " + pricelistWhereClause + " ");
						stringBuilder.AppendLine(") t   ");
						// priceRank 1 is the highest sales price in each group. Rows that tie on
						// price are ordered by the database, with no rule set here.
						stringBuilder.AppendLine("where t.priceRank = 1  ");
						// UNION, unlike UNION ALL, also drops result rows that are exactly the
						// same across the two parts.
						stringBuilder.AppendLine("union  ");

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
						// Suppliers other than the two ranked ones are not grouped, so each of
						// their matching rows becomes a candidate offer.
						stringBuilder.AppendLine("where " + pricelistWhereClause + "  ");
						stringBuilder.AppendLine("and p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current' ");
						stringBuilder.AppendLine("and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName NOT IN ('CAT', 'SURPLUS WAREHOUSE') ");

						// The result replaces pricelistTable on each pass of the loop.
						pricelistTable = xData.GetCustomTypedTable(stringBuilder.ToString(), false);
					}
				}

				// Everything below, including the buyout setup, runs only when pricelist rows came
				// back. When only stock was found, no buyout suppliers or items are created.
				if (!pricelistTable.IsEmpty())
				{
					foreach (DataRow pricelistRow in pricelistTable.Rows)
					{
						// The duplicate key is supplier, brand, condition and the part number that
						// the offer is stored under.
						string partNumber = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
						// Column values are read with ToString, and DBNull.ToString() returns "",
						// so null brand, condition or supplier values are compared as empty text.
						string brand = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand"].ToString();
						string condition = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition"].ToString();
						string supplier = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName"].ToString();

						// This check queries the database, and each new item is saved straight
						// away. A later row with the same part, brand, condition and supplier in
						// this same table is therefore found and skipped.
						if (!QuoteItems.Where(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && p.QuoteItems_QuoteItems_QuoteItemsPartNumber == partNumber && p.QuoteItems_QuoteItems_QuoteItemsBrand == brand
							&& p.QuoteItems_QuoteItems_QuoteItemsCondition == condition && p.QuoteItems_QuoteItems_QuoteItemsSupplier == supplier).Any())
						{
							QuoteItem quoteItem = new QuoteItem();
							quoteItem.isActive = true;
							quoteItem.ParentSurfaceItemId = quoteId;
							quoteItem.QuoteItems_QuoteItems_InventoryItemsUniqueNumber = "";
							quoteItem.QuoteItems_QuoteItems_QuoteItemsBinLocation = "";
							quoteItem.QuoteItems_QuoteItems_QuoteItemsBrand = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand"].ToString();
							quoteItem.QuoteItems_QuoteItems_QuoteItemsCategory = "";
							quoteItem.QuoteItems_QuoteItems_QuoteItemsCondition = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition"].ToString();
							// A sales price that cannot be parsed counts as 0.
							var salesPrice = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice"].ToString().TryParseDecimal() ?? 0;
							var currency = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency"].ToString();
							// Prices in a currency other than ZAR are multiplied by the active buy
							// rate. For example, 10 USD at a rate of 18.5 becomes 185. With no
							// active rate, or a rate that cannot be parsed, the amount is kept
							// unconverted.
							if (!currency.IsEmpty() && currency != "ZAR")
							{
								var exchangeRate = ExhangeRates.FirstOrDefault(p => p.isActive.Value && p.ExchangeRateManagement_ExchangeRateManagement_ForexCurrency == currency);
								if (exchangeRate != null)
								{
									var exchangeRateValue = exchangeRate.ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate.TryParseDecimal();
									if (exchangeRateValue.HasValue)
									{
										salesPrice = salesPrice * exchangeRateValue.Value;
									}
								}
							}
							// Cost holds the converted amount, while the supplier currency set
							// below keeps the pricelist's original currency code.
							quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice = salesPrice;
							quoteItem.QuoteItems_QuoteItems_QuoteItemsLeadTime = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime"].ToString();
							quoteItem.QuoteItems_QuoteItems_QuoteItemsMargin = margin;
							quoteItem.QuoteItems_QuoteItems_QuoteItemsMinorCode = "";
							quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
							// Availability that cannot be parsed as an integer is stored as 0.
							quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability"].ToString().TryParseInt() ?? 0;
							quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;
							// The divisor is forced to 0 when the margin is 100, and the price
							// expression checks the same condition, so no division by zero
							// happens. Cost 150 at margin 25 sells at 150 / 0.75 = 200.
							var marginDivisor = (1 - (margin / 100)) == 0 ? 0 : 1 - (margin / 100);
							quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice = ((1 - (margin / 100)) == 0) ? 0 : (salesPrice / marginDivisor);
							quoteItem.QuoteItems_QuoteItems_QuoteItemsSubcategory = "";
							quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName"].ToString();
							// The pricelist note column is stored as the warehouse location.
							quoteItem.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote"].ToString();
							quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = currency;

							// The alternate numbers column, when it is filled, is used to find the
							// request item. Otherwise the row's own part number is used.
							string requestPartNumber = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers"].ToString();
							if (requestPartNumber.IsEmpty()) requestPartNumber = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();

							var requestItem = QuoteRequestItems
									.Where(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && (p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber == quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber || p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber == requestPartNumber))
									.OrderBy(p => p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence.Value)
									.FirstOrDefault();

							// Besides sequence, weight and description, the matched request item
							// also supplies the master number. The buyout step uses that master
							// number to match buyout items.
							if (!utils.IsNull(requestItem))
							{
								quoteItem.QuoteItems_QuoteItems_QuoteItemsSequenceNumber = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence ?? 0;
								quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG ?? 0;
								quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription;
								quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber;
							}
							// Supplier sequence is 1 for "CEP Inventory", 2 for "CAT" and 3 for
							// any other supplier.
							quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = (quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier == "CEP Inventory"? 1 : (quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier == "CAT" ? 2 : 3));

							QuoteItems.Add(quoteItem);
							// Each pricelist offer is saved on its own.
							SaveChanges(userId);
						}
					}

					//SETUP BUYOUT SUPPLIER TABLE + ITEMS
					var supplierTable = xData.GetCustomTypedTable(string.Format(@"
						select 
							MAX(QuoteItems_QuoteItems_QuoteItemsSupplierCurrency) as QuoteItems_QuoteItems_QuoteItemsSupplierCurrency
							,QuoteItems_QuoteItems_QuoteItemsSupplier
						from publ_QuoteItems 
						where isActive = 1 
							and QuoteItems_QuoteItems_QuoteItemsSupplier <> 'CEP Inventory' 
							and ParentSurfaceItemId = {0}
						group by QuoteItems_QuoteItems_QuoteItemsSupplier", quoteId), false);

					// The grouped query gives one row per supplier name across all active
					// non-inventory quote items, including those from earlier runs. Its currency
					// is the MAX of that supplier's currencies, so "EUR" and "USD" give "USD".
					if (supplierTable != null && supplierTable.Rows.Count > 0)
					{
						foreach (DataRow supplierRow in supplierTable.Rows)
						{
							// ToString turns a null currency into "", which the rate check below
							// treats as no conversion.
							string supplierName = supplierRow["QuoteItems_QuoteItems_QuoteItemsSupplier"].ToString();
							string currency = supplierRow["QuoteItems_QuoteItems_QuoteItemsSupplierCurrency"].ToString();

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
							// AsEnumerable moves the name formatting into memory, because
							// string.Format cannot be translated into SQL by LINQ to Entities.
							// Contacts are linked by the supplier's itemID written as text, and
							// the results are joined like "Jo Smith, Ann Lee".
							contacts = Contacts.Where(p => p.isActive.Value && p.ParentSurfaceItemId == supplier.itemID.ToString()).AsEnumerable().Select(p => string.Format(@"{0} {1}", p.ContactDetails_ContactDetails_ContactName, p.ContactDetails_ContactDetails_ContactSurname)).ToArray().StringJoin(", ");
							// These values come from the matched supplier record, or from an empty
							// Supplier object when no trading name matched.
							contactEmail = supplier.SupplierDetails_SupplierDetails_SupplierPrimaryEmail;
							contactPhone = supplier.SupplierDetails_SupplierDetails_SupplierTelephone;
							supplierVatRate = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRate;
							supplierCurrency = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency;
							supplierDefaultDiscount = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount;
							supplierLeadtime = supplier.SupplierDetails_SupplierDetails_SupplierDefaultLeadtime;

							// A rate of 0 means no usable rate. The forex cost of new buyout items
							// then stays 0.
							var exchangeRateValue = 0M;
							if (!currency.IsEmpty() && currency != "ZAR")
							{
								var exchangeRate = ExhangeRates.FirstOrDefault(p => p.isActive.Value && p.ExchangeRateManagement_ExchangeRateManagement_ForexCurrency == currency);
								if (!utils.IsNull(exchangeRate))
								{
									// A rate that cannot be parsed counts as 0, the same as having
									// no rate.
									exchangeRateValue = exchangeRate.ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate.TryParseDecimal() ?? 0;
								}
							}

							// A buyout supplier that already exists for this quote and trading
							// name is reused unchanged. Only a new one gets the details below.
							var buyoutSupplier = QuoteBuyoutSuppliers.FirstOrDefault(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && p.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName == supplierName) ?? new QuoteBuyoutSupplier();
							if (buyoutSupplier.recId == 0)
							{
								buyoutSupplier.isActive = true;
								buyoutSupplier.ParentSurfaceItemId = quoteId;
								buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName = supplierName;
								buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierTelephone = contactPhone;
								buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierEmail = contactEmail;
								buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson = contacts;
								buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierVATRate = supplierVatRate.TryParseDecimal() ?? 0;
								buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency = supplierCurrency;
								// The stored rate is the same value used to turn ZAR cost back
								// into forex cost for this supplier's items.
								buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate = exchangeRateValue;
								buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount = supplierDefaultDiscount;
								buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime = supplierLeadtime;
								buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType = (int)QuoteBuyoutSuppliersQuoteBuyoutQuoteType.Normal;

								var freightRateValue = 0M;
								// The freight value is taken as a percentage of cost when the
								// items are costed below. A missing or unparseable value gives 0.
								var freight = Freights.FirstOrDefault(p => p.isActive.Value && p.FreightManagement_FreightManagement_SupplierTradingName == supplierName);
								if (!utils.IsNull(freight))
								{
									freightRateValue = freight.FreightManagement_FreightManagement_Freight.TryParseDecimal() ?? 0;
								}
								buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight = freightRateValue;
								buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty = 0;
								buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus = (int)QuoteBuyoutSuppliersQuoteBuyoutSupplierStatus.New;
								QuoteBuyoutSuppliers.Add(buyoutSupplier);
								// Saved before its items so that buyoutSupplier.itemID is available as
								// their parent id.
								SaveChanges(userId);
							}

							//MAIN BUYOUT ITEMS
							var supplierItems = QuoteItems.Where(p => p.ParentSurfaceItemId == quoteId && p.QuoteItems_QuoteItems_QuoteItemsSupplier == supplierName).ToList();
							// supplierItems is selected by quote and supplier name only.
							if (supplierItems.Any())
							{
								foreach (var quoteItem in supplierItems)
								{
									// A buyout item is keyed by buyout supplier and master part
									// number. The first quote item for a master creates and saves
									// it, so later quote items with the same master find it and
									// change nothing.
									var buyoutItem = QuoteBuyoutItems.Where(p => p.isActive.Value && p.ParentSurfaceItemId == buyoutSupplier.itemID
										&& p.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber == quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber)
										.FirstOrDefault() ?? new QuoteBuyoutItem();

									if (buyoutItem.recId == 0)
									{
										buyoutItem.isActive = true;
										buyoutItem.ParentSurfaceItemId = buyoutSupplier.itemID;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = quoteItem.QuoteItems_QuoteItems_QuoteItemsBrand;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = quoteItem.QuoteItems_QuoteItems_QuoteItemsCondition;
										// The quote item's cost is already in ZAR, because
										// pricelist offers were converted when they were added.
										var costPriceZAR = quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice ?? 0;
										var costPriceFX = 0M;
										if (exchangeRateValue != 0)
										{
											// For example, 185 ZAR at a rate of 18.5 gives a forex
											// cost of 10.
											costPriceFX = costPriceZAR / exchangeRateValue;
										}
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = costPriceZAR;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = costPriceFX;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription;
										decimal supplierDefaultDiscountDecimal = 0;
										// decimal.TryParse sets the out value to 0 when parsing
										// fails, so an empty or invalid default discount becomes
										// 0. The discount is then taken off the total as an
										// amount, not as a percentage.
										decimal.TryParse(supplierDefaultDiscount, out supplierDefaultDiscountDecimal);
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = supplierDefaultDiscountDecimal;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = 0;

										// Freight is a percentage of the ZAR cost. Freight 5 on
										// cost 200 gives 10, and with a discount of 15 the total
										// is 200 + 10 - 15 = 195.
										var freightCost = ((buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight ?? 0) / 100) * costPriceZAR;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = freightCost;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = supplierLeadtime;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable;
										// The required quantity comes from the quote item's
										// selected quantity, which is 0 for items added earlier in
										// this run.
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = costPriceZAR + freightCost - supplierDefaultDiscountDecimal;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = quoteItem.QuoteItems_QuoteItems_QuoteItemsSequenceNumber;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;

										// The quote item's cost becomes the buyout total, and the
										// selling price is worked out again from it. For example,
										// 195 at margin 20 gives 243.75. This only happens when
										// the buyout item is new, so later runs do not add freight
										// to the cost again.
										quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice = costPriceZAR + freightCost - supplierDefaultDiscountDecimal;

										var marginDivisor = (1 - (margin / 100)) == 0 ? 0 : 1 - (margin / 100);
										quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice = ((1 - (margin / 100)) == 0) ? 0 : ((quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice ?? 0) / marginDivisor);
										QuoteBuyoutItems.Add(buyoutItem);
										// Saving here lets the lookup for the next quote item with
										// the same master find this buyout item.
										SaveChanges(userId);
									}
								}
							}
							else
							{
								// With no quote items for the supplier, one buyout item is built
								// per request master number. The numbered rows are ordered by
								// sequence within each master, and only the first row of each is
								// kept, so SUM adds up a single row. For example, master M on
								// sequence 1 with qty 2 and on sequence 3 with qty 5 gives one row
								// with qty 2.
								foreach (DataRow requestRow in xData.GetCustomTypedTable(@";WITH cte AS (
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
									// Matching by buyout supplier and master number means a master
									// that already has a buyout item under this supplier is
									// skipped.
									var buyoutItem = QuoteBuyoutItems.FirstOrDefault(p => p.isActive.Value && p.ParentSurfaceItemId == buyoutSupplier.itemID
											&& p.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber == requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString()
									) ?? new QuoteBuyoutItem();

									if (buyoutItem.recId == 0)
									{
										buyoutItem.isActive = true;
										buyoutItem.ParentSurfaceItemId = buyoutSupplier.itemID;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString();
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = "";
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = "";
										// Request-based buyout items carry no price, freight,
										// brand or condition. Those stay 0 or empty.
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = 0;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = 0;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription"].ToString();
										decimal supplierDefaultDiscountDecimal = 0;
										decimal.TryParse(supplierDefaultDiscount, out supplierDefaultDiscountDecimal);
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = supplierDefaultDiscountDecimal;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = 0;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = 0;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = supplierLeadtime;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber"].ToString();
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = 0;
										int quantityRequired = 0;
										// A null value from the query becomes "" through ToString,
										// so int.TryParse gives 0 for it.
										int.TryParse(requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired"].ToString(), out quantityRequired);
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = quantityRequired;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = 0;
										decimal weightKG = 0;
										// A weight that cannot be parsed is stored as 0.
										decimal.TryParse(requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG"].ToString(), out weightKG);
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = weightKG;

										int itemSequence = 0;
										// A missing sequence is stored as 0.
										int.TryParse(requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence"].ToString(), out itemSequence);
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = itemSequence;
										buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;

										QuoteBuyoutItems.Add(buyoutItem);
										// Each request-based buyout item is saved separately, like
										// the other buyout items.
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
				vUserShared currentUser = Users.Find(userId);
				// Users.Find looks up the user by primary key for the shared handler.
				// MethodBase.GetCurrentMethod().Name passes "Quotes_ProcessEnquiryItems2" as the
				// method name.
				exception.HandleException("surface:", MethodBase.GetCurrentMethod().Name, ex, currentUser, true);
				// A bare throw rethrows the same exception with its original stack trace, so the
				// caller still sees the failure after it has been handled.
				throw;
			}
		}
	}
}
