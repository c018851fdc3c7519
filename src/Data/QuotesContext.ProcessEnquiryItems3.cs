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
        /// Syncs one quote with its enquiry lines, then builds its sourcing options, in this order.
        /// First, each enquiry line is resolved to a part and its request line is created, updated
        /// or removed. Next, stock options are added from inventory. Then price-list options are
        /// added for every resolved number. Last, a buyout supplier and buyout items are added per
        /// supplier. Any exception is logged and rethrown.
        /// </summary>
        public void Quotes_ProcessEnquiryItems3(int userId, int quoteId)
        {
            try
            {
                // obj is first read after the enquiry loop. A quote that is not found leaves it
                // null only at that point, once every line has already been written.
                Quote obj = Quotes.FirstOrDefault(p => p.itemID == quoteId);

                // These three lists are built across all lines and used as SQL IN lists once the
                // loop ends. mrPartNumbers3 holds master numbers where part equals master.
                // cepPartNumbers3 holds every resolved part and master number, without duplicates.
                // strWC3, below, holds alternate part numbers.
                string mrPartNumbers3 = "";
                string cepPartNumbers3 = "";

                // Holds the alternate part numbers of changed lines whose part differs from the
                // master. These are matched against the inventory alternate number column.
                string strWC3 = "";

                // Lines are processed in sequence order. The sequence is the key used to find each
                // line's existing request row.
                foreach (DataRow dr in xData.GetChildPublishedSurfaceData(3057, quoteId, userId, 0, "QuoteEnquiryItems_QuoteEnquiryItems_Sequence ASC", false).Rows)
                {
                    int sequence = 0;

                    // A sequence that cannot be parsed becomes 0. All such lines then match the
                    // same request row.
                    int.TryParse(dr["QuoteEnquiryItems_QuoteEnquiryItems_Sequence"].ToString(), out sequence);

                    string enqPartNumber = dr["QuoteEnquiryItems_QuoteEnquiryItems_PartNumber"].ToString().Trim();
                    int enqQuantity = 0;

                    // A quantity that cannot be parsed becomes 0. The sync below treats that the
                    // same as removing the line.
                    int.TryParse(dr["QuoteEnquiryItems_QuoteEnquiryItems_Quantity"].ToString(), out enqQuantity);

                    // These stay empty when the part is blank or unresolved. An empty masterNumber
                    // later means the line is stored as "Not found" with the enquiry text as its
                    // part number.
                    string masterNumber = "";
                    string partNumber = "";
                    string description = "";
                    string additional = "";
                    decimal weightKG = 0;

                    // Blank part numbers skip the lookup but still reach the request line sync, so
                    // an existing line can be zeroed or removed.
                    if (enqPartNumber != "")
                    {
                        #region find information
                        //start search
                        DataTable dt = new DataTable();

                        //part master
                        string criteria_pm = " PartsMaster_PartsMasterDetails_PartsMasterPartNumber = '" + enqPartNumber.Replace("'", "''") + "' ";

                        oSurface surfaceObj = new oSurface();

                        // If several PartsMaster surfaces match, only the last one's result and
                        // surface are kept. Published surfaces read published data; others read
                        // the surface query. Only the first row returned is used.
                        foreach (var item in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "PartsMaster", "", "pal_"))
                        {
                            surfaceObj = (oSurface)item;

                            if (surfaceObj.isPublished)
                            {
                                dt = xData.GetPublishedSurfaceDataPaged(surfaceObj.recId, 0, 1, "", "", userId, 0, criteria_pm, true);
                            }
                            else
                            {
                                dt = xData.GetSurfaceQueryDataPaged(surfaceObj.recId, 0, 1, "", "", userId, 0, criteria_pm, true);
                            }
                        }

                        // The lookup order is the parts master first, then alternates, then the
                        // current price list. If all three miss, a new master part is created.
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            masterNumber = dt.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterPartNumber"].ToString();
                            // A direct master hit has partNumber equal to masterNumber. That sends
                            // the line to mrPartNumbers3 rather than strWC3.
                            partNumber = masterNumber;
                            description = dt.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterDescription"].ToString();
                            additional = dt.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription"].ToString();

                            decimal.TryParse(dt.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterWeightKG"].ToString(), out weightKG);
                            
                        }
                        else
                        {
                            DataTable dt2 = new DataTable();


                            //parts alternates


                            foreach (var item in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "PartsAlternates", "", "pal_"))
                            {
                                if (((oSurface)item).isPublished)
                                {
                                    // The published table is filtered to active rows; the
                                    // unpublished query is not. ParentSurfaceItemId <> 0 keeps
                                    // only alternates attached to a master.
                                    dt2 = xData.GetCustomTypedTable("select PartsAlternates_PartsAlternates_AlternatePartNumber,PartsAlternates_PartsAlternates_PartsMasterPartNumber from publ_PartsAlternates where PartsAlternates_PartsAlternates_AlternatePartNumber = '" + enqPartNumber.Replace("'", "''") + "' AND ParentSurfaceItemId <> 0 and isActive = 1 ");
                                }
                                else
                                {
                                    dt2 = xData.GetCustomTypedTable("select PartsAlternates_PartsAlternates_AlternatePartNumber,PartsAlternates_PartsAlternates_PartsMasterPartNumber from qt_PartsAlternates where PartsAlternates_PartsAlternates_AlternatePartNumber = '" + enqPartNumber.Replace("'", "''") + "' AND ParentSurfaceItemId <> 0 ");
                                }
                            }

                            if (dt2 != null && dt2.Rows.Count > 0)
                            {
                                // partNumber keeps the alternate number and masterNumber takes its
                                // master. Because the two differ, the line is searched by
                                // alternate number in inventory, and both numbers go to the price
                                // list search.
                                partNumber = dt2.Rows[0]["PartsAlternates_PartsAlternates_AlternatePartNumber"].ToString();
                                masterNumber = dt2.Rows[0]["PartsAlternates_PartsAlternates_PartsMasterPartNumber"].ToString();

                                //get part details
                                string criteria_pm_master = " PartsMaster_PartsMasterDetails_PartsMasterPartNumber = '" + masterNumber.Replace("'", "''") + "' ";

                                DataTable dt2a = new DataTable();

                                // This reuses the surface left by the PartsMaster loop above to
                                // read the master's details.
                                if (surfaceObj.isPublished)
                                {
                                    dt2a = xData.GetPublishedSurfaceDataPaged(surfaceObj.recId, 0, 1, "", "", userId, 0, criteria_pm_master, true);
                                }
                                else
                                {
                                    dt2a = xData.GetSurfaceQueryDataPaged(surfaceObj.recId, 0, 1, "", "", userId, 0, criteria_pm_master, true);
                                }

                                // With no master row, description and additional stay empty and
                                // the weight stays 0.
                                if (dt2a != null && dt2a.Rows.Count > 0)
                                {
                                    description = dt2a.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterDescription"].ToString();
                                    additional = dt2a.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription"].ToString();

                                    decimal.TryParse(dt2a.Rows[0]["PartsMaster_PartsMasterDetails_PartsMasterWeightKG"].ToString(), out weightKG);

                                    
                                }

                            }
                            else
                            {
                                //check supplierpricelistpart

                                DataTable dt3 = xData.GetCustomTypedTable("select p.itemID, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription, p.SupplierPricelistParts_SupplierPricelistParts_WeightKG, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, p.SupplierPricelistParts_SupplierPricelistParts_WeightLBS from publ_SupplierPricelistParts p " +
                                    " where p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName = 'CAT' and p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current' and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber in ('" + enqPartNumber.Replace("'", "''") + "') ");

                                if (dt3 != null && dt3.Rows.Count > 0)
                                {
                                    // masterNumber takes the price list's part number, which was
                                    // matched against the enquiry. The two normally agree, so the
                                    // line goes into mrPartNumbers3.
                                    partNumber = enqPartNumber;
                                    masterNumber = dt3.Rows[0]["SupplierPricelistParts_" +
                                        "SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
                                    description = dt3.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription"].ToString();
                                    additional = dt3.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription"].ToString();

                                    decimal.TryParse(dt3.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_WeightKG"].ToString(), out weightKG);

                                    //add part master row
                                    oSurfaceItem sobj3 = new oSurfaceItem();
                                    // The surface item is saved first because its recId becomes
                                    // the master part's itemID.
                                    sobj3.createdBy = userId;
                                    sobj3.dateCreated = DateTime.Now;
                                    sobj3.isActive = true;
                                    sobj3.isDeleted = false;
                                    sobj3.surfaceId = surfaceObj.recId;
                                    sobj3.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), sobj3, "pal_");

                                    oPartsMaster confPM = new oPartsMaster();
                                    confPM.itemID = sobj3.recId;
                                    confPM.surfaceId = sobj3.surfaceId;
                                    confPM.isActive = sobj3.isActive;
                                    confPM.PartsMaster_PartsMasterAlternates_AlternatePartNumbers = dt3.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers"].ToString();
                                    confPM.PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription = dt3.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAdditionalDescription"].ToString();

                                    //update cepNumberCount
                                    foreach (oSurfaceField surfaceField in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurfaceField), "surfaceId,isActive,surfaceFieldName", sobj3.surfaceId + ",1,PartsMaster_PartsMasterDetails_PartsMasterCEPNumber", "", "pal_"))
                                    {
                                        int cepCount = SurfaceFields_NextControlledValue(surfaceField.recId);

                                        confPM.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber = surfaceField.controlPrefix + cepCount.ToString();
                                    }
                                    confPM.PartsMaster_PartsMasterDetails_PartsMasterDescription = dt3.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription"].ToString();
                                    // This is the same lookup id the new-part branch stores for
                                    // this field.
                                    confPM.PartsMaster_PartsMasterDetails_PartsMasterItemVetted = 1074;
                                    confPM.PartsMaster_PartsMasterDetails_PartsMasterPartNumber = dt3.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
                                    confPM.PartsMaster_PartsMasterDetails_MasterNumber = dt3.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();

                                    decimal weightKG3 = 0;

                                    decimal.TryParse(dt3.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_WeightKG"].ToString(), out weightKG3);

                                    confPM.PartsMaster_PartsMasterDetails_PartsMasterWeightKG = weightKG3;

                                    decimal weightLBS3 = 0;

                                    decimal.TryParse(dt3.Rows[0]["SupplierPricelistParts_SupplierPricelistParts_WeightLBS"].ToString(), out weightLBS3);

                                    confPM.PartsMaster_PartsMasterDetails_PartsMasterWeightLBS = weightLBS3;

                                    // The master part row goes to the published table after its
                                    // surface item exists.
                                    confPM.recId = xData.SaveTyped("recId", typeof(oPartsMaster), confPM, "publ_");

                                    // One self-referencing alternates row is written per
                                    // PartsAlternates surface. Its alternate and master numbers
                                    // are both the new master number, and it is parented to the
                                    // new master's itemID. This lets the alternates lookup above,
                                    // which needs ParentSurfaceItemId <> 0, find the part next
                                    // time.
                                    foreach (oSurface item in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "PartsAlternates", "", "pal_"))
                                    {
                                        //add alternates row:
                                        oSurfaceItem sobj3a = new oSurfaceItem();
                                        sobj3a.createdBy = userId;
                                        sobj3a.dateCreated = DateTime.Now;
                                        sobj3a.isActive = true;
                                        sobj3a.isDeleted = false;
                                        sobj3a.surfaceId = item.recId;
                                        sobj3a.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), sobj3a, "pal_");

                                        oPartsAlternates confAlt = new oPartsAlternates();
                                        confAlt.PartsAlternates_PartsAlternates_PartsMasterCEPNumber = confPM.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber;
                                        confAlt.PartsAlternates_PartsAlternates_AlternatePartNumber = confPM.PartsMaster_PartsMasterDetails_MasterNumber;
                                        confAlt.PartsAlternates_PartsAlternates_PartsMasterPartNumber = confPM.PartsMaster_PartsMasterDetails_MasterNumber;
                                        confAlt.itemID = sobj3a.recId;
                                        confAlt.surfaceId = sobj3a.surfaceId;
                                        confAlt.isActive = true;
                                        confAlt.ParentSurfaceItemId = confPM.itemID;
                                        confAlt.recId = xData.SaveTyped("recId", typeof(oPartsAlternates), confAlt, "publ_");
                                        
                                    }
                                }
                                else
                                {
                                    //new part
                                    masterNumber = enqPartNumber;
                                    partNumber = enqPartNumber;
                                    // This placeholder text is copied onto the request line and
                                    // flags the part for completion.
                                    description = "***Description Required***";
                                    additional = "";
                                    //add part master row
                                    oSurfaceItem sobj3 = new oSurfaceItem();
                                    sobj3.createdBy = userId;
                                    sobj3.dateCreated = DateTime.Now;
                                    sobj3.isActive = true;
                                    sobj3.isDeleted = false;
                                    sobj3.surfaceId = surfaceObj.recId;
                                    sobj3.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), sobj3, "pal_");

                                    ArrayList toSaveData3 = new ArrayList();

                                    //part master
                                    oPartsMaster confPM = new oPartsMaster();
                                    confPM.itemID = sobj3.recId;
                                    confPM.surfaceId = sobj3.surfaceId;
                                    confPM.isActive = sobj3.isActive;

                                    // One field-data row is made for each active field of the
                                    // surface. Table and file collection fields are skipped.
                                    // Fields not named below get blank values, with
                                    // DateTime.MinValue standing for no date.
                                    foreach (oSurfaceField surfaceField in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurfaceField), "surfaceId,isActive", sobj3.surfaceId + ",1", "", "pal_"))
                                    {
                                        oSurfaceFieldData sfData = new oSurfaceFieldData();

                                        // GetHashCode on an enum gives its underlying integer
                                        // value, and that value is what surfaceFieldTypeId holds.
                                        if (surfaceField.surfaceFieldTypeId != FieldType.DataTable.GetHashCode())
                                        {
                                            if (surfaceField.surfaceFieldTypeId != FieldType.FileBinaryCollection.GetHashCode())
                                            {
                                                if (surfaceField.surfaceFieldTypeId != FieldType.FileBinaryCollectionPrivate.GetHashCode())
                                                {
                                                    sfData = new oSurfaceFieldData();
                                                    sfData.surfaceFieldID = surfaceField.recId;
                                                    sfData.surfaceFieldLookupID = 0;
                                                    sfData.surfaceFieldValueBool = false;
                                                    sfData.surfaceFieldValueChar = "";
                                                    sfData.surfaceFieldValueDate = DateTime.MinValue;
                                                    sfData.surfaceFieldValueDecimal = 0;
                                                    sfData.surfaceFieldValueNum = 0;
                                                    sfData.surfaceFieldValueTime = DateTime.MinValue;
                                                    sfData.surfaceId = sobj3.surfaceId;
                                                    sfData.surfaceItemId = sobj3.recId;

                                                    // This is the same counter step as the price-list
                                                    // branch. The number is written both to the field
                                                    // data and to the typed master row.
                                                    if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterCEPNumber")
                                                    {
                                                        int cepCount = SurfaceFields_NextControlledValue(surfaceField.recId);

                                                        sfData.surfaceFieldValueChar = surfaceField.controlPrefix + cepCount.ToString();
                                                        confPM.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber = sfData.surfaceFieldValueChar;
                                                    }
                                                    else if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterDescription")
                                                    {
                                                        sfData.surfaceFieldValueChar = description;
                                                        confPM.PartsMaster_PartsMasterDetails_PartsMasterDescription = sfData.surfaceFieldValueChar;
                                                    }
                                                    else if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterItemVetted")
                                                    {
                                                        sfData.surfaceFieldLookupID = 1074;
                                                        confPM.PartsMaster_PartsMasterDetails_PartsMasterItemVetted = 1074;
                                                    }
                                                    else if (surfaceField.surfaceFieldName == "PartsMaster_PartsMasterDetails_PartsMasterPartNumber")
                                                    {
                                                        // A new part uses the enquiry number as both its
                                                        // part number and its master number.
                                                        sfData.surfaceFieldValueChar = partNumber;
                                                        confPM.PartsMaster_PartsMasterDetails_MasterNumber = sfData.surfaceFieldValueChar;
                                                        confPM.PartsMaster_PartsMasterDetails_PartsMasterPartNumber = sfData.surfaceFieldValueChar;
                                                    }

                                                    toSaveData3.Add(sfData);
                                                }
                                            }
                                        }
                                    }


                                    // All the field-data rows are saved as one collection before
                                    // the typed master row.
                                    xData.SaveTypedCollection("recId", typeof(oSurfaceFieldData), toSaveData3, "pal_");

                                    confPM.recId = xData.SaveTyped("recId", typeof(oPartsMaster), confPM, "publ_");

                                    // As in the price-list branch, this adds a self-alternate row
                                    // so later lookups resolve through alternates.
                                    foreach (oSurface item in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "PartsAlternates", "", "pal_"))
                                    {
                                        //add alternates row:
                                        oSurfaceItem sobj3a = new oSurfaceItem();
                                        sobj3a.createdBy = userId;
                                        sobj3a.dateCreated = DateTime.Now;
                                        sobj3a.isActive = true;
                                        sobj3a.isDeleted = false;
                                        sobj3a.surfaceId = item.recId;
                                        sobj3a.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), sobj3a, "pal_");

                                        oPartsAlternates confAlt = new oPartsAlternates();
                                        confAlt.PartsAlternates_PartsAlternates_PartsMasterCEPNumber = confPM.PartsMaster_PartsMasterDetails_PartsMasterCEPNumber;
                                        confAlt.PartsAlternates_PartsAlternates_AlternatePartNumber = confPM.PartsMaster_PartsMasterDetails_MasterNumber;
                                        confAlt.PartsAlternates_PartsAlternates_PartsMasterPartNumber = confPM.PartsMaster_PartsMasterDetails_MasterNumber;
                                        confAlt.itemID = sobj3a.recId;
                                        confAlt.surfaceId = sobj3a.surfaceId;
                                        confAlt.isActive = true;
                                        confAlt.ParentSurfaceItemId = confPM.itemID;
                                        confAlt.recId = xData.SaveTyped("recId", typeof(oPartsAlternates), confAlt, "publ_");
                                    }
                                }
                            }
                        }
                        //end search
                        #endregion
                    }

                    // Each entry is wrapped in quotes before the Contains check. The check then
                    // matches whole entries only: "'A1'" is not found inside "'A10'". Quotes
                    // inside a part number are doubled, so O'R1 is stored as 'O''R1'.
                    if (partNumber != "")
                    {
                        if (!cepPartNumbers3.Contains("'" + partNumber.Replace("'", "''") + "'"))
                        {
                            if (cepPartNumbers3 == "")
                            {
                                cepPartNumbers3 = "'" + partNumber.Replace("'", "''") + "'";
                            }
                            else
                            {
                                cepPartNumbers3 = cepPartNumbers3 + ",'" + partNumber.Replace("'", "''") + "'";
                            }
                        }
                    }

                    // The master number is added only when it differs from the part number and is
                    // not already listed. A part and its master can both be searched in the price
                    // list, with no duplicates.
                    if (partNumber != "" && masterNumber != "" && masterNumber != partNumber && !cepPartNumbers3.Contains("'" + masterNumber.Replace("'", "''") + "'"))
                    {
                        if (cepPartNumbers3 == "")
                        {
                            cepPartNumbers3 = "'" + masterNumber.Replace("'", "''") + "'";
                        }
                        else
                        {
                            cepPartNumbers3 = cepPartNumbers3 + ",'" + masterNumber.Replace("'", "''") + "'";
                        }
                    }
                    
                    //step 3.1: Add or change a line on the publ_QuoteRequestItems table...
                    oQuoteRequestItems qrObj3 = new oQuoteRequestItems();

                    // If more than one active line has this sequence, the last one returned is
                    // used. With none, qrObj3 stays new, with recId 0 and all quantities 0.
                    foreach (var item in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteRequestItems), "ParentSurfaceItemId,isActive,QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence", quoteId + ",1," + sequence, "", "publ_"))
                    {
                        qrObj3 = (oQuoteRequestItems)item;
                    }

                    // A line counts as unchanged in two cases. The first is a stored required
                    // quantity of 0 with a blank part or zero quantity in the enquiry. The second
                    // is a quantity equal to the enquiry and a stored part number equal to the
                    // effective part number. The effective part number is the enquiry text when
                    // nothing resolved, otherwise partNumber. Unchanged lines keep their old
                    // description, master number and weight.
                    if ((qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0 && (enqPartNumber == "" || enqQuantity == 0)) || (qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == enqQuantity && qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber == (masterNumber == "" ? enqPartNumber : partNumber)))
                    {
                        //no changes have been made
                        if (qrObj3.recId > 0 && qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0 && (enqPartNumber == "" || enqQuantity == 0))
                        {
                            // The published row is deleted, and its surface item is kept but
                            // flagged as deleted and inactive.
                            xData.DeletePublishedSurfaceItem(qrObj3.surfaceId, qrObj3.itemID);

                            //get from surface item
                            foreach (oSurfaceItem item in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurfaceItem), "recId", qrObj3.itemID.ToString(), "", "pal_"))
                            {
                                item.isDeleted = true;
                                item.isActive = false;

                                xData.UpdateTyped("recId", item.recId.ToString(), typeof(oSurfaceItem), item, "pal_");
                            }
                        }
                    }
                    else
                    {
                        // This covers a new line, or one that held no quantity. Required and
                        // outstanding both take the enquiry quantity, and nothing is selected yet.
                        if (qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired == 0)
                        {
                            qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = enqQuantity;
                            qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = enqQuantity;
                            qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 0;
                        }
                        else if ((qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected > 0 && qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber != (masterNumber == "" ? enqPartNumber : partNumber)) || enqQuantity < qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected)
                        {
                            //selected items need to be removed from line/part number change...
                            int itemCount = 0;

                            if (qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber != (masterNumber == "" ? enqPartNumber : partNumber))
                            {
                                //clear stock selected items as part number changed...
                                itemCount = qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected;

                                qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = enqQuantity;
                                qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = enqQuantity;
                                qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = 0;

                            }
                            else
                            {
                                // When the quantity drops, only the surplus is released. For
                                // example, 8 selected and a new quantity of 5 releases 3, and
                                // leaves required and selected at 5 with 0 outstanding.
                                itemCount = qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected - enqQuantity;

                                qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = 0;
                                qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = enqQuantity;
                                qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = enqQuantity;

                            }


                            //if more than quantity required clear off selected items that is being removed...
                            string itemCriteria = "select * from publ_QuoteItems where ParentSurfaceItemId = " + quoteId + " and isActive = 1 " +
                                " and (QuoteItems_QuoteItems_QuoteItemsPartNumber = '" + (qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber ?? "").Replace("'", "''") + "' or " +
                                "QuoteItems_QuoteItems_PartsMasterPartNumber = '" + (qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber ?? "").Replace("'", "''") + "')";

                            // Newest options are released first, and the loop stops once the count
                            // is used up. For example, releasing 3 from options holding 2 (newest)
                            // and 4 leaves 0 and 3.
                            foreach (oQuoteItems qqs in xData.GetCustomCollection("recId", typeof(oQuoteItems), itemCriteria, "itemID DESC", "publ_"))
                            {
                                if (itemCount > 0)
                                {
                                    if (qqs.QuoteItems_QuoteItems_QuoteItemsQuantitySelected >= itemCount)
                                    {
                                        qqs.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = qqs.QuoteItems_QuoteItems_QuoteItemsQuantitySelected - itemCount;
                                        itemCount = 0;
                                    }
                                    else
                                    {
                                        itemCount = itemCount - qqs.QuoteItems_QuoteItems_QuoteItemsQuantitySelected;
                                        qqs.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;
                                    }

                                    xData.UpdateTyped("recId", qqs.recId.ToString(), typeof(oQuoteItems), qqs, "publ_");
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Existing selections are kept and only the outstanding quantity
                            // moves. For example, a new quantity of 10 with 4 selected gives 6
                            // outstanding.
                            qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = enqQuantity - qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected;
                            qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = enqQuantity;
                        }

                        qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription = description;
                        qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsAdditionalDescription = additional;
                        // "Not found" marks an unresolved line. The unsourced buyout query groups
                        // all such lines under this value.
                        qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = masterNumber == "" ? "Not found" : masterNumber;
                        qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = masterNumber == "" ? enqPartNumber : partNumber;
                        qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG = weightKG;

                        // A new line needs its surface item saved first. Its recId becomes the
                        // line's itemID, and the parent is the quote.
                        if (qrObj3.recId == 0)
                        {
                            //new qrItem
                            oSurfaceItem sobj4 = new oSurfaceItem();
                            sobj4.createdBy = userId;
                            sobj4.dateCreated = DateTime.Now;
                            sobj4.isActive = true;
                            sobj4.surfaceId = 3055; //quote request items...
                            sobj4.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), sobj4, "pal_");



                            qrObj3.isActive = true;
                            qrObj3.itemID = sobj4.recId;
                            qrObj3.ParentSurfaceItemId = quoteId;
                            qrObj3.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence = sequence;

                            qrObj3.surfaceId = sobj4.surfaceId;
                            qrObj3.recId = xData.SaveTyped("recId", typeof(oQuoteRequestItems), qrObj3, "publ_");


                        }
                        else
                        {
                            xData.UpdateTyped("recId", qrObj3.recId.ToString(), typeof(oQuoteRequestItems), qrObj3, "publ_");
                        }

                        // This sits inside the changed-line branch, so only new or changed lines
                        // feed the inventory search. cepPartNumbers3 is filled above for every
                        // resolved line, changed or not.
                        if (masterNumber != "")
                        {
                            if (masterNumber == partNumber)
                            {
                                if (mrPartNumbers3 == "")
                                {
                                    mrPartNumbers3 = "'" + masterNumber.Replace("'", "''") + "'";
                                }
                                else
                                {
                                    mrPartNumbers3 = mrPartNumbers3 + ",'" + masterNumber.Replace("'", "''") + "'";
                                }
                            }
                            else if (partNumber != "")
                            {
                                if (strWC3 == "")
                                {
                                    strWC3 = "'" + partNumber.Replace("'", "''") + "'";
                                }
                                else
                                {
                                    strWC3 = strWC3 + ",'" + partNumber.Replace("'", "''") + "'";
                                }
                            }
                        }

                        //end sep 3.1
                    }

                }



                //end step 3

                //find inventory items.........

                decimal defaultMargin3 = 0;

                // A default margin that cannot be parsed is 0, which makes the selling price equal
                // to the cost.
                decimal.TryParse(obj.QuoteItems_QuoteItems_QuoteItemsDefaultMargin, out defaultMargin3);

                //step 3

                //STEP 3.1....ADD SURFACE ITEM ROW....
                //STEP 3.2....ADD QUOTE ITEM ROW....

                string mrWC3 = "";

                // This builds one OR clause from both lists. For example, masters 'A1','B2' and
                // alternate 'C3' give "PartsMasterPartNumber in ('A1','B2') or
                // InventoryItemsAlternatePartNumber in ('C3')".
                if (mrPartNumbers3 != "")
                {
                    mrWC3 = " InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber in (" + mrPartNumbers3 + ") ";
                }

                if (strWC3 != "")
                {
                    if (mrWC3 == "")
                    {
                        mrWC3 = " InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber in (" + strWC3 + ") ";
                    }
                    else
                    {
                        mrWC3 = mrWC3 + " or InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber in (" + strWC3 + ") ";
                    }
                }

                string wc3 = "";

                if (mrWC3 != "")
                {
                    // The clause is wrapped in brackets so the OR stays grouped when it is joined
                    // to "isActive = 1 and".
                    wc3 = " ( " + mrWC3 + " ) ";
                }

                DataTable inventoryDT3 = new DataTable();

                // With no changed, resolved lines there is no clause and no query. The table stays
                // empty and no stock options are added.
                if (wc3 != "")
                {
                    foreach (var item in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "InventoryItems", "", "pal_"))
                    {
                        
                        if (((oSurface)item).isPublished)
                        {
                            inventoryDT3 = xData.GetCustomTypedTable("select * from publ_InventoryItems where isActive = 1 and " + wc3);
                        }
                        else
                        {

                            // The unpublished inventory table is queried without the isActive
                            // filter.
                            inventoryDT3 = xData.GetCustomTypedTable("select * from qt_InventoryItems where " + wc3);
                        }
                    }
                }


                if (inventoryDT3 != null)
                {
                    // Each matching inventory row adds one new stock option to the quote, starting
                    // with nothing selected, unless the quote already offered it before this run.
                    var offeredStock3 = QuoteItems.Where(p => p.isActive.Value && p.ParentSurfaceItemId == quoteId && p.QuoteItems_QuoteItems_QuoteItemsSupplier == "CEP Inventory").ToList();
                    foreach (DataRow dr in inventoryDT3.Rows)
                    {
                        if (offeredStock3.Any(p => p.QuoteItems_QuoteItems_InventoryItemsUniqueNumber == dr["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber"].ToString()
                            && p.QuoteItems_QuoteItems_PartsMasterPartNumber == dr["InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber"].ToString()))
                        {
                            continue;
                        }

                        //add surface items
                        oSurfaceItem sObj4 = new oSurfaceItem();
                        sObj4.createdBy = userId;
                        sObj4.dateCreated = DateTime.Now;
                        sObj4.isActive = true;
                        sObj4.surfaceId = 3058;
                        sObj4.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), sObj4, "pal_");

                        oQuoteItems qqobj3 = new oQuoteItems();
                        qqobj3.isActive = true;
                        qqobj3.itemID = sObj4.recId;
                        qqobj3.ParentSurfaceItemId = quoteId;
                        qqobj3.QuoteItems_QuoteItems_InventoryItemsUniqueNumber = dr["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber"].ToString();
                        qqobj3.QuoteItems_QuoteItems_PartsMasterPartNumber = dr["InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber"].ToString();
                        qqobj3.QuoteItems_QuoteItems_QuoteItemsBinLocation = "";
                        qqobj3.QuoteItems_QuoteItems_QuoteItemsBrand = dr["InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsBrand"].ToString();
                        qqobj3.QuoteItems_QuoteItems_QuoteItemsCategory = dr["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCategory"].ToString();
                        qqobj3.QuoteItems_QuoteItems_QuoteItemsCondition = dr["InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsCondition"].ToString();

                        decimal costP3;
                        costP3 = 0;
                        decimal.TryParse(dr["InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost"].ToString(), out costP3);
                        qqobj3.QuoteItems_QuoteItems_QuoteItemsCostPrice = costP3;
                        qqobj3.QuoteItems_QuoteItems_QuoteItemsLeadTime = "STOCK";
                        qqobj3.QuoteItems_QuoteItems_QuoteItemsMargin = defaultMargin3;

                        qqobj3.QuoteItems_QuoteItems_QuoteItemsMinorCode = dr["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsMinorCode"].ToString();

                        string pNUm3 = dr["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber"].ToString();

                        // The option shows the inventory alternate number when there is one,
                        // otherwise the master number.
                        if (pNUm3 == "")
                        {
                            pNUm3 = qqobj3.QuoteItems_QuoteItems_PartsMasterPartNumber;
                        }

                        qqobj3.QuoteItems_QuoteItems_QuoteItemsPartNumber = pNUm3;
                        int av = 0;
                        int.TryParse(dr["InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalAvailable"].ToString(), out av);
                        qqobj3.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = av;
                        qqobj3.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;

                        // The margin is taken on the selling price: sell = cost / (1 -
                        // margin/100). For example, a cost of 100 at 25 gives 100 / 0.75 = 133.33.
                        // A margin of 100 gives a zero divisor, so the price is set to 0.
                        decimal UnitMargin3 = 1 - (defaultMargin3 / 100);

                        qqobj3.QuoteItems_QuoteItems_QuoteItemsSellingPrice = UnitMargin3 == 0 ? 0 : qqobj3.QuoteItems_QuoteItems_QuoteItemsCostPrice / UnitMargin3;

                        qqobj3.QuoteItems_QuoteItems_QuoteItemsSubcategory = dr["InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSubcategory"].ToString();
                        qqobj3.QuoteItems_QuoteItems_QuoteItemsSupplier = "CEP Inventory";
                        qqobj3.QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = "ZAR";
                        qqobj3.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = "";

                        // The option takes its sequence, weight and description from the
                        // lowest-sequence request line matching its master or part number. With no
                        // match, those fields keep their defaults.
                        string itemCriteria3 = "select * from publ_QuoteRequestItems where ParentSurfaceItemId = " + quoteId + " and isActive = 1 " +
                            " and (QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = '" + qqobj3.QuoteItems_QuoteItems_PartsMasterPartNumber.Replace("'", "''") + "' or " +
                            "QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = '" + qqobj3.QuoteItems_QuoteItems_QuoteItemsPartNumber.Replace("'", "''") + "')";

                        foreach (oQuoteRequestItems qQuRestItem in xData.GetCustomCollection("recId", typeof(oQuoteRequestItems), itemCriteria3, "QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence", "publ_"))
                        {
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsSequenceNumber = qQuRestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence;
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsWeightKG = qQuRestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG;
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsDescription = qQuRestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription;
                            break;
                        }

                        // Stock options get supplier sequence 0. Price-list options below get 1 to
                        // 3.
                        qqobj3.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = 0;

                        qqobj3.surfaceId = sObj4.surfaceId;
                        qqobj3.recId = xData.SaveTyped("recId", typeof(oQuoteItems), qqobj3, "publ_");

                    }
                }

                //step 3.2


                //cep sourcing

                string cepWC4 = "";

                // The price-list search covers every resolved part and master number from this
                // run, not only changed lines.
                if (cepPartNumbers3 != "")
                {
                    cepWC4 = " SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber in (" + cepPartNumbers3 + ") ";
                }

                string wc4 = "";

                if (cepWC4 != "")
                {
                    wc4 = " ( " + cepWC4 + " ) ";
                }

                DataTable cepInvDT4 = new DataTable();

                if (wc4 != "")
                {
                    foreach (oSurface surf in xData.GetTypedByCriteriaSpecific("recId", typeof(oSurface), "name", "SupplierPricelistParts", "", "pal_"))
                    {
                        // This builds one query with two halves. For the two named suppliers, rows
                        // that share supplier, master number, brand, condition, currency, lead
                        // time, alternates, note and availability are ranked by sales price, and
                        // only the highest is kept. For example, prices 120 and 100 in one group
                        // keep the 120 row. Rows from every other supplier are taken unranked.
                        // UNION also drops rows that come out identical.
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
                        // The master number comes from the alternates join when a row matches.
                        // Otherwise the price list part number stands in, so parts with no
                        // alternate still group by their own number.
                        sbCEP.AppendLine("     ISNULL(m.PartsAlternates_PartsAlternates_PartsMasterPartNumber, p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber) as alternateMaster, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote, ");
                        sbCEP.AppendLine("     SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice,  ");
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
                        sbCEP.AppendLine("     and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName IN ('CAT', 'SURPLUS WAREHOUSE')  ");
                        sbCEP.AppendLine("     and   " + cepWC4 + " ");
                        sbCEP.AppendLine(") t   ");
                        sbCEP.AppendLine("where t.priceRank = 1  ");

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
                        sbCEP.AppendLine("where " + cepWC4 + "  ");
                        sbCEP.AppendLine("and p.isActive = 1 and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = 'Current' ");
                        sbCEP.AppendLine("and p.SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName NOT IN ('CAT', 'SURPLUS WAREHOUSE') ");

                        cepInvDT4 = xData.GetCustomTypedTable(sbCEP.ToString());
                    }
                }

                if (cepInvDT4 != null)
                {
                    foreach (DataRow dr in cepInvDT4.Rows)
                    {
                        // A price-list row is skipped when the quote already has an active option
                        // with the same part, brand, condition and supplier. The part used is the
                        // row's part number, which the option is stored under. A rerun then does
                        // not repeat the same option.
                        bool canAdd = true;

                        string part = dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();

                        // The text fields are compared here, since a comma in one would split the
                        // comma-joined criteria.
                        foreach (var item in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteItems), "isActive,ParentSurfaceItemId", "1," + quoteId, "", "publ_").Cast<oQuoteItems>()
                            .Where(p => string.Equals(p.QuoteItems_QuoteItems_QuoteItemsPartNumber, part, StringComparison.OrdinalIgnoreCase)
                                && string.Equals(p.QuoteItems_QuoteItems_QuoteItemsBrand, dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand"].ToString(), StringComparison.OrdinalIgnoreCase)
                                && string.Equals(p.QuoteItems_QuoteItems_QuoteItemsCondition, dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition"].ToString(), StringComparison.OrdinalIgnoreCase)
                                && string.Equals(p.QuoteItems_QuoteItems_QuoteItemsSupplier, dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName"].ToString(), StringComparison.OrdinalIgnoreCase)))
                        {
                            canAdd = false;
                        }


                        if (canAdd)
                        {
                            //add surface items
                            oSurfaceItem sObj4 = new oSurfaceItem();
                            sObj4.createdBy = userId;
                            sObj4.dateCreated = DateTime.Now;
                            sObj4.isActive = true;
                            sObj4.surfaceId = 3058;
                            sObj4.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), sObj4, "pal_");

                            oQuoteItems qqobj3 = new oQuoteItems();
                            qqobj3.isActive = true;
                            qqobj3.itemID = sObj4.recId;
                            qqobj3.ParentSurfaceItemId = quoteId;
                            qqobj3.QuoteItems_QuoteItems_InventoryItemsUniqueNumber = "";
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsBinLocation = "";
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsBrand = dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsBrand"].ToString();
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsCategory = "";
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsCondition = dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCondition"].ToString();

                            decimal costP3;
                            costP3 = 0;
                            decimal.TryParse(dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice"].ToString(), out costP3);

                            string curr3 = dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency"].ToString();

                            // Prices not in ZAR are converted at the buy rate. For example, 50 at
                            // a rate of 18.5 becomes 925. A blank currency is treated as ZAR. A
                            // missing or unparsable rate leaves the price unconverted.
                            if (curr3 != "" && curr3 != "ZAR")
                            {
                                DataTable exchRtDt3 = xData.GetSurfaceQueryDataPaged(3060, 0, 1, "", "", userId, 0, "ExchangeRateManagement_ExchangeRateManagement_ForexCurrency = '" + curr3.Replace("'", "''") + "'", true, false);

                                if (exchRtDt3 != null & exchRtDt3.Rows.Count > 0)
                                {
                                    decimal rt3;
                                    rt3 = 0;
                                    if (decimal.TryParse(exchRtDt3.Rows[0]["ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate"].ToString(), out rt3))
                                    {
                                        costP3 = costP3 * rt3;
                                    }
                                }
                            }

                            // The cost is stored in ZAR, while the supplier currency below keeps
                            // the original code. Step 4 uses that code to work back to forex.
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsCostPrice = costP3;
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsLeadTime = dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsLeadTime"].ToString();
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsMargin = defaultMargin3;

                            qqobj3.QuoteItems_QuoteItems_QuoteItemsMinorCode = "";
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsPartNumber = dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
                            int av = 0;
                            int.TryParse(dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability"].ToString(), out av);
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = av;
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsQuantitySelected = 0;

                            decimal UnitMargin3 = 1 - (defaultMargin3 / 100);

                            qqobj3.QuoteItems_QuoteItems_QuoteItemsSellingPrice = UnitMargin3 == 0 ? 0 : qqobj3.QuoteItems_QuoteItems_QuoteItemsCostPrice / UnitMargin3;

                            qqobj3.QuoteItems_QuoteItems_QuoteItemsSubcategory = "";
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsSupplier = dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName"].ToString();


                            qqobj3.QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsNote"].ToString();
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = curr3;



                            // The request line is matched on the row's alternate numbers, or its
                            // part number when there are none. Its master number then replaces the
                            // option's master number.
                            string useNo3 = dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAlternateNumbers"].ToString();

                            if (useNo3 == "")
                            {
                                useNo3 = dr["SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber"].ToString();
                            }


                            string itemCriteria3 = "select * from publ_QuoteRequestItems where ParentSurfaceItemId = " + quoteId + " and isActive = 1 " +
                                " and (QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = '" + qqobj3.QuoteItems_QuoteItems_QuoteItemsPartNumber.Replace("'", "''") + "' or " +
                                "QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = '" + useNo3.Replace("'", "''") + "')";

                            foreach (oQuoteRequestItems qQuRestItem in xData.GetCustomCollection("recId", typeof(oQuoteRequestItems), itemCriteria3
                            , "QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence", "publ_"))
                            {
                                qqobj3.QuoteItems_QuoteItems_QuoteItemsSequenceNumber = qQuRestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence;
                                qqobj3.QuoteItems_QuoteItems_QuoteItemsWeightKG = qQuRestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG;
                                qqobj3.QuoteItems_QuoteItems_QuoteItemsDescription = qQuRestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription;
                                qqobj3.QuoteItems_QuoteItems_PartsMasterPartNumber = qQuRestItem.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber;
                                break;
                            }

                            // The first supplier literal ranks 1, the second ranks 2, and every
                            // other supplier ranks 3.
                            qqobj3.QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = qqobj3.QuoteItems_QuoteItems_QuoteItemsSupplier == "CEP Inventory" ? 1 : qqobj3.QuoteItems_QuoteItems_QuoteItemsSupplier == "CAT" ? 2 : 3;

                            qqobj3.surfaceId = sObj4.surfaceId;
                            qqobj3.recId = xData.SaveTyped("recId", typeof(oQuoteItems), qqobj3, "publ_");

                        }

                    }

                    //end cep sourcing...

                    //step 4: add suppliers and supplier items

                    DataTable suppliers4 = xData.GetCustomTypedTable("select MAX(QuoteItems_QuoteItems_QuoteItemsSupplierCurrency) as QuoteItems_QuoteItems_QuoteItemsSupplierCurrency, QuoteItems_QuoteItems_QuoteItemsSupplier " +
                     "  from publ_QuoteItems where isActive = 1 and QuoteItems_QuoteItems_QuoteItemsSupplier <> 'CEP Inventory' " +
                     "and ParentSurfaceItemId = " + quoteId + "  group by QuoteItems_QuoteItems_QuoteItemsSupplier ");

                    if (suppliers4 != null && suppliers4.Rows.Count > 0)
                    {
                        foreach (DataRow sr in suppliers4.Rows)
                        {
                            string supplier43 = sr["QuoteItems_QuoteItems_QuoteItemsSupplier"].ToString();

                            string curr43 = sr["QuoteItems_QuoteItems_QuoteItemsSupplierCurrency"].ToString();

                            string c24 = "SELECT * FROM dbo.qt_Suppliers WHERE SupplierDetails_SupplierDetails_SupplierTradingName = '" + supplier43.Replace("'", "''") + "'";

                            string con43 = "";

                            string phone43 = "";

                            string email43 = "";

                            string vat43 = "";

                            string curr44 = "";

                            string disc44 = "";

                            string leadT44 = "";


                            // Supplier details come from the last row matching the trading name.
                            // Contact names from every matching supplier are joined as "Name
                            // Surname, Name Surname".
                            foreach (oSuppliers s4 in xData.GetCustomCollection("recId", typeof(oSuppliers), c24, "", "publ_"))
                            {
                                foreach (DataRow cR4 in xData.GetChildSurfaceQueryData(3038, s4.itemID, userId, false).Rows)
                                {
                                    if (con43 == "")
                                    {
                                        con43 = cR4["ContactDetails_ContactDetails_ContactName"].ToString() + " " + cR4["ContactDetails_ContactDetails_ContactSurname"].ToString();
                                    }
                                    else
                                    {
                                        con43 = con43 + ", " + cR4["ContactDetails_ContactDetails_ContactName"] + " " + cR4["ContactDetails_ContactDetails_ContactSurname"];
                                    }

                                }

                                email43 = s4.SupplierDetails_SupplierDetails_SupplierPrimaryEmail;
                                phone43 = s4.SupplierDetails_SupplierDetails_SupplierTelephone;
                                vat43 = s4.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRate;
                                curr44 = s4.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency;
                                disc44 = s4.SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount;
                                leadT44 = s4.SupplierDetails_SupplierDetails_SupplierDefaultLeadtime;

                            }

                            // The rate stays 0 for ZAR, for a blank currency, or when no rate is
                            // found. The forex cost below is then left at 0.
                            decimal exchRt44 = 0;

                            if (curr43 != "" && curr43 != "ZAR")
                            {
                                DataTable exchRtDt44 = xData.GetSurfaceQueryDataPaged(3060, 0, 1, "", "", userId, 0, "ExchangeRateManagement_ExchangeRateManagement_ForexCurrency = '" + curr43.Replace("'", "''") + "'", true, false);

                                if (exchRtDt44 != null & exchRtDt44.Rows.Count > 0)
                                {
                                    decimal.TryParse(exchRtDt44.Rows[0]["ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate"].ToString(), out exchRt44);
                                }

                                DataTable curDt44 = xData.GetSurfaceQueryDataPaged(3047, 0, 1, "", "", userId, 0, "Currencies_Currencies_CurrencyCode = '" + curr43.Replace("'", "''") + "'", true, false);

                                foreach (DataRow cdr44 in curDt44.Rows)
                                {
                                    string symbol44 = cdr44["Currencies_Currencies_CurrencySymbol"].ToString();
                                }

                            }

                            oQuoteBuyoutSuppliers qbSupp4 = new oQuoteBuyoutSuppliers();

                            // An existing buyout supplier for this quote is reused, and none of
                            // its saved values are refreshed.
                            foreach (oQuoteBuyoutSuppliers item4 in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteBuyoutSuppliers), "ParentSurfaceItemId", quoteId.ToString(), "", "publ_").Cast<oQuoteBuyoutSuppliers>()
                                .Where(p => string.Equals(p.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName, supplier43, StringComparison.OrdinalIgnoreCase)))
                            {
                                qbSupp4 = item4;
                            }

                            if (qbSupp4.recId == 0)
                            {
                                //add supplier delivery & services row
                                //add surface item
                                oSurfaceItem sObj3 = new oSurfaceItem();
                                sObj3.createdBy = userId;
                                sObj3.dateCreated = DateTime.Now;
                                sObj3.isActive = true;
                                sObj3.isDeleted = false;
                                sObj3.surfaceId = 3061;
                                sObj3.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), sObj3, "pal_");

                                qbSupp4.isActive = true;
                                qbSupp4.itemID = sObj3.recId;
                                qbSupp4.ParentSurfaceItemId = quoteId;
                                qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName = supplier43;
                                qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierTelephone = phone43;
                                qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierEmail = email43;
                                qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson = con43;

                                decimal vat44 = 0;

                                decimal.TryParse(vat43, out vat44);

                                qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierVATRate = vat44;

                                qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency = curr44;

                                qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate = exchRt44;

                                qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount = disc44;

                                qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime = leadT44;

                                qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType = 1137;

                                // If several freight rows match, the last one wins. The value is a
                                // percentage of cost, and a string that cannot be converted throws
                                // into the handler below.
                                foreach (oFreightManagement FMgrow in xData.GetTypedByCriteriaSpecific("recId", typeof(oFreightManagement), "", "", "", "qt_").Cast<oFreightManagement>()
                                    .Where(p => string.Equals(p.FreightManagement_FreightManagement_SupplierTradingName, supplier43, StringComparison.OrdinalIgnoreCase)))
                                {

                                    qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight = Convert.ToDecimal(FMgrow.FreightManagement_FreightManagement_Freight);
                                }


                                qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty = 0;

                                qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus = 1131;

                                qbSupp4.surfaceId = sObj3.surfaceId;
                                qbSupp4.recId = xData.SaveTyped("recId", typeof(oQuoteBuyoutSuppliers), qbSupp4, "publ_");
                            }

                            //add quote buyout items:


                            // Names are compared here, not in the criteria, since a comma in one
                            // would split the comma-joined values.
                            ArrayList quoteItems53 = new ArrayList(xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteItems), "isActive,ParentSurfaceItemId", "1," + quoteId, "", "publ_").Cast<oQuoteItems>()
                                .Where(p => string.Equals(p.QuoteItems_QuoteItems_QuoteItemsSupplier, supplier43, StringComparison.OrdinalIgnoreCase)).ToList());

                            // A supplier with options gets one buyout item per option. Otherwise
                            // every request line is added as an unsourced buyout item.
                            if (quoteItems53 != null && quoteItems53.Count > 0)
                            {
                                foreach (oQuoteItems qqRow in quoteItems53)
                                {
                                    oQuoteBuyoutItems qbitems = new oQuoteBuyoutItems();

                                    // Buyout items are matched on master number under this buyout
                                    // supplier, and only new ones are written. The quote item cost
                                    // update below therefore happens once per buyout item. A rerun
                                    // does not add freight or take off the discount a second time.
                                    foreach (oQuoteBuyoutItems item53 in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteBuyoutItems), "ParentSurfaceItemId", qbSupp4.itemID.ToString(), "", "publ_").Cast<oQuoteBuyoutItems>()
                                        .Where(p => string.Equals(p.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber, qqRow.QuoteItems_QuoteItems_PartsMasterPartNumber, StringComparison.OrdinalIgnoreCase)))
                                    {
                                        qbitems = item53;
                                    }

                                    if (qbitems.recId == 0)
                                    {
                                        //add surface item
                                        oSurfaceItem sObj34 = new oSurfaceItem();
                                        sObj34.createdBy = userId;
                                        sObj34.dateCreated = DateTime.Now;
                                        sObj34.isActive = true;
                                        sObj34.isDeleted = false;
                                        sObj34.surfaceId = 3059;
                                        sObj34.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), sObj34, "pal_");

                                        //add buyout item row:
                                        qbitems.isActive = true;
                                        qbitems.itemID = sObj34.recId;
                                        qbitems.ParentSurfaceItemId = qbSupp4.itemID;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = qqRow.QuoteItems_QuoteItems_PartsMasterPartNumber;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = qqRow.QuoteItems_QuoteItems_QuoteItemsBrand;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = qqRow.QuoteItems_QuoteItems_QuoteItemsCondition;

                                        decimal costP33 = qqRow.QuoteItems_QuoteItems_QuoteItemsCostPrice;

                                        decimal forexP33 = 0;

                                        if (exchRt44 != 0)
                                        {
                                            // Forex cost works back from ZAR. For example, 925 /
                                            // 18.5 = 50.
                                            forexP33 = costP33 / exchRt44;
                                        }

                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = costP33;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = forexP33;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = qqRow.QuoteItems_QuoteItems_QuoteItemsDescription;

                                        decimal dcnt33 = 0;

                                        decimal.TryParse(disc44, out dcnt33);

                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = dcnt33;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = new decimal(0);

                                        // Freight is a percentage of the ZAR cost. For example, 10
                                        // on 925 gives 92.5.
                                        decimal frt33 = (qbSupp4.QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight / 100) * costP33;

                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = frt33;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = leadT44;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = qqRow.QuoteItems_QuoteItems_QuoteItemsPartNumber;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = qqRow.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable;
                                        // The buyout quantity is the option's selected quantity.
                                        // For options created in this run that is 0.
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = qqRow.QuoteItems_QuoteItems_QuoteItemsQuantitySelected;
                                        // The discount is subtracted as a flat amount, not a
                                        // percentage. For example, 925 + 92.5 - 0 gives 1017.5.
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = ((costP33) + (frt33)) - dcnt33;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = qqRow.QuoteItems_QuoteItems_QuoteItemsWeightKG;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = qqRow.QuoteItems_QuoteItems_QuoteItemsSequenceNumber;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;
                                        qbitems.surfaceId = sObj34.surfaceId;
                                        qbitems.recId = xData.SaveTyped("recId", typeof(oQuoteBuyoutItems), qbitems, "publ_");

                                        //update quote item cost inc supplier discount and freight
                                        qqRow.QuoteItems_QuoteItems_QuoteItemsCostPrice = ((costP33) + (frt33)) - dcnt33;

                                        decimal UnitMargin34 = 1 - (defaultMargin3 / 100);

                                        qqRow.QuoteItems_QuoteItems_QuoteItemsSellingPrice = UnitMargin34 == 0 ? 0 : qqRow.QuoteItems_QuoteItems_QuoteItemsCostPrice / UnitMargin34;

                                        xData.UpdateTyped("recId", qqRow.recId.ToString(), typeof(oQuoteItems), qqRow, "publ_");

                                        //end update quote item cost
                                    }
                                }
                            }
                            else
                            {
                                // This keeps one request line per master number: the one with the
                                // lowest sequence, because the master number is constant inside
                                // each partition. SUM then adds up only that single row. For
                                // example, master M1 on sequences 2 and 5 gives one buyout row
                                // with sequence 2 and its own quantity. Unresolved lines all carry
                                // the master number "Not found", so they collapse into one row
                                // too.
                                DataTable unSourcedItems34 = xData.GetCustomTypedTable(";WITH cte AS " +
                                    "(" +
                                    "    SELECT *," +
                                    "             ROW_NUMBER()" +
                                    "             OVER(PARTITION BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber" +
                                    "             ORDER BY QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber DESC, QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence ASC) AS rn" +
                                    "    FROM" +
                                    "     publ_QuoteRequestItems" +
                                    "    WHERE" +
                                    "    isActive = 1 AND ParentSurfaceItemId = " + obj.itemID +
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

                                // Unsourced buyout items carry no cost, freight or availability,
                                // only the quantity, weight and sequence of the kept request line.
                                foreach (DataRow iqr in unSourcedItems34.Rows)
                                {
                                    oQuoteBuyoutItems qbitems = new oQuoteBuyoutItems();

                                    foreach (oQuoteBuyoutItems item53 in xData.GetTypedByCriteriaSpecific("recId", typeof(oQuoteBuyoutItems), "ParentSurfaceItemId", qbSupp4.itemID.ToString(), "", "publ_").Cast<oQuoteBuyoutItems>()
                                        .Where(p => string.Equals(p.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber, iqr["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString(), StringComparison.OrdinalIgnoreCase)))
                                    {
                                        qbitems = item53;
                                    }

                                    if (qbitems.recId == 0)
                                    {

                                        //add surface item
                                        oSurfaceItem sObj34 = new oSurfaceItem();
                                        sObj34.createdBy = userId;
                                        sObj34.dateCreated = DateTime.Now;
                                        sObj34.isActive = true;
                                        sObj34.isDeleted = false;
                                        sObj34.surfaceId = 3059;
                                        sObj34.recId = xData.SaveTyped("recId", typeof(oSurfaceItem), sObj34, "pal_");

                                        //add buyout item row:
                                        qbitems.isActive = true;
                                        qbitems.itemID = sObj34.recId;
                                        qbitems.ParentSurfaceItemId = qbSupp4.itemID;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = iqr["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber"].ToString();
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = "";
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = "";
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = 0;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = 0;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = iqr["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription"].ToString();

                                        decimal dcnt34 = 0;

                                        decimal.TryParse(disc44, out dcnt34);

                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = dcnt34;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = 0;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = 0;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = leadT44;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = iqr["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber"].ToString();
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = 0;

                                        int qrqr = 0;
                                        int.TryParse(iqr["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired"].ToString(), out qrqr);

                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = qrqr;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = 0;

                                        decimal ww = 0;

                                        decimal.TryParse(iqr["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG"].ToString(), out ww);
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = ww;
                                        int qqq = 0;
                                        int.TryParse(iqr["QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence"].ToString(), out qqq);
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = qqq;
                                        qbitems.QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = true;
                                        qbitems.surfaceId = sObj34.surfaceId;
                                        qbitems.recId = xData.SaveTyped("recId", typeof(oQuoteBuyoutItems), qbitems, "publ_");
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
                // The error is logged against the user, and the bare throw rethrows it with its
                // original stack.
                vUserShared seshUser = Users.Find(userId);

                exception.HandleException("surface:", MethodBase.GetCurrentMethod().Name, ex, seshUser);
                throw;
            }


        }

    }
}
