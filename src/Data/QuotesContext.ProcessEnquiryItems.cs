/*
 * Rebuilds a quote's sourcing data from its enquiry lines in four passes that share the quote id,
 * the user id and three quoted part-number lists. Each active enquiry line, in sequence order, is
 * resolved against the parts master, its alternates and the supplier pricelist, creating master
 * and alternate records when needed. Its quote request item is then inserted, updated, removed or
 * left alone. The collected numbers drive inventory and pricelist queries that add quote items,
 * and each non-inventory supplier on the quote gets a buyout supplier with buyout items. Entity
 * Framework sets and xData calls both write to the store.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlTypes;
using System.Linq;

using WELSAVO.Custom.Entities;

using framework_business;
using framework_business.pNums;
using framework_library;

namespace WELSAVO.Custom.Data
{
    public partial class QuotesContext : DbContext
    {
        /// <summary>
        /// The passes depend on their order: quote items are joined to request items written in the
        /// first pass, and the buyout pass reads quote items written by the inventory and pricelist
        /// passes. userId is passed to every SaveChanges call and stamped as createdBy on each new
        /// surface item.
        /// </summary>
        public int Quotes_ProcessEnquiryItems(int userId, int quoteId)
        {
            var quoteEnquiryItemSurface = this.GetSurface<QuoteEnquiryItem>().recId;
            var quoteSurface = this.GetSurface<Quote>().recId;
            // The quote row is read once here, and only its default margin field is used, after
            // the enquiry loop has finished.
            var quote = Quotes.Where(p => p.itemID == quoteId).FirstOrDefault();
            // Three comma-joined lists of single-quoted, quote-doubled part numbers, ready to
            // place inside SQL IN clauses. partNumberList feeds the pricelist filter;
            // masterNumberList and alternateNumberList feed the inventory filter. For O'Ring and
            // X1 the list text is 'O''Ring','X1'.
            var partNumberList = "";
            var masterNumberList = "";
            var alternateNumberList = "";

            // foreach item in the enquiry items list
            var enquiryItems = QuoteEnquiryItems.Where(p => p.ParentSurfaceItemId == quoteId && p.isActive.Value).OrderBy(p => p.QuoteEnquiryItems_QuoteEnquiryItems_Sequence).ToList();
            foreach (var enquiryItem in enquiryItems)
            {
                // A missing sequence or quantity becomes 0, and a missing part number becomes an
                // empty string after trimming. A blank or whitespace-only part number therefore
                // counts as no part: such lines skip every part lookup and reach the request-item
                // check with empty part, master and description values.
                var enquiryItemSequence = enquiryItem.QuoteEnquiryItems_QuoteEnquiryItems_Sequence.GetValueOrDefault();
                var enquiryPartNumber = (enquiryItem.QuoteEnquiryItems_QuoteEnquiryItems_PartNumber ?? "").Trim();
                var enquiryQuantity = enquiryItem.QuoteEnquiryItems_QuoteEnquiryItems_Quantity.GetValueOrDefault();

                // These five values carry the resolved part through the rest of the iteration.
                // masterNumber and partNumber decide the request item's stored numbers and which
                // SQL list the part joins; description, additionalDescription and weight are
                // copied onto the request item. They stay empty or zero when the enquiry part
                // number is blank.
                var masterNumber = "";
                var partNumber = "";
                var description = "";
                var additionalDescription = "";
                var weight = 0.0M;

                // check if part number exists in part master if not check alt number, else build as new part
                if (enquiryPartNumber != "")
                {
                    // First lookup: an active parts master whose part number equals the enquiry
                    // number. On a hit the part is its own master, so partNumber and masterNumber
                    // are equal and the part later joins the master-number list rather than the
                    // alternate list.
                    var partsMaster = PartsMasters.Where(p => p.isActive.Value && p.PartsMaster_PartsMasterDetails_PartsMasterPartNumber == enquiryPartNumber).FirstOrDefault();
                    if (!utils.IsNull(partsMaster)) // part number exists in part master
                    {
                        masterNumber = partsMaster.PartsMaster_PartsMasterDetails_PartsMasterPartNumber;
                        partNumber = masterNumber;
                        description = partsMaster.PartsMaster_PartsMasterDetails_PartsMasterDescription;
                        additionalDescription = partsMaster.PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription;
                        weight = partsMaster.PartsMaster_PartsMasterDetails_PartsMasterWeightKG.GetValueOrDefault();
                    }
                    else
                    {
                        // check if part number exists as alternate number
                        var alternatePart = PartsAlternates
                                                    .Where(p => p.PartsAlternates_PartsAlternates_AlternatePartNumber == enquiryPartNumber && p.isActive.Value && p.ParentSurfaceItemId != 0)
                                                    .Select(p => new { p.PartsAlternates_PartsAlternates_AlternatePartNumber, p.PartsAlternates_PartsAlternates_PartsMasterPartNumber })
                                                    .FirstOrDefault();
                        // Second lookup, reached only when no master matched: an active alternate
                        // row attached to a parent (ParentSurfaceItemId not 0) whose alternate
                        // number equals the enquiry number, projecting just its two number
                        // columns. On a hit the alternate number becomes partNumber and the
                        // alternate's master number becomes masterNumber, so the two usually
                        // differ and the part later joins the alternate-number list.
                        if (!utils.IsNull(alternatePart)) // part exists as a alternate numebr in part master
                        {
                            partNumber = alternatePart.PartsAlternates_PartsAlternates_AlternatePartNumber;
                            masterNumber = alternatePart.PartsAlternates_PartsAlternates_PartsMasterPartNumber;

                            // Unlike the first lookup, this one has no isActive filter, so an
                            // inactive master row still supplies description, additional
                            // description and weight. If no master row carries that number, those
                            // three stay empty and zero while both numbers remain set.
                            var alternatePartsMaster = PartsMasters.Where(p => p.PartsMaster_PartsMasterDetails_PartsMasterPartNumber == masterNumber).FirstOrDefault();
                            if (!utils.IsNull(alternatePartsMaster))
                            {
                                description = alternatePartsMaster.PartsMaster_PartsMasterDetails_PartsMasterDescription; // described in part master
                                additionalDescription = alternatePartsMaster.PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription;
                                weight = alternatePartsMaster.PartsMaster_PartsMasterDetails_PartsMasterWeightKG.GetValueOrDefault();
                            }
                        }
                        else
                        {
                            // check if part exists in supplier pricelist
                            var supplierPriceListPart = SupplierPricelistParts
                                                            .Where(p => "CAT" == p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName
                                                                        && "Current" == p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus
                                                                        && enquiryPartNumber.ToUpper() == p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber.ToUpper() && p.isActive.Value)
                                                            .FirstOrDefault();

                            // Third lookup, run when neither master nor alternate matched: an
                            // active pricelist row for the single supplier name in the filter,
                            // with status Current, whose part number equals the enquiry number
                            // ignoring case. masterNumber takes the pricelist's own spelling, so
                            // an enquiry of abc-1 against ABC-1 gives partNumber abc-1 and
                            // masterNumber ABC-1, which differ and route the part to the
                            // alternate-number list.
                            if (!utils.IsNull(supplierPriceListPart)) // exists as supplier pricelist parts
                            {
                                partNumber = enquiryPartNumber;
                                masterNumber = supplierPriceListPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber;
                                description = supplierPriceListPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription;
                                additionalDescription = supplierPriceListPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription;
                                weight = supplierPriceListPart.SupplierPricelistParts_SupplierPricelistParts_WeightKG.GetValueOrDefault();

                                // create the part in the part master
                                var partMasterItem = new PartsMaster();
                                // A new parts master is filled from the pricelist row: alternates,
                                // both descriptions, both weights, and the pricelist part number
                                // in both MasterNumber and PartsMasterPartNumber. It is flagged as
                                // vetted. The enquiry spelling is not used here, only the
                                // pricelist's.
                                partMasterItem.PartsMaster_PartsMasterAlternates_AlternatePartNumbers = supplierPriceListPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers;
                                partMasterItem.PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription = supplierPriceListPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription;

                                // A CEP number is assigned only when the parts master surface has
                                // an active field with that exact name; the stored value is the
                                // field's controlPrefix followed by the result of
                                // SurfaceFields_NextControlledValue. Without that field the master
                                // is saved with no CEP number, and the alternate built below
                                // copies that unset value.
                                var partsMasterSurfaceId = this.GetSurfaceByName(typeof(PartsMaster).Name).recId;
                                var cepNumberField = SurfaceFields.Where(p => p.surfaceId == partsMasterSurfaceId && p.isActive.Value && "PartsMaster_PartsMasterDetails_PartsMasterCEPNumber" == p.surfaceFieldName).FirstOrDefault();
                                if (!utils.IsNull(cepNumberField))
                                {
                                    var nextCepNumber = SurfaceFields_NextControlledValue(cepNumberField.recId);
                                    partMasterItem.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber = cepNumberField.controlPrefix + nextCepNumber;
                                }

                                partMasterItem.PartsMaster_PartsMasterDetails_PartsMasterDescription = supplierPriceListPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription;
                                partMasterItem.PartsMaster_PartsMasterDetails_PartsMasterItemVetted = (int)WELSAVOComboEnquiryItemVetted.Yes;
                                partMasterItem.PartsMaster_PartsMasterDetails_PartsMasterPartNumber = supplierPriceListPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber;
                                partMasterItem.PartsMaster_PartsMasterDetails_MasterNumber = supplierPriceListPart.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber;
                                partMasterItem.PartsMaster_PartsMasterDetails_PartsMasterWeightKG = supplierPriceListPart.SupplierPricelistParts_SupplierPricelistParts_WeightKG.GetValueOrDefault();
                                partMasterItem.PartsMaster_PartsMasterDetails_PartsMasterWeightLBS = supplierPriceListPart.SupplierPricelistParts_SupplierPricelistParts_WeightLBS.GetValueOrDefault();
                                PartsMasters.Add(partMasterItem);

                                // The master is saved before the alternate is built, and the
                                // alternate reads partMasterItem.itemID for its parent link after
                                // that save. The alternate maps the master number to itself and
                                // carries the same CEP number, and a second save stores it.
                                this.SaveChanges(userId);

                                // create the parts alternate
                                var alternateItem = new PartsAlternate();
                                alternateItem.PartsAlternates_PartsAlternates_PartsMasterCEPNumber = partMasterItem.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber;
                                alternateItem.PartsAlternates_PartsAlternates_AlternatePartNumber = partMasterItem.PartsMaster_PartsMasterDetails_MasterNumber;
                                alternateItem.PartsAlternates_PartsAlternates_PartsMasterPartNumber = partMasterItem.PartsMaster_PartsMasterDetails_MasterNumber;
                                alternateItem.ParentSurfaceItemId = partMasterItem.itemID;
                                PartsAlternates.Add(alternateItem);

                                this.SaveChanges(userId);
                            }
                            else
                            {
                                // Fallback when no source knows the part: the enquiry number
                                // becomes both part and master number, and the description is a
                                // fixed placeholder text that is also written to the new master's
                                // description field below.
                                partNumber = enquiryPartNumber;
                                masterNumber = enquiryPartNumber;
                                description = "***Description Required***";
                                additionalDescription = "";

                                // The empty master is added and saved first because the field-data
                                // rows built below read its surfaceId and itemID after this save.
                                var partMasterItem = new PartsMaster();
                                PartsMasters.Add(partMasterItem);
                                this.SaveChanges(userId);

                                var partsMasterSurfaceId = this.GetSurface<PartsMaster>().recId;
                                // One SurfaceFieldData row is written per active field of the
                                // parts master surface, except fields typed NoEntryProvided,
                                // NumberControlled or Empty. Each row starts from neutral values
                                // (false, empty text, zero numbers, and SqlDateTime.MinValue for
                                // date and time, the smallest datetime SQL Server accepts); four
                                // fields picked by name then get real values.
                                foreach (var surfaceField in SurfaceFields.Where(p => p.surfaceId == partsMasterSurfaceId && p.isActive.Value).ToList())
                                {
                                    var needsFieldData = surfaceField.surfaceFieldTypeId != (int)FieldType.NoEntryProvided
                                                    && surfaceField.surfaceFieldTypeId != (int)FieldType.NumberControlled
                                                    && surfaceField.surfaceFieldTypeId != (int)FieldType.Empty;

                                    if (needsFieldData)
                                    {
                                        var surfaceFieldData = new SurfaceFieldData
                                        {
                                            surfaceFieldID = surfaceField.recId, surfaceFieldLookupID = 0,
                                            surfaceFieldValueBool = false, surfaceFieldValueChar = string.Empty, surfaceFieldValueDate = (DateTime)SqlDateTime.MinValue,
                                            surfaceFieldValueDecimal = 0.0M, surfaceFieldValueNum = 0, surfaceFieldValueTime = (DateTime)SqlDateTime.MinValue,
                                            surfaceId = partMasterItem.surfaceId,
                                            surfaceItemId = partMasterItem.itemID
                                        };

                                        // For the CEP number field, the field's prefix plus its
                                        // next controlled value is written both to the field row
                                        // and to the master entity, so the alternate created after
                                        // the loop can copy it.
                                        if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterCEPNumber")
                                        {
                                            var nextCepNumber = SurfaceFields_NextControlledValue(surfaceField.recId);
                                            surfaceFieldData.surfaceFieldValueChar = surfaceField.controlPrefix + nextCepNumber;

                                            partMasterItem.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber = surfaceFieldData.surfaceFieldValueChar;
                                        }
                                        else if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterDescription")
                                        {
                                            surfaceFieldData.surfaceFieldValueChar = description;
                                            partMasterItem.PartsMaster_PartsMasterDetails_PartsMasterDescription = surfaceFieldData.surfaceFieldValueChar;
                                        }
                                        else if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterItemVetted")
                                        {
                                            // The vetted flag is stored as a lookup id, so the
                                            // field row sets surfaceFieldLookupID while the entity
                                            // gets the same enum value.
                                            surfaceFieldData.surfaceFieldLookupID = (int)WELSAVOComboEnquiryItemVetted.Yes;
                                            partMasterItem.PartsMaster_PartsMasterDetails_PartsMasterItemVetted = (int)WELSAVOComboEnquiryItemVetted.Yes;
                                        }
                                        else if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterPartNumber")
                                        {
                                            // The part-number field row and both the MasterNumber
                                            // and PartsMasterPartNumber properties receive
                                            // partNumber, which here equals the trimmed enquiry
                                            // number. Fields with any other name keep the neutral
                                            // defaults.
                                            surfaceFieldData.surfaceFieldValueChar = partNumber;
                                            partMasterItem.PartsMaster_PartsMasterDetails_MasterNumber = surfaceFieldData.surfaceFieldValueChar;

                                            partMasterItem.PartsMaster_PartsMasterDetails_PartsMasterPartNumber = surfaceFieldData.surfaceFieldValueChar;
                                        }

                                        SurfaceFieldDatas.Add(surfaceFieldData);
                                    }
                                }

                                // This save stores the field rows together with the property
                                // changes made to the tracked master entity inside the loop. The
                                // alternate that follows copies those properties, so it has to be
                                // built after the loop and this save.
                                this.SaveChanges(userId);

                                var alternateItem = new PartsAlternate();
                                alternateItem.PartsAlternates_PartsAlternates_PartsMasterCEPNumber = partMasterItem.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber;
                                alternateItem.PartsAlternates_PartsAlternates_AlternatePartNumber = partMasterItem.PartsMaster_PartsMasterDetails_MasterNumber;
                                alternateItem.PartsAlternates_PartsAlternates_PartsMasterPartNumber = partMasterItem.PartsMaster_PartsMasterDetails_MasterNumber;
                                alternateItem.ParentSurfaceItemId = partMasterItem.itemID;
                                PartsAlternates.Add(alternateItem);

                                this.SaveChanges(userId);
                            }
                        }
                    }

                    // Runs for every non-blank enquiry number, whichever branch resolved it.
                    // partNumber is added unless its quoted form already appears as a substring of
                    // the list; with part abc-1 and master ABC-1 both enter, giving
                    // 'abc-1','ABC-1', since the check is case-sensitive.
                    if (partNumber != "" && !partNumberList.Contains("'" + partNumber.Replace("'", "''") + "'"))
                    {
                        if (partNumberList == "")
                            partNumberList = "'" + partNumber.Replace("'", "''") + "'";
                        else
                            partNumberList = partNumberList + ",'" + partNumber.Replace("'", "''") + "'";
                    }

                    // The master number is added only when it differs from the part number, with
                    // the same escaping and substring check, so an alternate enquiry puts both the
                    // alternate and its master into the pricelist filter.
                    if (partNumber != "" && masterNumber != "" && masterNumber != partNumber && !partNumberList.Contains("'" + masterNumber.Replace("'", "''") + "'"))
                    {
                        if (partNumberList == "")
                            partNumberList = "'" + masterNumber.Replace("'", "''") + "'";
                        else
                            partNumberList = partNumberList + ",'" + masterNumber.Replace("'", "''") + "'";
                    }
                }

                // get quote request items item, check if quantity is different, update qty values on quote request item, re calculate quote item quantities
                var quoteRequestItemManagement = new oQuoteRequestItems();

                // Loads the active request item of this quote with the same item sequence; the
                // criteria go in as a comma-joined name list and a matching comma-joined value
                // list. If several match, the last one is kept; if none match, the object built
                // just above is kept and the recId == 0 test further down decides whether it gets
                // inserted.
                foreach (var requestItemRow in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oQuoteRequestItems), "ParentSurfaceItemId,isActive,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence", quoteId.ToString() + ",1," + enquiryItemSequence.ToString(), "", Constants.PUBL_PREFIX, false))
                {
                    quoteRequestItemManagement = (oQuoteRequestItems)requestItemRow;
                }

                // Leaves the request item untouched when nothing would change. The first half
                // matches a request item with no required quantity whose enquiry line has no part
                // or no quantity; the second matches one whose quantity and stored part number
                // already equal what this pass would write. Example: required 4, enquiry quantity
                // 4, stored part X1 and resolved part X1 skip all updates.
                if ((quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0 && (enquiryPartNumber == "" || enquiryQuantity == 0))
                    || (quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == enquiryQuantity
                        && quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber == (masterNumber == "" ? enquiryPartNumber : partNumber)))
                {
                    // if part or qty is not valid then remove item
                    if (quoteRequestItemManagement.recId > 0 && quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0 && (enquiryPartNumber == "" || enquiryQuantity == 0))
                    {
                        // Only a saved request item (recId above 0) with zero required quantity
                        // and a blank part or zero quantity is removed: its published row is
                        // deleted and each matching pal_ surface item is flagged deleted and
                        // inactive.
                        framework_business.xData.DeletePublishedSurfaceItem(quoteRequestItemManagement.surfaceId, quoteRequestItemManagement.itemID);

                        // The request item's itemID is the recId of its surface item, as the
                        // insert path below sets it, so this lookup finds that surface item by
                        // recId in the pal_ tables.
                        foreach (var surfaceItemRow in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurfaceItem), Constants.RECID, quoteRequestItemManagement.itemID.ToString(), "", "pal_", false))
                        {
                            // mark the surface item as deleted
                            ((oSurfaceItem)surfaceItemRow).isDeleted = true;
                            ((oSurfaceItem)surfaceItemRow).isActive = false;
                            xData.UpdateTyped(Constants.RECID, ((oSurfaceItem)surfaceItemRow).recId.ToString(), typeof(oSurfaceItem), (oSurfaceItem)surfaceItemRow, "pal_", false);
                        }
                    }
                    // continue moves to the next enquiry line and bypasses the list-building at
                    // the end of the loop body; partNumberList was already filled before this
                    // point.
                    continue;
                }
                else
                {
                    // if quanity is updated then update quote request item, and re calculate quantities

                    // if quanity or part changes, re calc quote item quantities
                    if (quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0) // insert new entry
                    {
                        // A request item with no required quantity is filled like a new one:
                        // outstanding and required both take the enquiry quantity and nothing is
                        // selected. Example: enquiry 6 gives outstanding 6, required 6, selected
                        // 0.
                        quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = enquiryQuantity;
                        quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = enquiryQuantity;
                        quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 0;
                    }
                    else
                    {
                        // Selections are undone when the stored part no longer matches the
                        // resolved one while some quantity is selected, or when the enquiry
                        // quantity falls below the selected quantity. Otherwise only required and
                        // outstanding change.
                        if ((quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected > 0
                                && quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber != (masterNumber == "" ? enquiryPartNumber : partNumber))
                            || enquiryQuantity < quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected)
                        {
                            // reselect
                            var quantityToDeduct = 0;
                            // A changed part releases the whole selected quantity and resets the
                            // item as if new. Example: selected 3 on part X1, enquiry now
                            // resolving Y2 with quantity 5: deduct 3, outstanding 5, required 5,
                            // selected 0.
                            if (quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber != (masterNumber == "" ? enquiryPartNumber : partNumber))
                            {
                                quantityToDeduct = quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected;
                                quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = enquiryQuantity;
                                quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = enquiryQuantity;
                                quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 0;
                            }
                            else
                            {
                                // Same part, lower quantity: only the excess is released and the
                                // item stays fully selected. Example: selected 8, enquiry 5:
                                // deduct 3, outstanding 0, required 5, selected 5.
                                quantityToDeduct = quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected - enquiryQuantity;
                                quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = 0;
                                quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = enquiryQuantity;
                                quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = enquiryQuantity;
                            }

                            // The lookup uses the request item's stored part and master numbers,
                            // which still hold the previous values because they are overwritten
                            // only after this block; that order points the deduction at quote
                            // items selected for the old part. Both numbers are quote-doubled
                            // before going into the SQL text.
                            var quoteItemSQL = string.Format(@"select * from publ_QuoteItems 
                                                        where ParentSurfaceItemId = {0} 
                                                        and isActive = 1 
                                                        and (
                                                            QuoteItems_QuoteItems_QuoteItemsPartNumber = '{1}' 
                                                            or QuoteItems_QuoteItems_PartsMasterPartNumber = '{2}'
                                                        )", quoteId, (quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber ?? "").Replace("'", "''"), (quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber ?? "").Replace("'", "''"));

                            // Quote items come newest first (itemID DESC), and the deduction
                            // drains them in that order until nothing is left. Example: deducting
                            // 5 over selected 3 then 4 sets the first to 0 leaving 2, then the
                            // second to 2; later items are left alone. Each changed item is saved
                            // immediately.
                            var matchingQuoteItems = xData.GetCustomCollection(Constants.RECID, typeof(oQuoteItems), quoteItemSQL, "itemID DESC", Constants.PUBL_PREFIX, false);
                            foreach (var quoteItemRow in matchingQuoteItems) // deduct qty from quote item
                            {
                                if (quantityToDeduct > 0)
                                {
                                    var quoteItem = (oQuoteItems)quoteItemRow;

                                    if (quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected >= quantityToDeduct)
                                    {
                                        quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected - quantityToDeduct;
                                        quantityToDeduct = 0;
                                    }
                                    else
                                    {
                                        quantityToDeduct = quantityToDeduct - quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected;
                                        quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;
                                    }

                                    xData.UpdateTyped(Constants.RECID, quoteItem.recId.ToString(), typeof(oQuoteItems), quoteItem, Constants.PUBL_PREFIX, false);
                                }
                            }
                        }
                        else
                        {
                            // quanity update
                            quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = (enquiryQuantity - quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected);
                            // Same part and a quantity at or above the selection: outstanding
                            // becomes the unselected remainder and required follows the enquiry.
                            // Example: enquiry 10 with 4 selected gives outstanding 6, required
                            // 10.
                            quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = enquiryQuantity;
                        }
                    }

                    // These fields are written on every insert, update and reselect path. When no
                    // master number was resolved, the master is stored as the text Not found and
                    // the part number as the raw enquiry number; otherwise the resolved partNumber
                    // is stored, the same value the skip and reselect checks compare against.
                    quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription = description;
                    quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsAdditionalDescription = additionalDescription;
                    quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = masterNumber == "" ? "Not found" : masterNumber;
                    quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = masterNumber == "" ? enquiryPartNumber : partNumber;
                    quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG = weight;

                    // A new request item needs a pal_ surface item first: the recId that SaveTyped
                    // returns for it becomes the request item's itemID, which links the two and is
                    // what the delete path searches on. Surface id 3055 goes on both records, and
                    // the item gets this quote as parent and the enquiry line's sequence, which
                    // the per-sequence lookup uses on later runs.
                    if (quoteRequestItemManagement.recId == 0)
                    {
                        var surfaceItem = new oSurfaceItem();
                        surfaceItem.createdBy = userId;
                        surfaceItem.dateCreated = DateTime.Now;
                        surfaceItem.isActive = true;
                        surfaceItem.surfaceId = 3055;
                        surfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_", false);
                        quoteRequestItemManagement.isActive = true;
                        quoteRequestItemManagement.itemID = surfaceItem.recId;
                        quoteRequestItemManagement.ParentSurfaceItemId = quoteId;
                        quoteRequestItemManagement.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence = enquiryItemSequence;
                        quoteRequestItemManagement.surfaceId = surfaceItem.surfaceId;
                        quoteRequestItemManagement.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteRequestItems), quoteRequestItemManagement, Constants.PUBL_PREFIX, false);
                    }
                    else
                    {
                        // An existing request item is rewritten in place, keyed by its recId.
                        xData.UpdateTyped(Constants.RECID, quoteRequestItemManagement.recId.ToString(), typeof(oQuoteRequestItems), quoteRequestItemManagement, Constants.PUBL_PREFIX, false);
                    }
                }

                // add elements to the part number list funcs
                if (masterNumber != "")
                {
                    // A part that is its own master goes into the master list; otherwise the
                    // resolved part number goes into the alternate list. There is no duplicate
                    // check here, unlike partNumberList, so a repeated part is listed again, which
                    // an SQL IN clause accepts.
                    if (masterNumber == partNumber)
                    {
                        if (masterNumberList == "")
                            masterNumberList = "'" + masterNumber.Replace("'", "''") + "'";
                        else
                            masterNumberList = masterNumberList + ",'" + masterNumber.Replace("'", "''") + "'";
                    }
                    else if (partNumber != "")
                    {
                        if (alternateNumberList == "")
                            alternateNumberList = "'" + partNumber.Replace("'", "''") + "'";
                        else
                            alternateNumberList = alternateNumberList + ",'" + partNumber.Replace("'", "''") + "'";
                    }
                }
            } // end foreeach

            // Missing or unparsable margin text becomes 0, which makes selling price equal cost.
            // Every quote item created below, and every cost rewritten in the buyout pass, uses
            // this one margin.
            var defaultMargin = quote.QuoteItems_QuoteItems_QuoteItemsDefaultMargin.TryParseDecimal().GetValueOrDefault();

            // get time the current quote, append data to the qoute items surface, inventory and supplier pricelist
            // inventory join
            var inventoryFilter = "";
            var pricelistFilter = "";

            // Builds the inventory condition from the master list on the master column and the
            // alternate list on the alternate column, joined with or. Example: masters 'A','B' and
            // alternate 'C' give master in ('A','B') or alternate in ('C'). With both lists empty
            // no inventory query runs.
            if (!Extensions.IsEmpty(masterNumberList))
                inventoryFilter = " InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber in (" + masterNumberList + ") ";

            if (!Extensions.IsEmpty(alternateNumberList))
            {
                if (Extensions.IsEmpty(inventoryFilter))
                    inventoryFilter = " InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber in (" + alternateNumberList + ") ";
                else
                    inventoryFilter = inventoryFilter + " or InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber in (" + alternateNumberList + ") ";
            }

            // The pricelist condition matches pricelist part numbers against partNumberList, which
            // holds enquiry, alternate and master numbers; it is empty only when every enquiry
            // line had a blank part number.
            if (!Extensions.IsEmpty(partNumberList))
                pricelistFilter = " SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber in (" + partNumberList + ") ";

            // The or-joined inventory condition is wrapped in parentheses because it is appended
            // after isActive = 1 and; without them the or would let inactive rows in through the
            // alternate branch.
            if (!Extensions.IsEmpty(inventoryFilter))
                inventoryFilter = " ( " + inventoryFilter + " ) ";

            var inventoryDataTable = new DataTable();
            if (!Extensions.IsEmpty(inventoryFilter))
            {
                // Looks for surface records named InventoryItems: a published surface is read from
                // publ_InventoryItems with an isActive filter, otherwise from qt_InventoryItems
                // without one. If several surfaces carry the name, the table from the last one is
                // kept.
                foreach (var surfaceRow in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurface), "name", "InventoryItems", "", "pal_", false))
                {
                    var inventorySurface = (oSurface)surfaceRow;

                    if (inventorySurface.isPublished)
                        inventoryDataTable = framework_business.xData.GetCustomTypedTable("select * from publ_InventoryItems where isActive = 1 and " + inventoryFilter + " ", false);
                    else
                        inventoryDataTable = framework_business.xData.GetCustomTypedTable("select * from qt_InventoryItems where " + inventoryFilter, false);
                }
            }

            if (!utils.IsNull(inventoryDataTable))
            {
                // a stock item the quote already offered before this run is not added again
                var offeredStock = QuoteItems.Where(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && p.QuoteItems_QuoteItems_QuoteItemsSupplier == "CEP Inventory").ToList();
                // The snapshot above is read once, before any inserts, and a row is skipped when
                // an offered item has the same unique number and the same master part number.
                // Items created in this loop are not added to the snapshot.
                foreach (DataRow inventoryRow in inventoryDataTable.Rows)
                {
                    if (offeredStock.Any(p => p.QuoteItems_QuoteItems_InventoryItemsUniqueNumber == inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber"].ToString()
                        && p.QuoteItems_QuoteItems_PartsMasterPartNumber == inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber"].ToString()))
                        continue;

                    // create quote items object, this will append all values(if joined)
                    var surfaceItem = new oSurfaceItem();
                    // Each quote item needs its own pal_ surface item with surface id 3058; the
                    // recId that SaveTyped returns for it becomes the quote item's itemID.
                    // Pricelist quote items follow the same pattern further on.
                    surfaceItem.createdBy = userId;
                    surfaceItem.dateCreated = DateTime.Now;
                    surfaceItem.isActive = true;
                    surfaceItem.surfaceId = 3058;
                    surfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_", false);
                    var quoteItem = new oQuoteItems();
                    quoteItem.isActive = true;
                    quoteItem.itemID = surfaceItem.recId;
                    quoteItem.ParentSurfaceItemId = quoteId;
                    quoteItem.QuoteItems_QuoteItems_InventoryItemsUniqueNumber = inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber"].ToString();
                    quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber = inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber"].ToString();
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsBinLocation = "";
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsBrand = inventoryRow["InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsBrand"].ToString();
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsCategory = inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCategory"].ToString();
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsCondition = inventoryRow["InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsCondition"].ToString();
                    var inventoryCost = 0.0M;
                    // Numeric inventory columns are parsed from text with TryParse, so a null or
                    // unparsable average cost gives cost 0, and the same holds for the available
                    // total parsed below, which gives quantity 0.
                    decimal.TryParse(inventoryRow["InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost"].ToString(), out inventoryCost);
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice = inventoryCost;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsLeadTime = "STOCK";
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsMargin = defaultMargin;

                    quoteItem.QuoteItems_QuoteItems_QuoteItemsMinorCode = inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsMinorCode"].ToString();
                    var alternatePartNumber = inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber"].ToString();
                    // Stock with no alternate number is quoted under its master part number, so
                    // the quote item's part number falls back to the master.
                    if (alternatePartNumber == "")
                        alternatePartNumber = quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber = alternatePartNumber;
                    var inventoryQuantity = 0;
                    Int32.TryParse(inventoryRow["InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalAvailable"].ToString(), out inventoryQuantity);
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = inventoryQuantity;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;
                    // Selling price is cost divided by one minus the margin fraction. Example:
                    // margin 25 gives divisor 0.75, so cost 300 sells at 400. A margin of 100
                    // gives divisor 0, which is caught and yields selling price 0.
                    var marginDivisor = (1.0M - defaultMargin / 100.0M);
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice = marginDivisor == 0m ? 0m : quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice / marginDivisor;
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsSubcategory = inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSubcategory"].ToString();
                    // Stock items carry the fixed inventory supplier label and ZAR currency; the
                    // offered-stock check above looks for that label, and the buyout pass leaves
                    // it out.
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier = "CEP Inventory";
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = "ZAR";
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = "";

                    // will we get the data from the quote request items to join in
                    var quoteRequestItemsSQL = string.Format(@"select * from publ_QuoteRequestItems where ParentSurfaceItemId = {0} and isActive = 1
                                                    and (
                                                        QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = '{1}' 
                                                        or QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = '{2}'
                                                    )", quoteId, (quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber ?? "").Replace("'", "''"), (quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber ?? "").Replace("'", "''"));

                    // Request items of this quote match when their master number equals the stock
                    // master number or their part number equals the quote item's part number.
                    // Ordered by item sequence, the first one supplies sequence, weight and
                    // description, and the loop stops; with no match these fields stay unset.
                    var matchingRequestItems = xData.GetCustomCollection(Constants.RECID, typeof(oQuoteRequestItems), quoteRequestItemsSQL, "QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence", Constants.PUBL_PREFIX, false);
                    foreach (var requestItemRow in matchingRequestItems)
                    {
                        var requestItem = (oQuoteRequestItems)requestItemRow;
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsSequenceNumber = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence;
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG;
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription;
                        break;
                    }

                    // Stock items get supplier sequence 0, while pricelist items get 1, 2 or 3 by
                    // supplier name.
                    quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = 0;

                    quoteItem.surfaceId = surfaceItem.surfaceId;
                    quoteItem.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteItems), quoteItem, Constants.PUBL_PREFIX, false);
                }
            }

            // supplier pricelist join
            var supplierPricelistDataTable = new DataTable();
            if (!Extensions.IsEmpty(pricelistFilter))
            {
                // Runs once per surface record named SupplierPricelistParts, each time replacing
                // the table with a fresh query result.
                foreach (var surfaceRow in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oSurface), "name", "SupplierPricelistParts", "", "pal_", false))
                {
                    var supplierPricelistSurface = (oSurface)surfaceRow;

                    // The query has two halves joined by UNION, which also drops identical rows.
                    // The first half covers the two supplier names in its IN clause: each row gets
                    // alternateMaster, the master number its part maps to through PartsAlternates,
                    // or its own part number when no alternate row matches.
                    var spSQL = new System.Text.StringBuilder();
                    spSQL.AppendLine("select SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice  ");
                    spSQL.AppendLine("from ( ");
                    spSQL.AppendLine("     select SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName,  ");
                    spSQL.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber, ");
                    spSQL.AppendLine("     ISNULL(m.PartsAlternates_PartsAlternates_PartsMasterPartNumber, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber) as alternateMaster, ");

                    spSQL.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand, ");
                    spSQL.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition, ");
                    spSQL.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency, ");
                    spSQL.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime, ");
                    spSQL.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, ");
                    spSQL.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability, ");
                    spSQL.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote, ");
                    spSQL.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice,  ");
                    // ROW_NUMBER ranks rows within each group of supplier, resolved master, brand,
                    // condition, currency, lead time, alternate numbers, note and availability by
                    // sales price, highest first, and the outer filter keeps rank 1. Part number
                    // is not in the group, so two numbers that map to one master collapse to one
                    // row. Example: prices 100 and 120 under the same master and terms keep the
                    // 120 row.
                    spSQL.AppendLine("     ROW_NUMBER() OVER (PARTITION BY  ");
                    spSQL.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName,   ");
                    spSQL.AppendLine("         ISNULL(m.PartsAlternates_PartsAlternates_PartsMasterPartNumber, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber),  ");
                    spSQL.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand,  ");
                    spSQL.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition,  ");
                    spSQL.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency,  ");
                    spSQL.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime,  ");
                    spSQL.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers,  ");
                    spSQL.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote,  ");
                    spSQL.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability   ");
                    spSQL.AppendLine("         ORDER BY SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice DESC) priceRank  ");
                    spSQL.AppendLine("     from publ_SupplierPricelistParts p   ");
                    spSQL.AppendLine("     left outer join publ_PartsAlternates m on m.PartsAlternates_PartsAlternates_AlternatePartNumber = p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber   ");
                    // pricelistFilter is appended unqualified; its column exists only on
                    // publ_SupplierPricelistParts in this join, so it limits the pricelist rows
                    // before they are ranked.
                    spSQL.AppendLine("     where p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current'  ");
                    spSQL.AppendLine("     and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName IN ('CAT', 'SURPLUS WAREHOUSE')  ");
                    spSQL.AppendLine("     and   " + pricelistFilter + " ");
                    spSQL.AppendLine(") t   ");
                    spSQL.AppendLine("where t.priceRank = 1  ");

                    spSQL.AppendLine("union  ");

                    // The second half returns every active, current, filtered row of all other
                    // suppliers without ranking, so those suppliers can contribute several rows
                    // for one part.
                    spSQL.AppendLine("select SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote, ");
                    spSQL.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice ");
                    spSQL.AppendLine("from publ_SupplierPricelistParts p ");
                    spSQL.AppendLine("where " + pricelistFilter + "  ");
                    spSQL.AppendLine("and p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current' ");
                    spSQL.AppendLine("and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName NOT IN ('CAT', 'SURPLUS WAREHOUSE') ");

                    supplierPricelistDataTable = framework_business.xData.GetCustomTypedTable(spSQL.ToString(), false);
                }
            }

            if (supplierPricelistDataTable != null)
            {
                foreach (DataRow pricelistRow in supplierPricelistDataTable.Rows)
                {
                    // check if item haven't already been quoted, if we already got that quote item then don't create another one
                    var isNewQuoteItem = true;
                    // All active quote items of this quote are re-read for each pricelist row; an
                    // existing item with the same part number, brand, condition and supplier, each
                    // compared ignoring case, keeps a second copy from being created.
                    var pricelistPartNumber = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
                    // the text fields are compared here, since a comma in one would split the comma-joined criteria
                    foreach (var existingQuoteItem in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oQuoteItems), "isActive,ParentSurfaceItemId", "1," + quoteId.ToString(), "", Constants.PUBL_PREFIX, false).Cast<oQuoteItems>()
                        .Where(p => string.Equals(p.QuoteItems_QuoteItems_QuoteItemsPartNumber, pricelistPartNumber, StringComparison.OrdinalIgnoreCase)
                            && string.Equals(p.QuoteItems_QuoteItems_QuoteItemsBrand, pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand"].ToString(), StringComparison.OrdinalIgnoreCase)
                            && string.Equals(p.QuoteItems_QuoteItems_QuoteItemsCondition, pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition"].ToString(), StringComparison.OrdinalIgnoreCase)
                            && string.Equals(p.QuoteItems_QuoteItems_QuoteItemsSupplier, pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName"].ToString(), StringComparison.OrdinalIgnoreCase)))
                    {
                        isNewQuoteItem = false;
                    }

                    if (isNewQuoteItem)
                    {
                        // create quote items object, this will append all values(if joined)
                        var surfaceItem = new oSurfaceItem();
                        surfaceItem.createdBy = userId;
                        surfaceItem.dateCreated = DateTime.Now;
                        surfaceItem.isActive = true;
                        surfaceItem.surfaceId = 3058;
                        surfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_", false);
                        var quoteItem = new oQuoteItems();
                        quoteItem.isActive = true;
                        quoteItem.itemID = surfaceItem.recId;
                        quoteItem.ParentSurfaceItemId = quoteId;
                        quoteItem.QuoteItems_QuoteItems_InventoryItemsUniqueNumber = "";
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsBinLocation = "";
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsBrand = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand"].ToString();
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsCategory = "";
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsCondition = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition"].ToString();
                        var supplierCost = 0.0M;
                        decimal.TryParse(pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice"].ToString(), out supplierCost);
                        var currency = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency"].ToString();

                        // Costs in a currency other than ZAR are multiplied by the buy rate of the
                        // first active exchange-rate entry for that currency. Example: 100 at rate
                        // 18.5 becomes 1850. If no entry exists or the rate text does not parse,
                        // the cost stays in the supplier's currency; the supplier's currency code
                        // is still stored on the item below.
                        if (currency != "" && currency != "ZAR")
                        {
                            var exchangeRateEntry = ExhangeRates.Where(p => p.isActive.Value && p.ExchangeRateManagement_ExchangeRateManagement_ForexCurrency == currency).FirstOrDefault();
                            if (!utils.IsNull(exchangeRateEntry))
                            {
                                var buyRate = exchangeRateEntry.ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate.TryParseDecimal();
                                if (buyRate.HasValue)
                                    supplierCost = supplierCost * buyRate.Value;
                            }
                        }
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice = supplierCost;
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsLeadTime = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime"].ToString();
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsMargin = defaultMargin;
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsMinorCode = "";
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
                        var availableQuantity = 0;
                        Int32.TryParse(pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability"].ToString(), out availableQuantity);
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = availableQuantity;
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;
                        // Same selling-price rule as for stock, applied to the converted cost.
                        var marginDivisor = (1.0M - defaultMargin / 100.0M);
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice = marginDivisor == 0m ? 0m : quoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice / marginDivisor;
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsSubcategory = "";
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName"].ToString();
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote"].ToString();
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = currency;

                        // will we get the data from the quote request items to join in
                        var quoteRequestItemPartNumber = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers"].ToString();
                        if (Extensions.IsEmpty(quoteRequestItemPartNumber))
                            quoteRequestItemPartNumber = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();

                        var quoteRequestItemsSQL = string.Format(@"select * from publ_QuoteRequestItems where ParentSurfaceItemId = {0} and isActive = 1 
                                                            and (
                                                                QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = '{1}' 
                                                                or QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = '{2}'
                                                            )", quoteId, (quoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber ?? "").Replace("'", "''"), (quoteRequestItemPartNumber ?? "").Replace("'", "''"));

                        var matchingRequestItems = xData.GetCustomCollection(Constants.RECID, typeof(oQuoteRequestItems), quoteRequestItemsSQL, "QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence", Constants.PUBL_PREFIX, false);
                        foreach (var requestItemRow in matchingRequestItems)
                        {
                            var requestItem = (oQuoteRequestItems)requestItemRow;
                            quoteItem.QuoteItems_QuoteItems_QuoteItemsSequenceNumber = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence;
                            quoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG;
                            quoteItem.QuoteItems_QuoteItems_QuoteItemsDescription = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription;
                            quoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber;
                            break;
                        }

                        // Supplier sequence ranks the inventory label 1, the one supplier name
                        // tested second 2, and every other supplier 3.
                        quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier == "CEP Inventory" ? 1 : quoteItem.QuoteItems_QuoteItems_QuoteItemsSupplier == "CAT" ? 2 : 3;

                        quoteItem.surfaceId = surfaceItem.surfaceId;
                        quoteItem.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteItems), quoteItem, Constants.PUBL_PREFIX, false);
                    }
                }
            }

            // add suppliers to buyout
            var supplierSQL = string.Format(@"
                select 
                    MAX(QuoteItems_QuoteItems_QuoteItemsSupplierCurrency) as QuoteItems_QuoteItems_QuoteItemsSupplierCurrency, 
                    QuoteItems_QuoteItems_QuoteItemsSupplier 
                from publ_QuoteItems 
                where isActive = 1 
                    and QuoteItems_QuoteItems_QuoteItemsSupplier <> 'CEP Inventory' 
                    and ParentSurfaceItemId = {0} 
                group by QuoteItems_QuoteItems_QuoteItemsSupplier ", quoteId);

            // Groups this quote's active non-inventory quote items by supplier name, one row per
            // supplier. MAX picks one currency when a supplier's items carry several, the highest
            // code in sort order: EUR and USD give USD.
            var supplierList = framework_business.xData.GetCustomTypedTable(supplierSQL, false);
            if (supplierList != null && supplierList.Rows.Count > 0)
            {
                foreach (DataRow supplierGroupRow in supplierList.Rows)
                {
                    var supplierTradingName = supplierGroupRow["QuoteItems_QuoteItems_QuoteItemsSupplier"].ToString();
                    var currency = supplierGroupRow["QuoteItems_QuoteItems_QuoteItemsSupplierCurrency"].ToString();

                    // Contact details come from qt_Suppliers by exact trading name with quotes
                    // doubled. When several supplier records match, contact names from all of them
                    // accumulate, while email, phone, VAT, currency, discount and lead time are
                    // taken from the last one.
                    var contactSQL = "SELECT * FROM dbo.qt_Suppliers WHERE SupplierDetails_SupplierDetails_SupplierTradingName = '" + supplierTradingName.Replace("'", "''") + "'";
                    var contactPerson = "";
                    var telephone = "";
                    var email = "";
                    var vat = "";
                    var foreignSupplierCurrency = "";
                    var discount = "";
                    var leadtime = "";

                    foreach (var supplierRecord in xData.GetCustomCollection(Constants.RECID, typeof(oSuppliers), contactSQL, "", Constants.PUBL_PREFIX, false))
                    {
                        var supplier = (oSuppliers)supplierRecord;

                        // Child surface 3038 of the supplier is read for contact rows; each adds
                        // name and surname separated by a space, and contacts are joined with a
                        // comma and space, so two contacts give A B, C D.
                        foreach (DataRow contactRow in framework_business.xData.GetChildSurfaceQueryData(3038, supplier.itemID, userId, false).Rows)
                        {
                            if (contactPerson == "")
                                contactPerson = contactRow["ContactDetails_ContactDetails_ContactName"].ToString() + " " + contactRow["ContactDetails_ContactDetails_ContactSurname"].ToString();
                            else
                                contactPerson = contactPerson + ", " + contactRow["ContactDetails_ContactDetails_ContactName"].ToString() + " " + contactRow["ContactDetails_ContactDetails_ContactSurname"].ToString();
                        }

                        email = supplier.SupplierDetails_SupplierDetails_SupplierPrimaryEmail;
                        telephone = supplier.SupplierDetails_SupplierDetails_SupplierTelephone;
                        vat = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRate;
                        foreignSupplierCurrency = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency;
                        discount = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount;
                        leadtime = supplier.SupplierDetails_SupplierDetails_SupplierDefaultLeadtime;
                    }

                    // get the exchange rate to convert the currency value to ZAR
                    var exchangeRate = 0.0M;
                    // exchangeRate stays 0 for ZAR, an empty currency, a missing entry or an
                    // unparsable rate; buyout items below then get a forex cost of 0 instead of
                    // dividing by it.
                    if (!Extensions.IsEmpty(currency) && currency != "ZAR")
                    {
                        var exchangeRateEntry = ExhangeRates.Where(p => p.isActive.Value && p.ExchangeRateManagement_ExchangeRateManagement_ForexCurrency == currency).FirstOrDefault();
                        if (!utils.IsNull(exchangeRateEntry))
                        {
                            var buyRate = exchangeRateEntry.ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate.TryParseDecimal();
                            if (buyRate.HasValue)
                                exchangeRate = buyRate.Value;
                        }

                        // get the currency symbol
                        var forexCurrency = Currencies.Where(p => p.Currencies_Currencies_CurrencyCode == currency).FirstOrDefault();
                        if (!utils.IsNull(forexCurrency))
                        {
                            var currencySymbol = forexCurrency.Currencies_Currencies_CurrencySymbol;
                        }
                    }

                    // Finds an existing buyout supplier on this quote by trading name, ignoring
                    // case and without an isActive filter; the last match wins. Only a supplier
                    // whose recId is still 0 after the search is created, so reruns reuse the
                    // record and do not refresh its contact, rate or freight values.
                    var buyoutSupplier = new oQuoteBuyoutSuppliers();
                    foreach (var existingSupplier in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oQuoteBuyoutSuppliers), "ParentSurfaceItemId", quoteId.ToString(), "", Constants.PUBL_PREFIX, false).Cast<oQuoteBuyoutSuppliers>()
                        .Where(p => string.Equals(p.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName, supplierTradingName, StringComparison.OrdinalIgnoreCase)))
                    {
                        buyoutSupplier = existingSupplier;
                    }

                    if (buyoutSupplier.recId == 0)
                    {
                        // create supplier

                        var surfaceItem = new oSurfaceItem();
                        // Buyout suppliers get a pal_ surface item with surface id 3061; phone,
                        // email, contacts, currency, discount and lead time come from the supplier
                        // lookup, and the exchange rate from the step above.
                        surfaceItem.createdBy = userId;
                        surfaceItem.dateCreated = DateTime.Now;
                        surfaceItem.isActive = true;
                        surfaceItem.isDeleted = false;
                        surfaceItem.surfaceId = 3061;
                        surfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_", false);

                        buyoutSupplier.isActive = true;
                        buyoutSupplier.itemID = surfaceItem.recId;
                        buyoutSupplier.ParentSurfaceItemId = quoteId;
                        buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName = supplierTradingName;
                        buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierTelephone = telephone;
                        buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierEmail = email;
                        buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson = contactPerson;
                        var vatRate = 0.0M;
                        // VAT text that does not parse becomes 0.
                        decimal.TryParse(vat, out vatRate);
                        buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierVATRate = vatRate;
                        buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency = foreignSupplierCurrency;
                        buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate = exchangeRate;
                        buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount = discount;
                        buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime = leadtime;

                        buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType = (int)QuoteBuyoutSuppliersQuoteBuyoutQuoteType.Normal; // default to Stock

                        var freight = 0.0M;
                        // Freight comes from qt_ freight rows whose trading name matches ignoring
                        // case; the last matching row wins and 0 is kept when none match. It is
                        // applied later as a percentage of each buyout item's cost.
                        foreach (var freightRow in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oFreightManagement), "", "", "", "qt_", false).Cast<oFreightManagement>()
                            .Where(p => string.Equals(p.FreightManagement_FreightManagement_SupplierTradingName, supplierTradingName, StringComparison.OrdinalIgnoreCase)))
                        {
                            freight = Convert.ToDecimal(freightRow.FreightManagement_FreightManagement_Freight);
                        }

                        buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight = freight;
                        buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty = 0.0M;
                        buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus = (int)QuoteBuyoutSuppliersQuoteBuyoutSupplierStatus.New; // pending

                        buyoutSupplier.surfaceId = surfaceItem.surfaceId;
                        buyoutSupplier.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteBuyoutSuppliers), buyoutSupplier, Constants.PUBL_PREFIX, false);
                    }

                    // get upplier items for this supplier
                    // names are compared here, not in the criteria, since a comma in one would split the comma-joined values
                    var supplierItems = xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oQuoteItems), "isActive,ParentSurfaceItemId", "1," + quoteId.ToString(), "", Constants.PUBL_PREFIX, false).Cast<oQuoteItems>()
                        .Where(p => string.Equals(p.QuoteItems_QuoteItems_QuoteItemsSupplier, supplierTradingName, StringComparison.OrdinalIgnoreCase)).ToList();
                    // Quote items for this supplier are read after both quote-item passes, so
                    // items created in this run are included. If there are any, buyout items are
                    // built from them; otherwise the buyout is filled from the quote's request
                    // items.
                    if (supplierItems != null && supplierItems.Count > 0)
                    {
                        // add supplier items to buyout
                        foreach (var supplierQuoteItem in supplierItems)
                        {
                            var buyoutSupplierItem = new oQuoteBuyoutItems();
                            // A quote item is skipped when this buyout supplier already has a
                            // buyout item with the same master part number, ignoring case, so two
                            // quote items of one supplier that share a master number yield one
                            // buyout item.
                            foreach (var existingItem in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oQuoteBuyoutItems), "ParentSurfaceItemId", buyoutSupplier.itemID.ToString(), "", Constants.PUBL_PREFIX, false).Cast<oQuoteBuyoutItems>()
                                .Where(p => string.Equals(p.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber, supplierQuoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber, StringComparison.OrdinalIgnoreCase)))
                            {
                                buyoutSupplierItem = existingItem;
                            }

                            if (buyoutSupplierItem.recId == 0)
                            {
                                //transfer quote items to buyout
                                var surfaceItem = new oSurfaceItem();
                                // Each new buyout item gets a pal_ surface item with surface id
                                // 3059 and hangs under the buyout supplier's itemID.
                                surfaceItem.createdBy = userId;
                                surfaceItem.dateCreated = DateTime.Now;
                                surfaceItem.isActive = true;
                                surfaceItem.isDeleted = false;
                                surfaceItem.surfaceId = 3059;
                                surfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_", false);

                                buyoutSupplierItem.isActive = true;
                                buyoutSupplierItem.itemID = surfaceItem.recId;
                                buyoutSupplierItem.ParentSurfaceItemId = buyoutSupplier.itemID;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = supplierQuoteItem.QuoteItems_QuoteItems_PartsMasterPartNumber;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = supplierQuoteItem.QuoteItems_QuoteItems_QuoteItemsBrand;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = supplierQuoteItem.QuoteItems_QuoteItems_QuoteItemsCondition;
                                // Quote-item costs are already in ZAR, so the forex cost divides
                                // by the supplier's exchange rate. Example: 1850 at rate 18.5
                                // gives 100 forex; a rate of 0 leaves the forex cost at 0.
                                var supplierCost = supplierQuoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice;
                                var costPriceForex = 0.0M;
                                if (exchangeRate != 0.0M)
                                    costPriceForex = supplierCost / exchangeRate;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = supplierCost;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = costPriceForex;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = supplierQuoteItem.QuoteItems_QuoteItems_QuoteItemsDescription;
                                var discountAmount = 0.0M;
                                decimal.TryParse(discount, out discountAmount);
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = discountAmount;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = 0.0M;
                                // Freight is a percentage of cost, while the discount is parsed
                                // from the supplier's default discount text and subtracted as an
                                // amount. Example: freight 10 on cost 200 gives 20; with discount
                                // 5 the total is 200 + 20 - 5 = 215.
                                var freightCalc = buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight / 100.0M * supplierCost;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = freightCalc;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = leadtime;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = supplierQuoteItem.QuoteItems_QuoteItems_QuoteItemsPartNumber;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = supplierQuoteItem.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable;
                                // Required quantity is the quote item's selected quantity, which
                                // is 0 for quote items created in this run.
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = supplierQuoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = supplierCost + freightCalc - discountAmount;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = supplierQuoteItem.QuoteItems_QuoteItems_QuoteItemsWeightKG;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = supplierQuoteItem.QuoteItems_QuoteItems_QuoteItemsSequenceNumber;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;

                                buyoutSupplierItem.surfaceId = surfaceItem.surfaceId;
                                buyoutSupplierItem.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteBuyoutItems), buyoutSupplierItem, Constants.PUBL_PREFIX, false);

                                // clean up quote item, selling price is the new _cost_ price with margin. take existing cost price, minus all further costs  to get new cost price, then calculate the margin
                                supplierQuoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice = supplierCost + freightCalc - discountAmount;
                                // The quote item's cost now holds the landed total and its selling
                                // price is recomputed with the default margin: 215 at margin 25
                                // sells at about 286.67. This runs only when the buyout item is
                                // new, so freight and discount are folded into a quote item's cost
                                // once per created buyout item.
                                var marginDivisor = (1.0M - defaultMargin / 100.0M);
                                supplierQuoteItem.QuoteItems_QuoteItems_QuoteItemsSellingPrice = marginDivisor == 0.0M ? 0.0M : supplierQuoteItem.QuoteItems_QuoteItems_QuoteItemsCostPrice / marginDivisor;
                                xData.UpdateTyped(Constants.RECID, supplierQuoteItem.recId.ToString(), typeof(oQuoteItems), supplierQuoteItem, Constants.PUBL_PREFIX, false);
                            }
                        }
                    }
                    else
                    {
                        // ok now add the quote request items into buyout

                        // 1. rollup matching master numbers that are different part ids.
                        // 2. if compare items aren't in the buyout from quote items insert them. use chosen master number where different

                        var quoteRequestItems = framework_business.xData.GetCustomTypedTable(string.Format(@"
                        ;WITH cte AS (
                            SELECT *,
                                ROW_NUMBER() OVER(PARTITION BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber 
                                ORDER BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber DESC, QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence ASC) AS rn 
                            FROM publ_QuoteRequestItems
                            WHERE isActive = 1 
                                AND ParentSurfaceItemId = {0}
                        )
                        SELECT  QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber 
                                ,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber 
                                ,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription 
                                ,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG 
                                ,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence 
                                ,SUM(QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired) AS QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired 
                        FROM cte 
                        WHERE rn = 1 
                        GROUP BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber 
                                ,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber 
                                ,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription 
                                ,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG 
                                ,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence 
                        ORDER BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber ", quoteId), false).Rows;

                        // The query ranks this quote's active request items per master number by
                        // item sequence, lowest first, and keeps the rn = 1 row, so one row per
                        // master number reaches this loop. Each becomes a buyout item unless one
                        // with the same master number, ignoring case, already sits under this
                        // supplier.
                        foreach (DataRow quoteRequestItem in quoteRequestItems)
                        {
                            var buyoutSupplierItem = new oQuoteBuyoutItems();
                            foreach (var existingItem in xData.GetTypedByCriteriaSpecific(Constants.RECID, typeof(oQuoteBuyoutItems), "ParentSurfaceItemId", buyoutSupplier.itemID.ToString(), "", Constants.PUBL_PREFIX, false).Cast<oQuoteBuyoutItems>()
                                .Where(p => string.Equals(p.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber, quoteRequestItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString(), StringComparison.OrdinalIgnoreCase)))
                            {
                                buyoutSupplierItem = existingItem;
                            }

                            if (buyoutSupplierItem.recId == 0)
                            {
                                //transfer quote items to buyout
                                var surfaceItem = new oSurfaceItem();
                                surfaceItem.createdBy = userId;
                                surfaceItem.dateCreated = DateTime.Now;
                                surfaceItem.isActive = true;
                                surfaceItem.isDeleted = false;
                                surfaceItem.surfaceId = 3059;
                                surfaceItem.recId = xData.SaveTyped(Constants.RECID, typeof(oSurfaceItem), surfaceItem, "pal_", false);

                                buyoutSupplierItem.isActive = true;
                                buyoutSupplierItem.itemID = surfaceItem.recId;
                                buyoutSupplierItem.ParentSurfaceItemId = buyoutSupplier.itemID;
                                // Request-based buyout items carry no prices: cost, freight, duty
                                // and total are 0 and brand and condition are empty, while the
                                // supplier's parsed discount and lead time are still applied.
                                // Quantity, weight and sequence are parsed from the query row,
                                // each falling back to 0.
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = quoteRequestItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString();
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = "";
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = "";
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = 0.0M;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = 0.0M;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = quoteRequestItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription"].ToString();
                                var discountAmount = 0.0M;
                                decimal.TryParse(discount, out discountAmount);
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = discountAmount;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = 0.0M;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = 0.0M;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = leadtime;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = quoteRequestItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber"].ToString();
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = 0;

                                var qtyRequired = 0;
                                Int32.TryParse(quoteRequestItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired"].ToString(), out qtyRequired);
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = qtyRequired;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = 0.0M;
                                var weightKG = 0.0M;
                                decimal.TryParse(quoteRequestItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG"].ToString(), out weightKG);
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = weightKG;
                                var itemSequence = 0;
                                Int32.TryParse(quoteRequestItem["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence"].ToString(), out itemSequence);
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = itemSequence;
                                buyoutSupplierItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;

                                buyoutSupplierItem.surfaceId = surfaceItem.surfaceId;
                                buyoutSupplierItem.recId = xData.SaveTyped(Constants.RECID, typeof(oQuoteBuyoutItems), buyoutSupplierItem, Constants.PUBL_PREFIX, false);
                            }
                        }
                    }
                }
            }

            // The method returns 0 when it reaches the end; there is no try/catch here, so any
            // exception from a data call propagates to the caller.
            return 0;
        }
    }
}
