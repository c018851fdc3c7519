/*
 * Turns a quote's enquiry lines into request lines and sourcing options. Each enquiry part number
 * is looked up in the parts master, then in the alternates table, then in the current 'CAT' price
 * list; when none of these knows it, a new parts-master row is created. Each line then adds,
 * updates or removes the request line that has its sequence, and releases option selections when
 * the part changes or the quantity drops below what was selected. Part numbers gathered in the
 * loop drive an inventory search and a price-list search, and each adds options the quote does not
 * already have. Last, each non-inventory supplier on the quote gets a buyout supplier and buyout
 * items, and any exception is logged with the user and rethrown.
 */
using WELSAVO.Custom.Entities;
using framework_business;
using framework_library;
using System;
using System.Collections;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Reflection;
using framework_business.pNums;

namespace WELSAVO.Custom.Data
{
    public partial class QuotesContext : DbContext
    {
        /// <summary>
        /// Works on one quote whose item id is quoteId. The enquiry rows are read as that quote's
        /// children, and every request line, option and buyout supplier written here is parented to
        /// it. userId goes to each surface query that takes a user and is stamped as createdBy on
        /// every new surface item. Nothing is returned: the result is the set of rows saved. A
        /// second run on the same quote goes through the same steps, and the match checks further
        /// down decide which rows it updates and which it adds.
        /// </summary>
        public void Quotes_ProcessEnquiryItems3(int userId, int quoteId)
        {
            // Any exception from any step reaches the catch at the end, which logs it and rethrows
            // it. The method itself does nothing to undo rows that were saved before the failure.
            try
            {
                // quote is first read after the enquiry loop. A quote that is not found leaves it
                // null only at that point, once every line has already been written.
                Quote quote = Quotes.FirstOrDefault(p => p.itemID == quoteId);

                // These three lists are built across all lines and used as SQL IN lists once the
                // loop ends. masterPartNumbers holds master numbers where part equals master.
                // cepPartNumbers holds every resolved part and master number, without duplicates.
                // alternatePartNumbers, below, holds alternate part numbers.
                string masterPartNumbers = "";
                string cepPartNumbers = "";

                string alternatePartNumbers = "";

                // Enquiry rows come from surface 3057 for this quote, sorted by sequence in
                // ascending order. Lines are therefore handled in sequence order, and values enter
                // the IN lists in that order too. A quote with no enquiry rows skips the loop, so
                // all three lists stay empty and the searches after the loop find nothing.
                foreach (DataRow enquiryRow in xData.GetChildPublishedSurfaceData(3057, quoteId, userId, 0, "QuoteEnquiryItems_QuoteEnquiryItems_Sequence ASC", false).Rows)
                {
                    int sequence = 0;

                    // A sequence that is empty or not a number parses as 0. Every such line then
                    // matches whichever active request line has sequence 0.
                    int.TryParse(enquiryRow["QuoteEnquiryItems_QuoteEnquiryItems_Sequence"].ToString(), out sequence);

                    // Trimming means " ABC " and "ABC" give the same lookups and the same part
                    // number when compared with the stored request line, so spaces typed around a
                    // part number alone never make a line count as changed.
                    string enqPartNumber = enquiryRow["QuoteEnquiryItems_QuoteEnquiryItems_PartNumber"].ToString().Trim();
                    int enqQuantity = 0;

                    // A quantity that fails to parse becomes 0. In the no-change test below, 0 is
                    // treated the same way as a blank part number.
                    int.TryParse(enquiryRow["QuoteEnquiryItems_QuoteEnquiryItems_Quantity"].ToString(), out enqQuantity);

                    // These five values start empty or zero for every row. A blank enquiry part
                    // leaves them that way, and an empty masterNumber is what later makes the
                    // request line store the enquiry text and the master "Not found".
                    string masterNumber = "";
                    string partNumber = "";
                    string description = "";
                    string additional = "";
                    decimal weightKG = 0;

                    // A blank part number skips all lookups and every parts-master write. The line
                    // still goes through the request-line step below, where it can end in a
                    // deletion or an update.
                    if (enqPartNumber != "")
                    {
                        #region find information
                        //start search
                        DataTable masterTable = new DataTable();

                        //part master
                        string masterCriteria = " PartsMaster_PartsMasterDetails_PartsMasterPartNumber = '" + enqPartNumber.Replace("'", "''") + "' ";

                        // partsMasterSurface keeps the last surface the loop below returns. It is
                        // read again in both later branches: the alternate branch uses it to fetch
                        // master details, and both creation branches use it as the surfaceId of
                        // the new master item. If no surface is named PartsMaster, it stays this
                        // new object.
                        oSurface partsMasterSurface = new oSurface();

                        // Each surface named PartsMaster is queried in turn, and each result
                        // replaces masterTable, so only the last surface's result counts. With no
                        // such surface, masterTable stays the empty table made above, and the line
                        // falls through to the alternates lookup.
                        foreach (var item in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "PartsMaster", "", "pal_"))
                        {
                            partsMasterSurface = (oSurface)item;

                            if (partsMasterSurface.isPublished)
                            {
                                // In the criteria, single quotes in the part number are doubled,
                                // so O'BRIEN is sent as 'O''BRIEN'. Only Rows[0] of the result is
                                // read below, whichever query fills the table.
                                masterTable = xData.GetPublishedSurfaceDataPaged(partsMasterSurface.recId, 0, 1, "", "", userId, 0, masterCriteria, true);
                            }
                            else
                            {
                                masterTable = xData.GetSurfaceQueryDataPaged(partsMasterSurface.recId, 0, 1, "", "", userId, 0, masterCriteria, true);
                            }
                        }

                        // A master hit needs at least one row. Its description, additional
                        // description and weight are then taken from that first row.
                        if (masterTable != null && masterTable.Rows.Count > 0)
                        {
                            masterNumber = masterTable.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterPartNumber"].ToString();
                            // A direct master hit has partNumber equal to masterNumber. That sends
                            // the line to masterPartNumbers rather than alternatePartNumbers.
                            partNumber = masterNumber;
                            description = masterTable.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterDescription"].ToString();
                            additional = masterTable.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription"].ToString();

                            // A weight that fails to parse leaves weightKG at 0, and that 0 is
                            // stored on the request line.
                            decimal.TryParse(masterTable.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterWeightKG"].ToString(), out weightKG);
                            
                        }
                        else
                        {
                            // This branch runs only when the master lookup found no row, so the
                            // enquiry number is tried next as a known alternate number.
                            DataTable alternatesTable = new DataTable();


                            //parts alternates


                            foreach (var item in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "PartsAlternates", "", "pal_"))
                            {
                                // Published alternates are read from publ_ with isActive = 1, and
                                // others from qt_ with no active filter. Both require
                                // ParentSurfaceItemId <> 0, so only alternates attached to a
                                // master item match. As with the master surfaces, the last
                                // surface's result replaces earlier ones.
                                if (((oSurface)item).isPublished)
                                {
                                    alternatesTable = xData.GetCustomTypedTable("select PartsAlternates_PartsAlternates_AlternatePartNumber,PartsAlternates_PartsAlternates_PartsMasterPartNumber from publ_PartsAlternates where PartsAlternates_PartsAlternates_AlternatePartNumber = '" + enqPartNumber.Replace("'", "''") + "' AND ParentSurfaceItemId <> 0 and isActive = 1 ");
                                }
                                else
                                {
                                    alternatesTable = xData.GetCustomTypedTable("select PartsAlternates_PartsAlternates_AlternatePartNumber,PartsAlternates_PartsAlternates_PartsMasterPartNumber from qt_PartsAlternates where PartsAlternates_PartsAlternates_AlternatePartNumber = '" + enqPartNumber.Replace("'", "''") + "' AND ParentSurfaceItemId <> 0 ");
                                }
                            }

                            // The query has no ORDER BY, so when one alternate number maps to
                            // several masters, Rows[0] is whichever row the database returns
                            // first.
                            if (alternatesTable != null && alternatesTable.Rows.Count > 0)
                            {
                                // After an alternate hit, partNumber and masterNumber normally
                                // differ. That sends the line to alternatePartNumbers, and both
                                // numbers go into cepPartNumbers.
                                partNumber = alternatesTable.Rows[0]["PartsAlternates_PartsAlternates_AlternatePartNumber"].ToString();
                                masterNumber = alternatesTable.Rows[0]["PartsAlternates_PartsAlternates_PartsMasterPartNumber"].ToString();

                                //get part details
                                string alternateMasterCriteria = " PartsMaster_PartsMasterDetails_PartsMasterPartNumber = '" + masterNumber.Replace("'", "''") + "' ";

                                DataTable alternateMasterTable = new DataTable();

                                // This depends on partsMasterSurface from the master loop above,
                                // so that loop must stay ahead of this branch even though its own
                                // result is unused here.
                                if (partsMasterSurface.isPublished)
                                {
                                    alternateMasterTable = xData.GetPublishedSurfaceDataPaged(partsMasterSurface.recId, 0, 1, "", "", userId, 0, alternateMasterCriteria, true);
                                }
                                else
                                {
                                    alternateMasterTable = xData.GetSurfaceQueryDataPaged(partsMasterSurface.recId, 0, 1, "", "", userId, 0, alternateMasterCriteria, true);
                                }

                                // If the master number is missing from the parts master,
                                // description and additional description stay empty and the weight
                                // stays 0. The line still counts as resolved, because partNumber
                                // and masterNumber are both set.
                                if (alternateMasterTable != null && alternateMasterTable.Rows.Count > 0)
                                {
                                    description = alternateMasterTable.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterDescription"].ToString();
                                    additional = alternateMasterTable.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription"].ToString();

                                    decimal.TryParse(alternateMasterTable.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterWeightKG"].ToString(), out weightKG);

                                    
                                }

                            }
                            else
                            {
                                //check supplierpricelistpart

                                DataTable pricelistPartTable = xData.GetCustomTypedTable("select p.itemID, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription, p.SupplierPricelistParts_SupplierPricelistParts_WeightKG, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, p.SupplierPricelistParts_SupplierPricelistParts_WeightLBS from publ_SupplierPricelistParts p " +
                                    " where p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName = 'CAT' and p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current' and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber in ('" + enqPartNumber.Replace("'", "''") + "') ");

                                if (pricelistPartTable != null && pricelistPartTable.Rows.Count > 0)
                                {
                                    // masterNumber takes the price list's part number, which was
                                    // matched against the enquiry. The two normally agree, so the
                                    // line goes into masterPartNumbers.
                                    partNumber = enqPartNumber;
                                    masterNumber = pricelistPartTable.Rows[0]["SupplierPricelistParts_" +
                                        "SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
                                    description = pricelistPartTable.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription"].ToString();
                                    additional = pricelistPartTable.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription"].ToString();

                                    // A weight that fails to parse is 0 here, and the same text is
                                    // parsed again below for the new master row, so both values
                                    // agree.
                                    decimal.TryParse(pricelistPartTable.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_WeightKG"].ToString(), out weightKG);

                                    //add part master row
                                    oSurfaceItem masterSurfaceItem = new oSurfaceItem();
                                    masterSurfaceItem.createdBy = userId;
                                    masterSurfaceItem.dateCreated = DateTime.Now;
                                    masterSurfaceItem.isActive = true;
                                    masterSurfaceItem.isDeleted = false;
                                    masterSurfaceItem.surfaceId = partsMasterSurface.recId;
                                    // SaveTyped returns the new recId. The surface item must be
                                    // saved first, because the master row's itemID and the
                                    // alternate row's ParentSurfaceItemId both come from that id.
                                    masterSurfaceItem.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), masterSurfaceItem, "pal_");

                                    oPartsMaster partsMaster = new oPartsMaster();
                                    partsMaster.itemID = masterSurfaceItem.recId;
                                    partsMaster.surfaceId = masterSurfaceItem.surfaceId;
                                    partsMaster.isActive = masterSurfaceItem.isActive;
                                    // The alternate numbers and additional description are copied
                                    // as text from the price-list row into the new master.
                                    partsMaster.PartsMaster_PartsMasterAlternates_AlternatePartNumbers = pricelistPartTable.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers"].ToString();
                                    partsMaster.PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription = pricelistPartTable.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription"].ToString();

                                    //update cepNumberCount
                                    foreach (oSurfaceField surfaceField in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurfaceField), "surfaceId,isActive,surfaceFieldName", masterSurfaceItem.surfaceId + ",1,PartsMaster_PartsMasterDetails_PartsMasterCEPNumber", "", "pal_"))
                                    {
                                        // Each active field named PartsMasterCEPNumber on the
                                        // surface takes a fresh value from
                                        // SurfaceFields_NextControlledValue, and prefix plus
                                        // number gives the CEP number: prefix "P-" with value 42
                                        // gives "P-42". With no such field the CEP number stays
                                        // unset. With several, each uses up a value and the last
                                        // one is kept.
                                        int cepCount = SurfaceFields_NextControlledValue(surfaceField.recId);

                                        partsMaster.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber = surfaceField.controlPrefix + cepCount.ToString();
                                    }
                                    partsMaster.PartsMaster_PartsMasterDetails_PartsMasterDescription = pricelistPartTable.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription"].ToString();
                                    // The new master is marked vetted, because its data came from
                                    // the price list and not from free text.
                                    partsMaster.PartsMaster_PartsMasterDetails_PartsMasterItemVetted = (int)WELSAVOComboEnquiryItemVetted.Yes;
                                    partsMaster.PartsMaster_PartsMasterDetails_PartsMasterPartNumber = pricelistPartTable.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
                                    // Part number and master number are both set to the price
                                    // list's part number, so this master is its own master.
                                    partsMaster.PartsMaster_PartsMasterDetails_MasterNumber = pricelistPartTable.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();

                                    decimal pricelistWeightKG = 0;

                                    // Weights in KG and LBS are parsed separately, and each one
                                    // falls back to 0 on its own if it fails to parse.
                                    decimal.TryParse(pricelistPartTable.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_WeightKG"].ToString(), out pricelistWeightKG);

                                    partsMaster.PartsMaster_PartsMasterDetails_PartsMasterWeightKG = pricelistWeightKG;

                                    decimal pricelistWeightLBS = 0;

                                    decimal.TryParse(pricelistPartTable.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_WeightLBS"].ToString(), out pricelistWeightLBS);

                                    partsMaster.PartsMaster_PartsMasterDetails_PartsMasterWeightLBS = pricelistWeightLBS;

                                    // The master row goes to publ_, while its surface item went to
                                    // pal_. This path writes no per-field oSurfaceFieldData rows.
                                    partsMaster.recId = xData.SaveTyped("recId", typeof(oPartsMaster), partsMaster, "publ_");

                                    // One alternate row is written for each surface named
                                    // PartsAlternates. It lists the master number as an alternate
                                    // of itself and carries the new CEP number.
                                    foreach (oSurface alternatesSurface in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "PartsAlternates", "", "pal_"))
                                    {
                                        //add alternates row:
                                        oSurfaceItem alternateSurfaceItem = new oSurfaceItem();
                                        alternateSurfaceItem.createdBy = userId;
                                        alternateSurfaceItem.dateCreated = DateTime.Now;
                                        alternateSurfaceItem.isActive = true;
                                        alternateSurfaceItem.isDeleted = false;
                                        alternateSurfaceItem.surfaceId = alternatesSurface.recId;
                                        alternateSurfaceItem.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), alternateSurfaceItem, "pal_");

                                        oPartsAlternates partsAlternate = new oPartsAlternates();
                                        partsAlternate.PartsAlternates_PartsAlternates_PartsMasterCEPNumber = partsMaster.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber;
                                        partsAlternate.PartsAlternates_PartsAlternates_AlternatePartNumber = partsMaster.PartsMaster_PartsMasterDetails_MasterNumber;
                                        partsAlternate.PartsAlternates_PartsAlternates_PartsMasterPartNumber = partsMaster.PartsMaster_PartsMasterDetails_MasterNumber;
                                        partsAlternate.itemID = alternateSurfaceItem.recId;
                                        partsAlternate.surfaceId = alternateSurfaceItem.surfaceId;
                                        partsAlternate.isActive = true;
                                        // Linking the row to the new master's itemID makes
                                        // ParentSurfaceItemId non-zero, which is what the
                                        // alternates lookup above filters on.
                                        partsAlternate.ParentSurfaceItemId = partsMaster.itemID;
                                        partsAlternate.recId = xData.SaveTyped("recId", typeof(oPartsAlternates), partsAlternate, "publ_");
                                        
                                    }
                                }
                                else
                                {
                                    //new part
                                    masterNumber = enqPartNumber;
                                    partNumber = enqPartNumber;
                                    // The placeholder description goes both to the new master's
                                    // description field and to the request line below. The weight
                                    // stays 0 and the additional description stays blank.
                                    description = "***Description Required***";
                                    additional = "";
                                    //add part master row
                                    oSurfaceItem masterSurfaceItem = new oSurfaceItem();
                                    masterSurfaceItem.createdBy = userId;
                                    masterSurfaceItem.dateCreated = DateTime.Now;
                                    masterSurfaceItem.isActive = true;
                                    masterSurfaceItem.isDeleted = false;
                                    masterSurfaceItem.surfaceId = partsMasterSurface.recId;
                                    // As in the price-list branch, the surface item is saved first
                                    // so that its recId can be used as the master's itemID and as
                                    // every field row's surfaceItemId.
                                    masterSurfaceItem.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), masterSurfaceItem, "pal_");

                                    // Unlike the price-list branch, this branch also writes one
                                    // field-data row per eligible field of the PartsMaster
                                    // surface, collected here and saved together further down.
                                    ArrayList fieldDataToSave = new ArrayList();

                                    //part master
                                    oPartsMaster partsMaster = new oPartsMaster();
                                    partsMaster.itemID = masterSurfaceItem.recId;
                                    partsMaster.surfaceId = masterSurfaceItem.surfaceId;
                                    partsMaster.isActive = masterSurfaceItem.isActive;

                                    // The loop covers every active field of the PartsMaster
                                    // surface, not only the four fields it fills with values.
                                    foreach (oSurfaceField surfaceField in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurfaceField), "surfaceId,isActive", masterSurfaceItem.surfaceId + ",1", "", "pal_"))
                                    {
                                        oSurfaceFieldData sfData = new oSurfaceFieldData();

                                        // surfaceFieldTypeId holds the FieldType value as an
                                        // integer.
                                        if (surfaceField.surfaceFieldTypeId != (int)FieldType.DataTable)
                                        {
                                            // The three nested checks leave out DataTable,
                                            // FileBinaryCollection and FileBinaryCollectionPrivate
                                            // fields, so no field-data row is made for those
                                            // types.
                                            if (surfaceField.surfaceFieldTypeId != (int)FieldType.FileBinaryCollection)
                                            {
                                                if (surfaceField.surfaceFieldTypeId != (int)FieldType.FileBinaryCollectionPrivate)
                                                {
                                                    // Each row starts with blank, zero and
                                                    // DateTime.MinValue values. Only the four fields
                                                    // named below get real values, and every other field
                                                    // is saved with these defaults.
                                                    sfData = new oSurfaceFieldData();
                                                    sfData.surfaceFieldID = surfaceField.recId;
                                                    sfData.surfaceFieldLookupID = 0;
                                                    sfData.surfaceFieldValueBool = false;
                                                    sfData.surfaceFieldValueChar = "";
                                                    sfData.surfaceFieldValueDate = DateTime.MinValue;
                                                    sfData.surfaceFieldValueDecimal = 0;
                                                    sfData.surfaceFieldValueNum = 0;
                                                    sfData.surfaceFieldValueTime = DateTime.MinValue;
                                                    sfData.surfaceId = masterSurfaceItem.surfaceId;
                                                    sfData.surfaceItemId = masterSurfaceItem.recId;

                                                    if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterCEPNumber")
                                                    {
                                                        // The same numbered value is written to the field
                                                        // row and to partsMaster, so the two stores hold the
                                                        // same CEP number.
                                                        int cepCount = SurfaceFields_NextControlledValue(surfaceField.recId);

                                                        sfData.surfaceFieldValueChar = surfaceField.controlPrefix + cepCount.ToString();
                                                        partsMaster.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber = sfData.surfaceFieldValueChar;
                                                    }
                                                    else if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterDescription")
                                                    {
                                                        sfData.surfaceFieldValueChar = description;
                                                        partsMaster.PartsMaster_PartsMasterDetails_PartsMasterDescription = sfData.surfaceFieldValueChar;
                                                    }
                                                    else if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterItemVetted")
                                                    {
                                                        // Vetted is stored as a lookup id rather than as
                                                        // text in the field row, and as the same integer on
                                                        // partsMaster.
                                                        sfData.surfaceFieldLookupID = (int)WELSAVOComboEnquiryItemVetted.Yes;
                                                        partsMaster.PartsMaster_PartsMasterDetails_PartsMasterItemVetted = (int)WELSAVOComboEnquiryItemVetted.Yes;
                                                    }
                                                    else if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterPartNumber")
                                                    {
                                                        // partNumber equals the trimmed enquiry number here,
                                                        // and it fills both MasterNumber and
                                                        // PartsMasterPartNumber.
                                                        sfData.surfaceFieldValueChar = partNumber;
                                                        partsMaster.PartsMaster_PartsMasterDetails_MasterNumber = sfData.surfaceFieldValueChar;
                                                        partsMaster.PartsMaster_PartsMasterDetails_PartsMasterPartNumber = sfData.surfaceFieldValueChar;
                                                    }

                                                    // Every field that passed the type checks is added,
                                                    // including fields that keep only the defaults set
                                                    // above.
                                                    fieldDataToSave.Add(sfData);
                                                }
                                            }
                                        }
                                    }


                                    // Field rows are saved as one collection to pal_ before the
                                    // publ_ master row is saved.
                                    xData.SaveTypedCollection("recId", typeof(oSurfaceFieldData), fieldDataToSave, "pal_");

                                    partsMaster.recId = xData.SaveTyped("recId", typeof(oPartsMaster), partsMaster, "publ_");

                                    // This adds the same kind of self-referencing alternate row as
                                    // the price-list branch, carrying this master's CEP number.
                                    foreach (oSurface alternatesSurface in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "PartsAlternates", "", "pal_"))
                                    {
                                        //add alternates row:
                                        oSurfaceItem alternateSurfaceItem = new oSurfaceItem();
                                        alternateSurfaceItem.createdBy = userId;
                                        alternateSurfaceItem.dateCreated = DateTime.Now;
                                        alternateSurfaceItem.isActive = true;
                                        alternateSurfaceItem.isDeleted = false;
                                        alternateSurfaceItem.surfaceId = alternatesSurface.recId;
                                        alternateSurfaceItem.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), alternateSurfaceItem, "pal_");

                                        oPartsAlternates partsAlternate = new oPartsAlternates();
                                        partsAlternate.PartsAlternates_PartsAlternates_PartsMasterCEPNumber = partsMaster.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber;
                                        partsAlternate.PartsAlternates_PartsAlternates_AlternatePartNumber = partsMaster.PartsMaster_PartsMasterDetails_MasterNumber;
                                        partsAlternate.PartsAlternates_PartsAlternates_PartsMasterPartNumber = partsMaster.PartsMaster_PartsMasterDetails_MasterNumber;
                                        partsAlternate.itemID = alternateSurfaceItem.recId;
                                        partsAlternate.surfaceId = alternateSurfaceItem.surfaceId;
                                        partsAlternate.isActive = true;
                                        partsAlternate.ParentSurfaceItemId = partsMaster.itemID;
                                        partsAlternate.recId = xData.SaveTyped("recId", typeof(oPartsAlternates), partsAlternate, "publ_");
                                    }
                                }
                            }
                        }
                        //end search
                        #endregion
                    }

                    // partNumber is only set by one of the lookup or creation branches, so a blank
                    // enquiry line adds nothing. Quotes in a number are doubled, so O'R is stored
                    // as 'O''R'.
                    if (partNumber != "")
                    {
                        // The check looks for the whole quoted value, so 'AB' is not mistaken for
                        // part of 'ABC'. String.Contains is case-sensitive, so "a1" and "A1" are
                        // both added.
                        if (!cepPartNumbers.Contains("'" + partNumber.Replace("'", "''") + "'"))
                        {
                            if (cepPartNumbers == "")
                            {
                                cepPartNumbers = "'" + partNumber.Replace("'", "''") + "'";
                            }
                            else
                            {
                                cepPartNumbers = cepPartNumbers + ",'" + partNumber.Replace("'", "''") + "'";
                            }
                        }
                    }

                    // The master is added only when it differs from the part. For example, an
                    // alternate A1 of master M1 turns "" into "'A1'" and then "'A1','M1'". A later
                    // direct hit on M1 adds nothing.
                    if (partNumber != "" && masterNumber != "" && masterNumber != partNumber && !cepPartNumbers.Contains("'" + masterNumber.Replace("'", "''") + "'"))
                    {
                        if (cepPartNumbers == "")
                        {
                            cepPartNumbers = "'" + masterNumber.Replace("'", "''") + "'";
                        }
                        else
                        {
                            cepPartNumbers = cepPartNumbers + ",'" + masterNumber.Replace("'", "''") + "'";
                        }
                    }
                    
                    //step 3.1: Add or change a line on the publ_QuoteRequestItems table...
                    oQuoteRequestItems requestItem = new oQuoteRequestItems();

                    // If more than one active line has this sequence, the last one returned is
                    // used. With none, requestItem stays new, with recId 0 and all quantities 0.
                    foreach (var item in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteRequestItems), "ParentSurfaceItemId,isActive,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence", quoteId + ",1," + sequence, "", "publ_"))
                    {
                        requestItem = (oQuoteRequestItems)item;
                    }

                    if ((requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0 && (enqPartNumber == "" || enqQuantity == 0)) || (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == enqQuantity && requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber == (masterNumber == "" ? enqPartNumber : partNumber)))
                    {
                        //no changes have been made
                        if (requestItem.recId > 0 && requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0 && (enqPartNumber == "" || enqQuantity == 0))
                        {
                            xData.DeletePublishedSurfaceItem(requestItem.surfaceId, requestItem.itemID);

                            //get from surface item
                            foreach (oSurfaceItem surfaceItem in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurfaceItem), "recId", requestItem.itemID.ToString(), "", "pal_"))
                            {
                                surfaceItem.isDeleted = true;
                                surfaceItem.isActive = false;

                                xData.UpdateTyped("recId", surfaceItem.recId.ToString(), typeof(oSurfaceItem), surfaceItem, "pal_");
                            }
                        }
                    }
                    else
                    {
                        // A new line, or one stored with quantity 0, takes the enquiry quantity
                        // with nothing selected: an enquiry of 6 gives required 6, outstanding 6,
                        // selected 0.
                        if (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0)
                        {
                            requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = enqQuantity;
                            requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = enqQuantity;
                            requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 0;
                        }
                        else if ((requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected > 0 && requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber != (masterNumber == "" ? enqPartNumber : partNumber)) || enqQuantity < requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected)
                        {
                            //selected items need to be removed from line/part number change...
                            int quantityToRelease = 0;

                            // The example here is 3 selected, a changed part and an enquiry of 5.
                            // All 3 are released, and the line becomes required 5, outstanding 5,
                            // selected 0.
                            if (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber != (masterNumber == "" ? enqPartNumber : partNumber))
                            {
                                //clear stock selected items as part number changed...
                                quantityToRelease = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected;

                                requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = enqQuantity;
                                requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = enqQuantity;
                                requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 0;

                            }
                            else
                            {
                                // Here the part is unchanged and the enquiry is below the selected
                                // quantity, so the release is positive. For example, 5 selected
                                // and an enquiry of 3 release 2, and leave required 3, selected 3,
                                // outstanding 0.
                                quantityToRelease = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected - enqQuantity;

                                requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = 0;
                                requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = enqQuantity;
                                requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = enqQuantity;

                            }


                            //if more than quantity required clear off selected items that is being removed...
                            string quoteItemCriteria = "select * from publ_QuoteItems where ParentSurfaceItemId = " + quoteId + " and isActive = 1 " +
                                " and (QuoteItems_QuoteItems_QuoteItemsPartNumber = '" + (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber ?? "").Replace("'", "''") + "' or " +
                                "QuoteItems_QuoteItems_PartsMasterPartNumber = '" + (requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber ?? "").Replace("'", "''") + "')";

                            // Options are visited newest first, by itemID DESC. To release 4 from
                            // options with 3 and 2 selected, the first drops to 0 (1 left to
                            // release) and the second drops to 1. The loop then stops at the next
                            // option.
                            foreach (oQuoteItems quoteItem in xData.GetCustomCollection("recId", typeof(oQuoteItems), quoteItemCriteria, "itemID DESC", "publ_"))
                            {
                                // An option with nothing selected is still written back while some
                                // quantity remains to release, and its selected count stays 0.
                                if (quantityToRelease > 0)
                                {
                                    if (quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected >= quantityToRelease)
                                    {
                                        quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected - quantityToRelease;
                                        quantityToRelease = 0;
                                    }
                                    else
                                    {
                                        quantityToRelease = quantityToRelease - quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected;
                                        quoteItem.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;
                                    }

                                    xData.UpdateTyped("recId", quoteItem.recId.ToString(), typeof(oQuoteItems), quoteItem, "publ_");
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // When only the quantity changed and the new quantity covers the
                            // selection, the selected count is kept. For example, required 5 and
                            // selected 2 with an enquiry of 8 give required 8 and outstanding 6.
                            requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = enqQuantity - requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected;
                            requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = enqQuantity;
                        }

                        requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription = description;
                        requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsAdditionalDescription = additional;
                        // When masterNumber is empty, "Not found" is stored as the master and the
                        // enquiry text as the part. The option lookups further down match request
                        // lines on these stored values.
                        requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = masterNumber == "" ? "Not found" : masterNumber;
                        requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = masterNumber == "" ? enqPartNumber : partNumber;
                        requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG = weightKG;

                        // A recId of 0 means no active line has this sequence. The parent and
                        // sequence are set only on creation, because an existing line already has
                        // them.
                        if (requestItem.recId == 0)
                        {
                            //new qrItem
                            oSurfaceItem requestSurfaceItem = new oSurfaceItem();
                            requestSurfaceItem.createdBy = userId;
                            requestSurfaceItem.dateCreated = DateTime.Now;
                            requestSurfaceItem.isActive = true;
                            requestSurfaceItem.surfaceId = 3055; //quote request items...
                            // The surface item is saved first, so that its recId can become the
                            // new request line's itemID.
                            requestSurfaceItem.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), requestSurfaceItem, "pal_");



                            requestItem.isActive = true;
                            requestItem.itemID = requestSurfaceItem.recId;
                            requestItem.ParentSurfaceItemId = quoteId;
                            requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence = sequence;

                            requestItem.surfaceId = requestSurfaceItem.surfaceId;
                            requestItem.recId = xData.SaveTyped("recId", typeof(oQuoteRequestItems), requestItem, "publ_");


                        }
                        else
                        {
                            // An existing line is updated in place under its own recId, keeping
                            // its surface item, parent and sequence.
                            xData.UpdateTyped("recId", requestItem.recId.ToString(), typeof(oQuoteRequestItems), requestItem, "publ_");
                        }

                        // This sits inside the changed-line branch, so only new or changed lines
                        // feed the inventory search. cepPartNumbers is filled above for every
                        // resolved line, changed or not.
                        if (masterNumber != "")
                        {
                            // Direct masters are searched by the inventory master-number column,
                            // and alternates by the inventory alternate column. A line that
                            // matched alternate A1 of M1 adds 'A1' here, not 'M1'. Nothing checks
                            // for repeats, but a repeated value in an SQL IN list does not change
                            // what it matches.
                            if (masterNumber == partNumber)
                            {
                                if (masterPartNumbers == "")
                                {
                                    masterPartNumbers = "'" + masterNumber.Replace("'", "''") + "'";
                                }
                                else
                                {
                                    masterPartNumbers = masterPartNumbers + ",'" + masterNumber.Replace("'", "''") + "'";
                                }
                            }
                            else if (partNumber != "")
                            {
                                if (alternatePartNumbers == "")
                                {
                                    alternatePartNumbers = "'" + partNumber.Replace("'", "''") + "'";
                                }
                                else
                                {
                                    alternatePartNumbers = alternatePartNumbers + ",'" + partNumber.Replace("'", "''") + "'";
                                }
                            }
                        }

                        //end sep 3.1
                    }

                }



                //end step 3

                //find inventory items.........

                decimal defaultMargin = 0;

                // The quote is first used here. If it is null, this line throws, and the catch
                // logs and rethrows. A margin that fails to parse is 0, so selling price then
                // equals cost.
                decimal.TryParse(quote.QuoteItems_QuoteItems_QuoteItemsDefaultMargin, out defaultMargin);

                //step 3

                //STEP 3.1....ADD SURFACE ITEM ROW....
                //STEP 3.2....ADD QUOTE ITEM ROW....

                string inventoryCriteria = "";

                // With masters 'M1' and alternates 'A1', the criteria become
                // "...PartsMasterPartNumber in ('M1') or ...AlternatePartNumber in ('A1')".
                if (masterPartNumbers != "")
                {
                    inventoryCriteria = " InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber in (" + masterPartNumbers + ") ";
                }

                if (alternatePartNumbers != "")
                {
                    if (inventoryCriteria == "")
                    {
                        inventoryCriteria = " InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber in (" + alternatePartNumbers + ") ";
                    }
                    else
                    {
                        inventoryCriteria = inventoryCriteria + " or InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber in (" + alternatePartNumbers + ") ";
                    }
                }

                string inventoryWhere = "";

                if (inventoryCriteria != "")
                {
                    // The parentheses keep the OR inside one group. Without them, "isActive = 1
                    // and A or B" would apply isActive only to A.
                    inventoryWhere = " ( " + inventoryCriteria + " ) ";
                }

                DataTable inventoryTable = new DataTable();

                // If both lists are empty, no query runs and inventoryTable stays the empty table.
                // The loop below then adds no options.
                if (inventoryWhere != "")
                {
                    // Published inventory is read from publ_ with isActive = 1, and other
                    // inventory from qt_ with no active filter. As with the other surface loops,
                    // the last surface's result is the one kept.
                    foreach (var item in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "InventoryItems", "", "pal_"))
                    {
                        
                        if (((oSurface)item).isPublished)
                        {
                            inventoryTable = xData.GetCustomTypedTable("select * from publ_InventoryItems where isActive = 1 and " + inventoryWhere);
                        }
                        else
                        {

                            inventoryTable = xData.GetCustomTypedTable("select * from qt_InventoryItems where " + inventoryWhere);
                        }
                    }
                }


                if (inventoryTable != null)
                {
                    // Each matching inventory row adds one new stock option to the quote, starting
                    // with nothing selected, unless the quote already offered it before this run.
                    var offeredStock = QuoteItems.Where(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && p.QuoteItems_QuoteItems_QuoteItemsSupplier == "CEP Inventory").ToList();
                    foreach (DataRow inventoryRow in inventoryTable.Rows)
                    {
                        // Both columns are compared with ==, which is case-sensitive. An existing
                        // option that differs only in letter case is therefore not treated as a
                        // match.
                        if (offeredStock.Any(p => p.QuoteItems_QuoteItems_InventoryItemsUniqueNumber == inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber"].ToString()
                            && p.QuoteItems_QuoteItems_PartsMasterPartNumber == inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber"].ToString()))
                        {
                            continue;
                        }

                        //add surface items
                        oSurfaceItem optionSurfaceItem = new oSurfaceItem();
                        optionSurfaceItem.createdBy = userId;
                        optionSurfaceItem.dateCreated = DateTime.Now;
                        optionSurfaceItem.isActive = true;
                        optionSurfaceItem.surfaceId = 3058;
                        // Surface 3058 is also used for the price-list options below, and its new
                        // recId becomes the option's itemID.
                        optionSurfaceItem.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), optionSurfaceItem, "pal_");

                        oQuoteItems option = new oQuoteItems();
                        option.isActive = true;
                        option.itemID = optionSurfaceItem.recId;
                        option.ParentSurfaceItemId = quoteId;
                        option.QuoteItems_QuoteItems_InventoryItemsUniqueNumber = inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber"].ToString();
                        option.QuoteItems_QuoteItems_PartsMasterPartNumber = inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber"].ToString();
                        option.QuoteItems_QuoteItems_QuoteItemsBinLocation = "";
                        option.QuoteItems_QuoteItems_QuoteItemsBrand = inventoryRow["InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsBrand"].ToString();
                        option.QuoteItems_QuoteItems_QuoteItemsCategory = inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCategory"].ToString();
                        option.QuoteItems_QuoteItems_QuoteItemsCondition = inventoryRow["InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsCondition"].ToString();

                        decimal costPrice;
                        costPrice = 0;
                        // The inventory row's average cost is the option's cost price, and it
                        // falls back to 0 if it fails to parse.
                        decimal.TryParse(inventoryRow["InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost"].ToString(), out costPrice);
                        option.QuoteItems_QuoteItems_QuoteItemsCostPrice = costPrice;
                        option.QuoteItems_QuoteItems_QuoteItemsLeadTime = "STOCK";
                        option.QuoteItems_QuoteItems_QuoteItemsMargin = defaultMargin;

                        option.QuoteItems_QuoteItems_QuoteItemsMinorCode = inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsMinorCode"].ToString();

                        // The part number shown on the option is the inventory row's alternate
                        // number when it has one, otherwise its master number. The request-line
                        // lookup below also matches on it.
                        string optionPartNumber = inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber"].ToString();

                        if (optionPartNumber == "")
                        {
                            optionPartNumber = option.QuoteItems_QuoteItems_PartsMasterPartNumber;
                        }

                        option.QuoteItems_QuoteItems_QuoteItemsPartNumber = optionPartNumber;
                        int available = 0;
                        int.TryParse(inventoryRow["InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalAvailable"].ToString(), out available);
                        option.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = available;
                        // New options start with nothing selected. The release step above lowers
                        // only selections that were already made.
                        option.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;

                        // Selling price is cost divided by one minus the margin fraction. Cost 150
                        // with a margin of 25 gives 150 / 0.75 = 200. A margin of 100 makes the
                        // divisor 0, and the price is then set to 0.
                        decimal unitMargin = 1 - (defaultMargin / 100);

                        option.QuoteItems_QuoteItems_QuoteItemsSellingPrice = unitMargin == 0 ? 0 : option.QuoteItems_QuoteItems_QuoteItemsCostPrice / unitMargin;

                        option.QuoteItems_QuoteItems_QuoteItemsSubcategory = inventoryRow["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSubcategory"].ToString();
                        option.QuoteItems_QuoteItems_QuoteItemsSupplier = "CEP Inventory";
                        option.QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = "ZAR";
                        option.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = "";

                        // This finds a request line on this quote whose master matches the
                        // option's master number or whose part matches the option's part number.
                        string requestItemCriteria = "select * from publ_QuoteRequestItems where ParentSurfaceItemId = " + quoteId + " and isActive = 1 " +
                            " and (QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = '" + option.QuoteItems_QuoteItems_PartsMasterPartNumber.Replace("'", "''") + "' or " +
                            "QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = '" + option.QuoteItems_QuoteItems_QuoteItemsPartNumber.Replace("'", "''") + "')";

                        // Request lines come back sorted by sequence, and break keeps the first
                        // one. If none match, the option's sequence, weight and description stay
                        // as the new object left them.
                        foreach (oQuoteRequestItems requestItem in xData.GetCustomCollection("recId", typeof(oQuoteRequestItems), requestItemCriteria, "QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence", "publ_"))
                        {
                            option.QuoteItems_QuoteItems_QuoteItemsSequenceNumber = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence;
                            option.QuoteItems_QuoteItems_QuoteItemsWeightKG = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG;
                            option.QuoteItems_QuoteItems_QuoteItemsDescription = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription;
                            break;
                        }

                        // Inventory options get supplier sequence 0. Price-list options get 1, 2
                        // or 3 below.
                        option.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = 0;

                        option.surfaceId = optionSurfaceItem.surfaceId;
                        option.recId = xData.SaveTyped("recId", typeof(oQuoteItems), option, "publ_");

                    }
                }

                //step 3.2


                //cep sourcing

                string pricelistCriteria = "";

                // cepPartNumbers holds every resolved part and master number, whether or not the
                // line changed, so the price-list search also covers unchanged lines.
                if (cepPartNumbers != "")
                {
                    pricelistCriteria = " SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber in (" + cepPartNumbers + ") ";
                }

                string pricelistWhere = "";

                if (pricelistCriteria != "")
                {
                    pricelistWhere = " ( " + pricelistCriteria + " ) ";
                }

                DataTable pricelistTable = new DataTable();

                if (pricelistWhere != "")
                {
                    // The SQL does not use pricelistSurface. The loop only decides whether the
                    // query runs at all, and with several matching surfaces it reruns the same
                    // query and keeps the last result.
                    foreach (oSurface pricelistSurface in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "SupplierPricelistParts", "", "pal_"))
                    {
                        System.Text.StringBuilder sbCEP = new System.Text.StringBuilder();

                        sbCEP.AppendLine("select SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice  ");
                        sbCEP.AppendLine("from ( ");
                        sbCEP.AppendLine("     select SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName,  ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber, ");
                        // ISNULL maps a price-list part to its master through the alternates join,
                        // or keeps its own number when no alternate matches. An alternate and its
                        // master from one supplier then share a group.
                        sbCEP.AppendLine("     ISNULL(m.PartsAlternates_PartsAlternates_PartsMasterPartNumber, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber) as alternateMaster, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice,  ");
                        // Each group is supplier, mapped master, brand, condition, currency, lead
                        // time, alternate numbers, note and availability. The highest sales price
                        // in a group ranks 1. Two rows alike except for prices 100 and 120 leave
                        // only the 120 row.
                        sbCEP.AppendLine("     ROW_NUMBER() OVER (PARTITION BY  ");
                        sbCEP.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName,   ");
                        sbCEP.AppendLine("         ISNULL(m.PartsAlternates_PartsAlternates_PartsMasterPartNumber, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber),  ");
                        sbCEP.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand,  ");
                        sbCEP.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition,  ");
                        sbCEP.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency,  ");
                        sbCEP.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime,  ");
                        sbCEP.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers,  ");
                        sbCEP.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote,  ");
                        sbCEP.AppendLine("         SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability   ");
                        sbCEP.AppendLine("         ORDER BY SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice DESC) priceRank  ");
                        sbCEP.AppendLine("     from publ_SupplierPricelistParts p   ");
                        sbCEP.AppendLine("     left outer join publ_PartsAlternates m on m.PartsAlternates_PartsAlternates_AlternatePartNumber = p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber   ");
                        sbCEP.AppendLine("     where p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current'  ");
                        // The ranking applies only to these two supplier names. Rows from every
                        // other supplier come through the second half of the UNION without
                        // ranking.
                        sbCEP.AppendLine("     and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName IN ('CAT', 'SURPLUS WAREHOUSE')  ");
                        sbCEP.AppendLine("     and   " + pricelistCriteria + " ");
                        sbCEP.AppendLine(") t   ");
                        sbCEP.AppendLine("where t.priceRank = 1  ");

                        // UNION, unlike UNION ALL, also drops rows that are identical across or
                        // within the two halves.
                        sbCEP.AppendLine("union  ");

                        sbCEP.AppendLine("select SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote, ");
                        sbCEP.AppendLine("SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice ");
                        sbCEP.AppendLine("from publ_SupplierPricelistParts p ");
                        sbCEP.AppendLine("where " + pricelistCriteria + "  ");
                        sbCEP.AppendLine("and p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current' ");
                        // For other suppliers, every current active row that matches the part list
                        // is kept, so one part can give several options from one supplier.
                        sbCEP.AppendLine("and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName NOT IN ('CAT', 'SURPLUS WAREHOUSE') ");

                        pricelistTable = xData.GetCustomTypedTable(sbCEP.ToString());
                    }
                }

                if (pricelistTable != null)
                {
                    foreach (DataRow pricelistRow in pricelistTable.Rows)
                    {
                        // A price-list row is skipped when the quote already has an active option
                        // with the same part, brand, condition and supplier. The part used is the
                        // row's part number, which the option is stored under. A rerun then does
                        // not repeat the same option.
                        bool canAdd = true;

                        // The row's part number is the value the new option is stored under, so it
                        // is also the value checked for an existing option.
                        string part = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();

                        // The text fields are compared here, since a comma in one would split the
                        // comma-joined criteria.
                        foreach (var existingOption in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteItems), "isActive,ParentSurfaceItemId", "1," + quoteId, "", "publ_").Cast<oQuoteItems>()
                            .Where(p => string.Equals(p.QuoteItems_QuoteItems_QuoteItemsPartNumber, part, StringComparison.OrdinalIgnoreCase)
                                && string.Equals(p.QuoteItems_QuoteItems_QuoteItemsBrand, pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand"].ToString(), StringComparison.OrdinalIgnoreCase)
                                && string.Equals(p.QuoteItems_QuoteItems_QuoteItemsCondition, pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition"].ToString(), StringComparison.OrdinalIgnoreCase)
                                && string.Equals(p.QuoteItems_QuoteItems_QuoteItemsSupplier, pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName"].ToString(), StringComparison.OrdinalIgnoreCase)))
                        {
                            canAdd = false;
                        }


                        // Only a row with no matching active option on the quote is added.
                        // Existing options are never updated from the price list.
                        if (canAdd)
                        {
                            //add surface items
                            oSurfaceItem optionSurfaceItem = new oSurfaceItem();
                            optionSurfaceItem.createdBy = userId;
                            optionSurfaceItem.dateCreated = DateTime.Now;
                            optionSurfaceItem.isActive = true;
                            optionSurfaceItem.surfaceId = 3058;
                            optionSurfaceItem.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), optionSurfaceItem, "pal_");

                            oQuoteItems option = new oQuoteItems();
                            option.isActive = true;
                            option.itemID = optionSurfaceItem.recId;
                            option.ParentSurfaceItemId = quoteId;
                            option.QuoteItems_QuoteItems_InventoryItemsUniqueNumber = "";
                            option.QuoteItems_QuoteItems_QuoteItemsBinLocation = "";
                            option.QuoteItems_QuoteItems_QuoteItemsBrand = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand"].ToString();
                            option.QuoteItems_QuoteItems_QuoteItemsCategory = "";
                            option.QuoteItems_QuoteItems_QuoteItemsCondition = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition"].ToString();

                            decimal costPrice;
                            costPrice = 0;
                            // The price list's sales price becomes this option's cost price,
                            // before any currency conversion.
                            decimal.TryParse(pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice"].ToString(), out costPrice);

                            string currency = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency"].ToString();

                            // A blank currency is treated as ZAR. Otherwise the first rate row's
                            // buy rate multiplies the cost: 10 at 18.5 gives 185. With no rate
                            // row, or a rate that fails to parse, the cost stays unconverted.
                            if (currency != "" && currency != "ZAR")
                            {
                                DataTable exchangeRates = xData.GetSurfaceQueryDataPaged(3060, 0, 1, "", "", userId, 0, "ExchangeRateManagement_ExchangeRateManagement_ForexCurrency = '" + currency.Replace("'", "''") + "'", true, false);

                                if (exchangeRates != null & exchangeRates.Rows.Count > 0)
                                {
                                    decimal rate;
                                    rate = 0;
                                    if (decimal.TryParse(exchangeRates.Rows[0]["ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate"].ToString(), out rate))
                                    {
                                        costPrice = costPrice * rate;
                                    }
                                }
                            }

                            option.QuoteItems_QuoteItems_QuoteItemsCostPrice = costPrice;
                            option.QuoteItems_QuoteItems_QuoteItemsLeadTime = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime"].ToString();
                            option.QuoteItems_QuoteItems_QuoteItemsMargin = defaultMargin;

                            option.QuoteItems_QuoteItems_QuoteItemsMinorCode = "";
                            option.QuoteItems_QuoteItems_QuoteItemsPartNumber = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
                            int available = 0;
                            int.TryParse(pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability"].ToString(), out available);
                            option.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = available;
                            option.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;

                            decimal unitMargin = 1 - (defaultMargin / 100);

                            option.QuoteItems_QuoteItems_QuoteItemsSellingPrice = unitMargin == 0 ? 0 : option.QuoteItems_QuoteItems_QuoteItemsCostPrice / unitMargin;

                            option.QuoteItems_QuoteItems_QuoteItemsSubcategory = "";
                            option.QuoteItems_QuoteItems_QuoteItemsSupplier = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName"].ToString();


                            option.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote"].ToString();
                            // The stored currency is the price-list currency even though the cost
                            // above is already converted. Step 4 reads this field to choose the
                            // supplier's exchange rate.
                            option.QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = currency;



                            // The alternate-numbers text, when present, is compared as one whole
                            // string with request part numbers. Otherwise the row's own part
                            // number is used.
                            string matchPartNumber = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers"].ToString();

                            if (matchPartNumber == "")
                            {
                                matchPartNumber = pricelistRow["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
                            }


                            // A request line matches when its master equals the option's part
                            // number, or when its part equals the match number chosen above.
                            string requestItemCriteria = "select * from publ_QuoteRequestItems where ParentSurfaceItemId = " + quoteId + " and isActive = 1 " +
                                " and (QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = '" + option.QuoteItems_QuoteItems_QuoteItemsPartNumber.Replace("'", "''") + "' or " +
                                "QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = '" + matchPartNumber.Replace("'", "''") + "')";

                            // The first match by sequence supplies sequence, weight, description
                            // and master part number. That master number later keys this option's
                            // buyout item, and it stays as the new object left it when nothing
                            // matches.
                            foreach (oQuoteRequestItems requestItem in xData.GetCustomCollection("recId", typeof(oQuoteRequestItems), requestItemCriteria
                            , "QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence", "publ_"))
                            {
                                option.QuoteItems_QuoteItems_QuoteItemsSequenceNumber = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence;
                                option.QuoteItems_QuoteItems_QuoteItemsWeightKG = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG;
                                option.QuoteItems_QuoteItems_QuoteItemsDescription = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription;
                                option.QuoteItems_QuoteItems_PartsMasterPartNumber = requestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber;
                                break;
                            }

                            // Supplier sequence is 1 for "CEP Inventory", 2 for "CAT" and 3 for
                            // any other name. A price-list row only gets 1 if its supplier name is
                            // "CEP Inventory".
                            option.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = option.QuoteItems_QuoteItems_QuoteItemsSupplier == "CEP Inventory" ? 1 : option.QuoteItems_QuoteItems_QuoteItemsSupplier == "CAT" ? 2 : 3;

                            option.surfaceId = optionSurfaceItem.surfaceId;
                            option.recId = xData.SaveTyped("recId", typeof(oQuoteItems), option, "publ_");

                        }

                    }

                    //end cep sourcing...

                    //step 4: add suppliers and supplier items

                    DataTable suppliers = xData.GetCustomTypedTable("select MAX(QuoteItems_QuoteItems_QuoteItemsSupplierCurrency) as QuoteItems_QuoteItems_QuoteItemsSupplierCurrency, QuoteItems_QuoteItems_QuoteItemsSupplier " +
                     "  from publ_QuoteItems where isActive = 1 and QuoteItems_QuoteItems_QuoteItemsSupplier <> 'CEP Inventory' " +
                     "and ParentSurfaceItemId = " + quoteId + "  group by QuoteItems_QuoteItems_QuoteItemsSupplier ");

                    // The query runs over all active non-inventory options on the quote, including
                    // ones from earlier runs. MAX picks one currency per supplier when its options
                    // carry several. This step sits inside the pricelistTable check, so it runs
                    // even when no price-list row was added.
                    if (suppliers != null && suppliers.Rows.Count > 0)
                    {
                        foreach (DataRow supplierRow in suppliers.Rows)
                        {
                            string supplierName = supplierRow["QuoteItems_QuoteItems_QuoteItemsSupplier"].ToString();

                            string optionCurrency = supplierRow["QuoteItems_QuoteItems_QuoteItemsSupplierCurrency"].ToString();

                            // The supplier is matched on an exact trading-name equality in SQL,
                            // with quotes doubled, against qt_Suppliers.
                            string supplierQuery = "SELECT * FROM dbo.qt_Suppliers WHERE SupplierDetails_SupplierDetails_SupplierTradingName = '" + supplierName.Replace("'", "''") + "'";

                            string contactNames = "";

                            string phone = "";

                            string email = "";

                            string vatRateText = "";

                            string supplierCurrency = "";

                            string defaultDiscount = "";

                            string defaultLeadtime = "";


                            // If several suppliers share the name, contacts build up across all of
                            // them and the other details come from the last one. If none match,
                            // every detail stays "".
                            foreach (oSuppliers supplier in xData.GetCustomCollection("recId", typeof(oSuppliers), supplierQuery, "", "publ_"))
                            {
                                foreach (DataRow contactRow in xData.GetChildSurfaceQueryData(3038, supplier.itemID, userId, false).Rows)
                                {
                                    if (contactNames == "")
                                    {
                                        // Contacts of supplier surface 3038 are joined as "Name
                                        // Surname, Name Surname" in the order the query returns
                                        // them.
                                        contactNames = contactRow["ContactDetails_ContactDetails_ContactName"].ToString() + " " + contactRow["ContactDetails_ContactDetails_ContactSurname"].ToString();
                                    }
                                    else
                                    {
                                        contactNames = contactNames + ", " + contactRow["ContactDetails_ContactDetails_ContactName"] + " " + contactRow["ContactDetails_ContactDetails_ContactSurname"];
                                    }

                                }

                                email = supplier.SupplierDetails_SupplierDetails_SupplierPrimaryEmail;
                                phone = supplier.SupplierDetails_SupplierDetails_SupplierTelephone;
                                vatRateText = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRate;
                                supplierCurrency = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency;
                                defaultDiscount = supplier.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount;
                                defaultLeadtime = supplier.SupplierDetails_SupplierDetails_SupplierDefaultLeadtime;

                            }

                            // exchangeRate stays 0 for ZAR, for a blank currency, or when no rate
                            // row parses. A 0 rate later makes the forex cost 0.
                            decimal exchangeRate = 0;

                            if (optionCurrency != "" && optionCurrency != "ZAR")
                            {
                                DataTable exchangeRates = xData.GetSurfaceQueryDataPaged(3060, 0, 1, "", "", userId, 0, "ExchangeRateManagement_ExchangeRateManagement_ForexCurrency = '" + optionCurrency.Replace("'", "''") + "'", true, false);

                                if (exchangeRates != null & exchangeRates.Rows.Count > 0)
                                {
                                    decimal.TryParse(exchangeRates.Rows[0]["ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate"].ToString(), out exchangeRate);
                                }

                                DataTable currencies = xData.GetSurfaceQueryDataPaged(3047, 0, 1, "", "", userId, 0, "Currencies_Currencies_CurrencyCode = '" + optionCurrency.Replace("'", "''") + "'", true, false);

                                foreach (DataRow currencyRow in currencies.Rows)
                                {
                                    string symbol = currencyRow["Currencies_Currencies_CurrencySymbol"].ToString();
                                }

                            }

                            // An existing buyout supplier of this quote with the same trading
                            // name, compared without regard to case, is reused, and the last one
                            // returned wins.
                            oQuoteBuyoutSuppliers buyoutSupplier = new oQuoteBuyoutSuppliers();

                            foreach (oQuoteBuyoutSuppliers existingSupplier in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteBuyoutSuppliers), "ParentSurfaceItemId", quoteId.ToString(), "", "publ_").Cast<oQuoteBuyoutSuppliers>()
                                .Where(p => string.Equals(p.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName, supplierName, StringComparison.OrdinalIgnoreCase)))
                            {
                                buyoutSupplier = existingSupplier;
                            }

                            // A supplier is created only when none exists. An existing one keeps
                            // the values stored in it, and its stored freight is used for the new
                            // buyout items below.
                            if (buyoutSupplier.recId == 0)
                            {
                                //add supplier delivery & services row
                                //add surface item
                                oSurfaceItem supplierSurfaceItem = new oSurfaceItem();
                                supplierSurfaceItem.createdBy = userId;
                                supplierSurfaceItem.dateCreated = DateTime.Now;
                                supplierSurfaceItem.isActive = true;
                                supplierSurfaceItem.isDeleted = false;
                                supplierSurfaceItem.surfaceId = 3061;
                                supplierSurfaceItem.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), supplierSurfaceItem, "pal_");

                                buyoutSupplier.isActive = true;
                                buyoutSupplier.itemID = supplierSurfaceItem.recId;
                                buyoutSupplier.ParentSurfaceItemId = quoteId;
                                buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName = supplierName;
                                buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierTelephone = phone;
                                buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierEmail = email;
                                buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson = contactNames;

                                decimal vatRate = 0;

                                // A VAT rate text that fails to parse gives 0.
                                decimal.TryParse(vatRateText, out vatRate);

                                buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierVATRate = vatRate;

                                // The currency comes from the supplier record, while the exchange
                                // rate was looked up from the options' currency above.
                                buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency = supplierCurrency;

                                buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate = exchangeRate;

                                buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount = defaultDiscount;

                                buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime = defaultLeadtime;

                                buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType = (int)QuoteBuyoutSuppliersQuoteBuyoutQuoteType.Normal;

                                // All freight rows are loaded from qt_ and filtered in memory by
                                // name, without regard to case. The last match sets the freight,
                                // and with no match it stays as the new object left it.
                                foreach (oFreightManagement freightRow in xData.GetTypedByCriteriaSpecific("recId", typeof(oFreightManagement), "", "", "", "qt_").Cast<oFreightManagement>()
                                    .Where(p => string.Equals(p.FreightManagement_FreightManagement_SupplierTradingName, supplierName, StringComparison.OrdinalIgnoreCase)))
                                {

                                    buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight = Convert.ToDecimal(freightRow.FreightManagement_FreightManagement_Freight);
                                }


                                buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty = 0;

                                // New buyout suppliers start with status New and duty 0.
                                buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus = (int)QuoteBuyoutSuppliersQuoteBuyoutSupplierStatus.New;

                                buyoutSupplier.surfaceId = supplierSurfaceItem.surfaceId;
                                buyoutSupplier.recId = xData.SaveTyped("recId", typeof(oQuoteBuyoutSuppliers), buyoutSupplier, "publ_");
                            }

                            //add quote buyout items:


                            // Names are compared here, not in the criteria, since a comma in one
                            // would split the comma-joined values.
                            ArrayList supplierOptions = new ArrayList(xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteItems), "isActive,ParentSurfaceItemId", "1," + quoteId, "", "publ_").Cast<oQuoteItems>()
                                .Where(p => string.Equals(p.QuoteItems_QuoteItems_QuoteItemsSupplier, supplierName, StringComparison.OrdinalIgnoreCase)).ToList());

                            // These are the quote's active options whose supplier matches this
                            // name without regard to case. When there are none, the else branch
                            // builds buyout items from the request lines instead.
                            if (supplierOptions != null && supplierOptions.Count > 0)
                            {
                                foreach (oQuoteItems option in supplierOptions)
                                {
                                    oQuoteBuyoutItems buyoutItem = new oQuoteBuyoutItems();

                                    // An existing buyout item under this buyout supplier with the
                                    // same master part number is reused, and the last one returned
                                    // wins.
                                    foreach (oQuoteBuyoutItems existingItem in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteBuyoutItems), "ParentSurfaceItemId", buyoutSupplier.itemID.ToString(), "", "publ_").Cast<oQuoteBuyoutItems>()
                                        .Where(p => string.Equals(p.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber, option.QuoteItems_QuoteItems_PartsMasterPartNumber, StringComparison.OrdinalIgnoreCase)))
                                    {
                                        buyoutItem = existingItem;
                                    }

                                    // Only a new buyout item changes the option's cost. A rerun
                                    // finds the existing item and does not add freight and
                                    // discount a second time to a cost that already includes them.
                                    if (buyoutItem.recId == 0)
                                    {
                                        //add surface item
                                        oSurfaceItem buyoutSurfaceItem = new oSurfaceItem();
                                        buyoutSurfaceItem.createdBy = userId;
                                        buyoutSurfaceItem.dateCreated = DateTime.Now;
                                        buyoutSurfaceItem.isActive = true;
                                        buyoutSurfaceItem.isDeleted = false;
                                        buyoutSurfaceItem.surfaceId = 3059;
                                        buyoutSurfaceItem.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), buyoutSurfaceItem, "pal_");

                                        //add buyout item row:
                                        buyoutItem.isActive = true;
                                        buyoutItem.itemID = buyoutSurfaceItem.recId;
                                        buyoutItem.ParentSurfaceItemId = buyoutSupplier.itemID;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = option.QuoteItems_QuoteItems_PartsMasterPartNumber;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = option.QuoteItems_QuoteItems_QuoteItemsBrand;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = option.QuoteItems_QuoteItems_QuoteItemsCondition;

                                        decimal costZAR = option.QuoteItems_QuoteItems_QuoteItemsCostPrice;

                                        decimal costForex = 0;

                                        // The forex cost reverses the rate used for conversion:
                                        // 185 at 18.5 gives 10. With a rate of 0 it stays 0.
                                        if (exchangeRate != 0)
                                        {
                                            costForex = costZAR / exchangeRate;
                                        }

                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = costZAR;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = costForex;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = option.QuoteItems_QuoteItems_QuoteItemsDescription;

                                        decimal discount = 0;

                                        // The supplier's default discount is parsed as an amount
                                        // subtracted from the cost, not as a percentage, and text
                                        // that fails to parse gives 0.
                                        decimal.TryParse(defaultDiscount, out discount);

                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = discount;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = 0;

                                        // Supplier freight is a percentage of the cost: freight 10
                                        // on a cost of 200 gives 20.
                                        decimal freight = (buyoutSupplier.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight / 100) * costZAR;

                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = freight;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = defaultLeadtime;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = option.QuoteItems_QuoteItems_QuoteItemsPartNumber;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = option.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable;
                                        // The required quantity is the option's selected quantity,
                                        // which is 0 for options created in this run.
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = option.QuoteItems_QuoteItems_QuoteItemsQuantitySelected;
                                        // With cost 200, freight 20 and discount 5, the total is
                                        // 215.
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = costZAR + freight - discount;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = option.QuoteItems_QuoteItems_QuoteItemsWeightKG;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = option.QuoteItems_QuoteItems_QuoteItemsSequenceNumber;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;
                                        buyoutItem.surfaceId = buyoutSurfaceItem.surfaceId;
                                        buyoutItem.recId = xData.SaveTyped("recId", typeof(oQuoteBuyoutItems), buyoutItem, "publ_");

                                        //update quote item cost inc supplier discount and freight
                                        option.QuoteItems_QuoteItems_QuoteItemsCostPrice = costZAR + freight - discount;

                                        decimal unitMargin = 1 - (defaultMargin / 100);

                                        option.QuoteItems_QuoteItems_QuoteItemsSellingPrice = unitMargin == 0 ? 0 : option.QuoteItems_QuoteItems_QuoteItemsCostPrice / unitMargin;

                                        xData.UpdateTyped("recId", option.recId.ToString(), typeof(oQuoteItems), option, "publ_");

                                        //end update quote item cost
                                    }
                                }
                            }
                            else
                            {
                                // The CTE numbers each master number's request lines by sequence,
                                // and rn = 1 keeps only the lowest sequence. Each group then holds
                                // one row, so the SUM is that row's quantity: master X at sequence
                                // 2 (qty 3) and 5 (qty 4) gives sequence 2, quantity 3.
                                DataTable unsourcedItems = xData.GetCustomTypedTable(";WITH cte AS " +
                                    "(" +
                                    "    SELECT *," +
                                    "             ROW_NUMBER()" +
                                    "             OVER(PARTITION BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber" +
                                    "             ORDER BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber DESC, QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence ASC) AS rn" +
                                    "    FROM" +
                                    "     publ_QuoteRequestItems" +
                                    "    WHERE" +
                                    "    isActive = 1 AND ParentSurfaceItemId = " + quote.itemID +
                                    " )" +
                                    " SELECT QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber" +
                                    "         , QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber" +
                                    "         , QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription" +
                                    "         , QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG" +
                                    "         , QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence" +
                                    "         , SUM(QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired) AS QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired" +
                                    " FROM cte" +
                                    " WHERE rn = 1" +
                                    " GROUP BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber " +
                                    "\t\t,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber " +
                                    "\t\t,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription" +
                                    "        ,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG" +
                                    "        ,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence" +
                                    " ORDER BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber ");

                                foreach (DataRow requestRow in unsourcedItems.Rows)
                                {
                                    oQuoteBuyoutItems buyoutItem = new oQuoteBuyoutItems();

                                    // As with options, an existing buyout item with the same
                                    // master number under this supplier is reused rather than
                                    // duplicated.
                                    foreach (oQuoteBuyoutItems existingItem in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteBuyoutItems), "ParentSurfaceItemId", buyoutSupplier.itemID.ToString(), "", "publ_").Cast<oQuoteBuyoutItems>()
                                        .Where(p => string.Equals(p.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber, requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString(), StringComparison.OrdinalIgnoreCase)))
                                    {
                                        buyoutItem = existingItem;
                                    }

                                    if (buyoutItem.recId == 0)
                                    {

                                        //add surface item
                                        oSurfaceItem buyoutSurfaceItem = new oSurfaceItem();
                                        buyoutSurfaceItem.createdBy = userId;
                                        buyoutSurfaceItem.dateCreated = DateTime.Now;
                                        buyoutSurfaceItem.isActive = true;
                                        buyoutSurfaceItem.isDeleted = false;
                                        buyoutSurfaceItem.surfaceId = 3059;
                                        buyoutSurfaceItem.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), buyoutSurfaceItem, "pal_");

                                        //add buyout item row:
                                        buyoutItem.isActive = true;
                                        buyoutItem.itemID = buyoutSurfaceItem.recId;
                                        buyoutItem.ParentSurfaceItemId = buyoutSupplier.itemID;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString();
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = "";
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = "";
                                        // Costs, freight, brand and condition start zero or blank.
                                        // Only the master number, part number, description,
                                        // quantity, weight and sequence come from the request
                                        // line.
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = 0;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = 0;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription"].ToString();

                                        decimal discount = 0;

                                        decimal.TryParse(defaultDiscount, out discount);

                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = discount;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = 0;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = 0;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = defaultLeadtime;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber"].ToString();
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = 0;

                                        int quantityRequired = 0;
                                        // A quantity that fails to parse gives 0, and the same
                                        // goes for the weight and sequence below.
                                        int.TryParse(requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired"].ToString(), out quantityRequired);

                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = quantityRequired;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = 0;

                                        decimal weightKG = 0;

                                        decimal.TryParse(requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG"].ToString(), out weightKG);
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = weightKG;
                                        int sequence = 0;
                                        int.TryParse(requestRow["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence"].ToString(), out sequence);
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = sequence;
                                        buyoutItem.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;
                                        buyoutItem.surfaceId = buyoutSurfaceItem.surfaceId;
                                        buyoutItem.recId = xData.SaveTyped("recId", typeof(oQuoteBuyoutItems), buyoutItem, "publ_");
                                    }

                                }

                            }
                        }
                    }

                    //end step 4
                }


            }
            catch (Exception ex)
            {
                // The user record is looked up so that the handler can log the failure with it.
                // throw; then rethrows the same exception with its original stack trace.
                vUserShared seshUser = Users.Find(userId);

                exception.HandleException("surface:", MethodBase.GetCurrentMethod().Name, ex, seshUser);
                throw;
            }


        }

    }
}
