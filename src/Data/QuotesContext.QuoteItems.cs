/*
 * Holds three operations on a quote's lines. QuoteItems_CheckPreviouslyQuotedPrice gives each
 * unchecked line that is not a CAT-list line the selling price from the latest earlier finalised
 * quote, matched by customer, part and condition, and recomputes its margin.
 * QuoteItems_ApplyCATListPrice records the highest CAT-list cost per master part number on each
 * line, then removes the quote's "CAT" supplier lines. Both methods keep one price-check row per
 * quote item and commit once through SaveChanges(userId). QuoteFinalItems_Refresh works through
 * xData instead: it deletes the quote's existing final items, then rebuilds them by spreading each
 * selected line's quantity over matching request items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using WELSAVO.Custom.Entities;
using framework_business;

namespace WELSAVO.Custom.Data
{
	public partial class QuotesContext : DbContext
	{
		public void QuoteItems_CheckPreviouslyQuotedPrice(int userId, int quoteId)
		{
			// The reference window runs six months back from the current local time.
			var withinDate = DateTime.Now.AddMonths(-6);
			var currentQuote = vQuotes.SingleOrDefault(p => p.itemID == quoteId);
			// Lines already marked as price checked are left alone. If nothing is left, the method
			// returns before SaveChanges, so nothing is written.
			var notCheckedItems = vQuoteItems.Where(p => p.ParentSurfaceItemId == currentQuote.itemID && p.IsPriceChecked.Value == false).ToList();
			if (notCheckedItems.Any() == false) return;
			var newPriceChecks = new List<QuoteItemsPriceCheck>();
			// CAT-list lines are never repriced here.
			var partsToCheck = notCheckedItems.Where(p => p.IsCatList.Value == false);
			foreach (var currentItem in partsToCheck)
			{
				// Takes the latest earlier finalised quote (highest itemID below this one) for the
				// same customer trading name, master part number and condition, where that line
				// is active and had a quantity selected, dated no later than this quote and within the window.
				// Within that quote the highest selling price wins.
				var matchingQuote = vQuoteItems
					.Join(vQuotes, item => item.ParentSurfaceItemId, quote => quote.itemID,
						(item, quote) => new { item, quote })
					.Where(pair => pair.quote.IsFinalized.Value
						&& pair.item.isActive.Value
						&& pair.quote.QuoteInformation_CustomerTradingName == currentQuote.QuoteInformation_CustomerTradingName
						&& pair.item.QuoteItems_QuoteItems_PartsMasterPartNumber == currentItem.QuoteItems_QuoteItems_PartsMasterPartNumber
						&& pair.item.QuoteItems_QuoteItems_QuoteItemsCondition == currentItem.QuoteItems_QuoteItems_QuoteItemsCondition
						&& pair.item.QuoteItems_QuoteItems_QuoteItemsQuantitySelected > 0
						&& pair.quote.None_QuoteInformation_QuoteDate.Value <= currentQuote.None_QuoteInformation_QuoteDate.Value
						&& pair.quote.itemID < currentQuote.itemID
						&& pair.quote.None_QuoteInformation_QuoteDate.Value >= withinDate)
					.OrderByDescending(pair => pair.quote.itemID)
					.ThenByDescending(pair => pair.item.QuoteItems_QuoteItems_QuoteItemsSellingPrice.Value)
					.Select(pair => new { quote = pair.quote, item = pair.item })
					.FirstOrDefault();

				// An existing price-check row for this line is reused and updated, so each quote
				// item keeps a single row.
				var priceCheck = QuoteItemsPriceChecks.SingleOrDefault(p => p.QuoteItemId == currentItem.recId) ?? new QuoteItemsPriceCheck();
				if (matchingQuote.IsNull() == false)
				{
					// NewSellPrice comes from the earlier line. OldSellPrice is read from the
					// unchanged vQuoteItems row, so it keeps the price from before the overwrite
					// below.
					priceCheck.NewSellPrice = matchingQuote.item.QuoteItems_QuoteItems_QuoteItemsSellingPrice;
					priceCheck.OldSellPrice = currentItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice;

					priceCheck.QuoteDate = matchingQuote.quote.None_QuoteInformation_QuoteDate;
					priceCheck.QuoteNumber = matchingQuote.quote.QuoteInformation_QuoteNumber;
					priceCheck.ReferenceQuoteItemId = matchingQuote.item.recId;
					// The vQuoteItems row is only read. The new price goes onto the tracked
					// QuoteItems entity with the same recId, so SaveChanges writes it.
					var quoteItem = QuoteItems.SingleOrDefault(p => p.recId == currentItem.recId);
					quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice = priceCheck.NewSellPrice;
					// Margin is recomputed from the stored cost and the newly copied selling
					// price.
					quoteItem.QuoteItems_QuoteItems_QuoteItemsMargin = BusinessUtils.GetMargin(quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice, quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice);
				}
				else
				{
					// With no match, only the current price is recorded. A reused row keeps
					// whatever reference data it already had.
					priceCheck.OldSellPrice = currentItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice;
				}

				// A QuoteItemId of 0 marks a row created above. Reused rows are already tracked
				// and need no Add.
				if (priceCheck.QuoteItemId == 0)
				{
					priceCheck.QuoteItemId = currentItem.recId;
					newPriceChecks.Add(priceCheck);
				}
			}
			if (newPriceChecks.Any())
			{
				QuoteItemsPriceChecks.AddRange(newPriceChecks);
			}
			SaveChanges(userId);
		}

		public void QuoteItems_ApplyCATListPrice(int userId, int quoteId)
		{
			// The sort only sets the order in which new price-check rows are added. The maximum
			// below does not depend on it.
			var allItems = vQuoteItems
				.Where(p => p.ParentSurfaceItemId == quoteId)
				.OrderBy(p => p.QuoteItems_QuoteItems_QuoteItemsSequenceNumber)
				.ThenBy(p => p.QuoteItems_QuoteItems_PartsMasterPartNumber)
				.ThenBy(p => p.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber)
				.ThenBy(p => p.QuoteItems_QuoteItems_QuoteItemsSupplier)
				.ToList();
			var newPriceChecks = new List<QuoteItemsPriceCheck>();
			foreach (var quoteItem in allItems)
			{
				// "CAT" supplier lines get no price check, because they are deleted at the end of
				// this method.
				if ("CAT".Equals(quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier))
				{
					continue;
					//otherwise we get versions of the CAT list
				}
				// Takes the highest cost among CAT-list lines of this quote with the same master
				// part number. For example, costs 120 and 150 give 150. With no CAT-list match,
				// Max over the empty nullable sequence yields null, and the line records 0.
				var maxPrice = allItems.Where(catItem => catItem.IsCatList.Value
					&& quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber == catItem.QuoteItems_QuoteItems_PartsMasterPartNumber)
					.Select(catItem => catItem.QuoteItems_QuoteItems_QuoteItemsCostPrice).Max().GetValueOrDefault();

				// Uses the same reuse-or-create rule as the previously-quoted-price check.
				var priceCheck = QuoteItemsPriceChecks.SingleOrDefault(p => p.QuoteItemId == quoteItem.recId) ?? new QuoteItemsPriceCheck();
				priceCheck.CatListCostPrice = maxPrice;
				if (priceCheck.QuoteItemId == 0)
				{
					priceCheck.QuoteItemId = quoteItem.recId;
					newPriceChecks.Add(priceCheck);
				}
			}
			QuoteItemsPriceChecks.AddRange(newPriceChecks);

			// The prices are already taken from the materialised list, so removing every "CAT"
			// supplier line of the quote, active or not, cannot change them.
			var unwantedItems = QuoteItems.Where(p => p.ParentSurfaceItemId == quoteId && p.QuoteItems_QuoteItems_QuoteItemsSupplier == "CAT");
			QuoteItems.RemoveRange(unwantedItems);
			SaveChanges(userId);
		}

		public void QuoteFinalItems_Refresh(int userId, int quoteId)
		{
			try
			{
				// Criteria fields and values are paired comma lists, here isActive=1 and
				// ParentSurfaceItemId=quoteId.
				ArrayList requestItems = xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteRequestItems), "isActive,ParentSurfaceItemId", "1," + quoteId, "", "publ_", false);
				ArrayList finalItems = xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteItemsFinal), "isActive,ParentSurfaceItemId", "1," + quoteId, "", "publ_", false);
				// Only active lines with a quantity selected are turned into final items.
				string selectedItemsSql = "select * from publ_QuoteItems where ParentSurfaceItemId = " + quoteId + "  and isActive = 1 and QuoteItems_QuoteItems_QuoteItemsQuantitySelected > 0";
				ArrayList selectedQuoteItems = xData.GetCustomCollection("recId", typeof(oQuoteItems), selectedItemsSql, "", "publ_", false);
				// The refresh replaces rather than merges. Each old final item's "pal_" surface
				// record is flagged inactive and deleted, then the published item is removed.
				foreach (oQuoteItemsFinal existingFinalItem in finalItems)
				{
					foreach (oSurfaceItem surfaceItem in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurfaceItem), "recId", existingFinalItem.itemID.ToString(), "", "pal_", false))
					{
						surfaceItem.isActive = false;
						surfaceItem.isDeleted = true;
						xData.UpdateTyped("recId", surfaceItem.recId.ToString(), typeof(oSurfaceItem), surfaceItem, "pal_", false);
					}

					xData.DeletePublishedSurfaceItem(existingFinalItem.surfaceId, existingFinalItem.itemID);
				}
				foreach (oQuoteItems quoteItem in selectedQuoteItems)
				{
					string allocations = "";
					// Quantity still to be spread across request items for this quote line.
					int remainingQuantity = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected;
					// Request quantities are reduced in memory and shared across quote lines, so
					// earlier lines use them up first. These reductions are never written back in
					// this method.
					foreach (oQuoteRequestItems requestItem in requestItems)
					{
						if (remainingQuantity <= 0) { break; }
						// A request matches on either master number or part number.
						if (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber == quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber
							|| requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber == quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber)
						{
							if (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected > 0)
							{
								// A request is either used in full or takes the remainder. For
								// example, 10 selected against requests A (6) and B (8) gives
								// "A:6,B:4", leaving A at 0 and B at 4.
								if (remainingQuantity >= requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected)
								{
									if (allocations == "") { allocations = requestItem.itemID.ToString() + ":" + requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected; }
									else { allocations += "," + requestItem.itemID + ":" + requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected; }
									remainingQuantity -= requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected;
									requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 0;
								}
								else
								{
									if (allocations == "") { allocations = requestItem.itemID.ToString() + ":" + remainingQuantity; }
									else { allocations += "," + requestItem.itemID + ":" + remainingQuantity; }
									requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected -= remainingQuantity;
									remainingQuantity = 0;
								}
							}
						}
					}
					// One final item is created per "requestItemId:quantity" entry. An empty
					// allocation string still splits into one entry, which keeps an empty id and
					// quantity 0.
					foreach (string allocation in allocations.Split(','))
					{
						string requestItemId = "";
						int quantity = 0;
						if (allocation.IndexOf(":") >= 0)
						{
							requestItemId = allocation.Substring(0, allocation.IndexOf(":"));
							// Strips the "id:" prefix and parses the rest. If parsing fails,
							// quantity stays 0.
							int.TryParse(allocation.Replace(requestItemId + ":", ""), out quantity);
						}
						// If the lookup finds nothing, a blank request item is used. If it finds
						// several, the last one wins.
						oQuoteRequestItems requestItem = new oQuoteRequestItems();
						foreach (oQuoteRequestItems matchingRequest in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteRequestItems), "itemID", requestItemId, "", "publ_", false))
						{
							requestItem = matchingRequest;
						}
						oSurfaceItem surfaceItem = new oSurfaceItem();
						surfaceItem.createdBy = userId;
						surfaceItem.dateCreated = DateTime.Now;
						surfaceItem.isActive = true;
						surfaceItem.isDeleted = false;
						surfaceItem.surfaceId = 3056;
						// The surface record is saved first because its generated recId becomes
						// the final item's itemID.
						surfaceItem.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), surfaceItem, "pal_", false);
						oQuoteItemsFinal finalItem = new oQuoteItemsFinal();
						finalItem.isActive = true;
						finalItem.itemID = surfaceItem.recId;
						finalItem.ParentSurfaceItemId = quoteId;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalAdditionalDescription = "";
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalBrand = quoteItem.QuoteItems_QuoteItems_QuoteItemsBrand;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCategory = quoteItem.QuoteItems_QuoteItems_QuoteItemsCategory;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCondition = quoteItem.QuoteItems_QuoteItems_QuoteItemsCondition;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDescription = quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDimensionalDescription = "";
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalLeadTime = quoteItem.QuoteItems_QuoteItems_QuoteItemsLeadTime;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMasterPartNumber = quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMinorCode = quoteItem.QuoteItems_QuoteItems_QuoteItemsMinorCode;
						// Part number, required quantity and sequence come from the allocated
						// request item. The descriptive fields come from the quote line.
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalPartNumber = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityAvailable = quantity;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityRequired = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSequenceNumber = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSubCategory = quoteItem.QuoteItems_QuoteItems_QuoteItemsSubcategory;
						// Total is the unit selling price times the allocated quantity, e.g. 25 ×
						// 4 = 100.
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalTotalPriceZAR = quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice * quantity;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUniqueNumber = quoteItem.QuoteItems_QuoteItems_InventoryItemsUniqueNumber;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUnitPriceZAR = quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice;
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalWeightKG = quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG;
						// Links the final item back to its source quote line by that line's
						// itemID.
						finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsLink = quoteItem.itemID;
						finalItem.surfaceId = surfaceItem.surfaceId;
						finalItem.recId = xData.SaveTyped("recId", typeof(oQuoteItemsFinal), finalItem, "publ_", false);
					}
				}
			}
			catch (Exception)
			{ throw; }
		}
	}
}
