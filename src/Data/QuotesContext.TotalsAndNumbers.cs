/*
 * Works out a quote's totals and hands out numbered codes. The first method reads the quote's
 * final items through xData, sums weight and price, adds VAT at the active setup's rate and writes
 * the totals to each matching quote row. The second does the same over tracked entities, adding
 * cost, profit and margin, and saves through SaveChanges(userId). Both pass any exception to
 * HandleException and rethrow it. The code generator finds the field, lets the counter method
 * raise its value in SQL, and puts the field's prefix in front.
 */
using WELSAVO.Custom.Entities;
using framework_business;
using framework_library;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reflection;

namespace WELSAVO.Custom.Data
{
	public partial class QuotesContext : DbContext
	{
		public void Quotes_CalcualteQuoteItemsFinalTotals(int userId, int quoteId)
		{
			var setup = Setups.FirstOrDefault(p => p.isActive == true);

			try
			{
				// Field names and values are paired by position in the two comma lists, so quote 7
				// selects items with isActive 1 and ParentSurfaceItemId 7.
				var finalItems = xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteItemsFinal), "isActive,ParentSurfaceItemId", "1," + quoteId, "", "publ_", false);

				decimal TotalWeight = 0;
				decimal SubtotalexclVAT = 0;
				decimal VAT = 0;
				decimal TotalinclVAT = 0;

				foreach (oQuoteItemsFinal finalItem in finalItems)
				{
					int quantity = finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityRequired;
					// A negative quantity counts as 0 for weight only; the stored line price is
					// summed as it is.
					if (quantity < 0) quantity = 0;

					TotalWeight += (finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalWeightKG * quantity);
					SubtotalexclVAT += finalItem.QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalTotalPriceZAR;
				}

				// A missing rate counts as 0; a subtotal of 1000 at rate 15 gives VAT 150 and a
				// total of 1150.
				VAT = (SubtotalexclVAT * setup.vatRate.GetValueOrDefault()) / 100;
				TotalinclVAT = SubtotalexclVAT + VAT;


				// Every row whose itemId equals quoteId gets the same totals and is written back
				// one at a time; if none match, nothing is written.
				var quoteRows = xData.GetTypedByCriteriaSpecific("recId", typeof(oQuotes), "itemId", quoteId.ToString(), "", "publ_", false);

				foreach (oQuotes quoteRow in quoteRows)
				{
					quoteRow.QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalWeightKG = TotalWeight;
					quoteRow.QuoteFinal_QuoteFinalItems_QuoteFinalItemsSubtotalexclVAT = SubtotalexclVAT;
					quoteRow.QuoteFinal_QuoteFinalItems_QuoteFinalItemsVAT = VAT;
					quoteRow.QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalinclVAT = TotalinclVAT;

					xData.UpdateTyped("recId", quoteRow.recId.ToString(), typeof(oQuotes), quoteRow, "publ_", false);
				}

			}
			catch (Exception ex)
			{
				exception.HandleException("surface:", MethodInfo.GetCurrentMethod().Name, ex, new oUser() { recId = userId }, true);
				// A bare throw passes the original exception on to the caller after it has been
				// logged.
				throw;
			}
		}

		public void Quotes_CalcualteQuoteItemTotals(int userId, int quoteId)
		{
			try
			{
				var setup = Setups.FirstOrDefault(p => p.isActive == true);
				var quote = Quotes.Find(quoteId);
				// Items are matched on the quote's itemID, not its recId, and the query runs only
				// when the loop enumerates it.
				var quoteItems = QuoteItems.Where(p => p.isActive == true && p.ParentSurfaceItemId == quote.itemID);

				decimal TotalWeight = 0;
				decimal TotalCost = 0;
				decimal TotalMargin = 0;
				decimal GrossProfit = 0;
				decimal SubtotalexclVAT = 0;
				decimal VAT = 0;
				decimal TotalinclVAT = 0;

				int count = 0;

				foreach (QuoteItem quoteItem in quoteItems)
				{
					int quantity = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected.GetValueOrDefault();
					if (quantity < 0) quantity = 0;

					count++;

					TotalWeight += (quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG.GetValueOrDefault() * quantity);

					TotalCost += (quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice.GetValueOrDefault() * quantity);
					// Profit is the per-unit difference between selling and cost price times
					// quantity; a missing price counts as 0.
					GrossProfit += ((quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice.GetValueOrDefault() - quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice.GetValueOrDefault()) * quantity);
					SubtotalexclVAT += (quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice.GetValueOrDefault() * quantity);
				}

				// Margin is a percentage of the selling subtotal: a subtotal of 200 with cost 150
				// gives 25. A zero subtotal gives 0 instead of dividing by zero.
				TotalMargin = ((SubtotalexclVAT == 0) ? 0 : (SubtotalexclVAT - TotalCost) / SubtotalexclVAT) * 100;
				VAT = (SubtotalexclVAT * setup.vatRate.GetValueOrDefault()) / 100;
				TotalinclVAT = SubtotalexclVAT + VAT;

				quote.QuoteItems_QuoteItems_QuoteItemsTotalWeightKG = TotalWeight;
				quote.QuoteItems_QuoteItems_QuoteItemsTotalCost = TotalCost;
				quote.QuoteItems_QuoteItems_QuoteItemsTotalMargin = TotalMargin;
				quote.QuoteItems_QuoteItems_QuoteItemsGrossProfit = GrossProfit;
				quote.QuoteItems_QuoteItems_QuoteItemsSubtotalexclVAT = SubtotalexclVAT;
				quote.QuoteItems_QuoteItems_QuoteItemsVAT = VAT;
				quote.QuoteItems_QuoteItems_QuoteItemsTotalinclVAT = TotalinclVAT;

				// Only this call writes the totals set on the tracked quote to the database.
				SaveChanges(userId);
			}
			catch (Exception ex)
			{
				exception.HandleException("surface:", MethodInfo.GetCurrentMethod().Name, ex, new oUser() { recId = userId }, true);
				throw;
			}
		}

		public string PartsMasters_GetNextCEPNumber()
		{
			var cepNumber = string.Empty;

			// The field is found by surface name and field name and read without tracking; its
			// controlPrefix supplies the text part of the code.
			var cepNumberField = (from s in Surfaces
								join f in SurfaceFields on s.recId equals f.surfaceId
								where s.isActive == true && f.isActive == true &&
								s.name == "PartsMaster" &&
								f.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterCEPNumber"
								select f)
									.AsNoTracking().FirstOrDefault();

			// The counter is raised and written back before the number is returned, so the next
			// call continues from this value.
			var nextValue = SurfaceFields_NextControlledValue(cepNumberField.recId);

			// A prefix of X- and a counter of 42 give X-42.
			return string.Format("{0}{1}", cepNumberField.controlPrefix, nextValue);

		}

		/// <summary>
		/// Raises a number-controlled field's counter and reads it back in one statement, so two
		/// users asking at the same time never get the same number. A missing or non-numeric
		/// value counts as 0, so the first number handed out is 1; a stored "41" gives 42.
		/// </summary>
		public int SurfaceFields_NextControlledValue(int surfaceFieldId)
		{
			// OUTPUT INSERTED returns the updated value. Single throws unless exactly one row
			// matches the id, and text that does not parse becomes 0.
			return Database.SqlQuery<string>("UPDATE pal_SurfaceField SET controlledValue = CAST(ISNULL(TRY_CAST(controlledValue AS int), 0) + 1 AS nvarchar(200)) OUTPUT INSERTED.controlledValue WHERE recId = {0}", surfaceFieldId)
				.Single().TryParseInt().GetValueOrDefault();
		}
	}
}
