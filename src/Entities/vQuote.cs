/*
 * Maps rows of quotes_vQuotes to an Entity Framework 6 entity with data annotations, with recId as
 * the key and every property tied to a same-named column. Each row carries quote header fields,
 * customer details, item and final totals, and audit fields that hold numeric user ids beside text
 * display names. Money and weight totals are decimal?, while discounts, margins and several flags
 * stay strings, so only the decimal columns can be summed or compared as numbers in a query.
 * Unlike the two quote item types, this class implements no interface.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// The table name must be given here, because EF's convention would otherwise pluralize the
    /// class name and look for a different table.
    /// </summary>
    [Table("quotes_vQuotes")]
    public class vQuote
    {
        /// <summary>
        /// CreatedBy holds a numeric user id and CreatedByDisplay is a separate text column.
        /// Nothing here links the two, so each is read from the row as stored.
        /// </summary>
        [Column("CreatedBy")]
        public int? CreatedBy { get; set; }

        [Column("CreatedByDisplay")]
        public string CreatedByDisplay { get; set; }

        [Column("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// isActive and IsFinalized are nullable. A filter such as isActive == true leaves out rows
        /// where the column is NULL, and reading .Value on such a row throws
        /// InvalidOperationException.
        /// </summary>
        [Column("isActive")]
        public bool? isActive { get; set; }

        [Column("IsFinalized")]
        public bool? IsFinalized { get; set; }

        /// <summary>
        /// itemID is non-nullable, so a NULL in that column makes loading throw.
        /// </summary>
        [Column("itemID")]
        public int itemID { get; set; }

        /// <summary>
        /// The None_QuoteInformation_ columns and the QuoteInformation_ columns further down both
        /// hold a contact name and a customer trading name. They are distinct columns, and nothing
        /// here keeps them equal.
        /// </summary>
        [Column("None_QuoteInformation_ContactName")]
        public string None_QuoteInformation_ContactName { get; set; }

        [Column("None_QuoteInformation_CustomerTradingName")]
        public string None_QuoteInformation_CustomerTradingName { get; set; }

        [Column("None_QuoteInformation_QuoteDate")]
        public DateTime? None_QuoteInformation_QuoteDate { get; set; }

        /// <summary>
        /// QuoteLastUpdated is text while UpdatedDate below is DateTime?, so only UpdatedDate
        /// compares as a date in a query.
        /// </summary>
        [Column("None_QuoteInformation_QuoteLastUpdated")]
        public string None_QuoteInformation_QuoteLastUpdated { get; set; }

        /// <summary>
        /// QuoteStatus is a nullable number and StatusDisplay is a separate text column; this class
        /// does not map one to the other.
        /// </summary>
        [Column("None_QuoteInformation_QuoteStatus")]
        public int? None_QuoteInformation_QuoteStatus { get; set; }

        [Column("None_QuoteInformation_QuoteUpdatedBy")]
        public string None_QuoteInformation_QuoteUpdatedBy { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_ContactNameCopy")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_ContactNameCopy { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerCode")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerCode { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerCurrency")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerCurrency { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerIsParent")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerIsParent { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerLegalEntity")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerLegalEntity { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerParentCompany")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerParentCompany { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerPhysicalAddress")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerPhysicalAddress { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerPostalAddress")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerPostalAddress { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerTradingNameCopy")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerTradingNameCopy { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerType")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerType { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATNumber")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATNumber { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATRate")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATRate { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_QuoteContactEmail")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteContactEmail { get; set; }

        /// <summary>
        /// Default discount and margin arrive as strings, unlike the decimal totals, so they need
        /// parsing before any arithmetic.
        /// </summary>
        [Column("QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultDiscount")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultDiscount { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultMargin")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultMargin { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_QuoteMobileNumber")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteMobileNumber { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_QuoteTelephoneNumber")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteTelephoneNumber { get; set; }

        [Column("QuoteEnquiryItems_QuoteEnquiryItems_QuoteRequestItemsUploadList")]
        public string QuoteEnquiryItems_QuoteEnquiryItems_QuoteRequestItemsUploadList { get; set; }

        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsFinaliseQuote")]
        public string QuoteFinal_QuoteFinalItems_QuoteFinalItemsFinaliseQuote { get; set; }

        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsNotes")]
        public string QuoteFinal_QuoteFinalItems_QuoteFinalItemsNotes { get; set; }

        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsRefresh")]
        public string QuoteFinal_QuoteFinalItems_QuoteFinalItemsRefresh { get; set; }

        /// <summary>
        /// These decimal? totals can be summed in a LINQ to Entities query, where SQL's SUM skips
        /// NULL rows. Reading .Value on a row with no total throws.
        /// </summary>
        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsSubtotalexclVAT")]
        public decimal? QuoteFinal_QuoteFinalItems_QuoteFinalItemsSubtotalexclVAT { get; set; }

        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalinclVAT")]
        public decimal? QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalinclVAT { get; set; }

        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalWeightKG")]
        public decimal? QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalWeightKG { get; set; }

        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsVAT")]
        public decimal? QuoteFinal_QuoteFinalItems_QuoteFinalItemsVAT { get; set; }

        [Column("QuoteInformation_ContactName")]
        public string QuoteInformation_ContactName { get; set; }

        [Column("QuoteInformation_CustomerTradingName")]
        public string QuoteInformation_CustomerTradingName { get; set; }

        /// <summary>
        /// QuoteMonth is a DateTime? rather than text, so it compares and orders as a date.
        /// </summary>
        [Column("QuoteInformation_QuoteMonth")]
        public DateTime? QuoteInformation_QuoteMonth { get; set; }

        [Column("QuoteInformation_QuoteNumber")]
        public string QuoteInformation_QuoteNumber { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsDefaultMargin")]
        public string QuoteItems_QuoteItems_QuoteItemsDefaultMargin { get; set; }

        /// <summary>
        /// ApplyToAll and, further down, HideZeroQuantities are strings rather than bools, so tests
        /// on them compare text.
        /// </summary>
        [Column("QuoteItems_QuoteItems_QuoteItemsDefaultMarginApplyToAll")]
        public string QuoteItems_QuoteItems_QuoteItemsDefaultMarginApplyToAll { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsGrossProfit")]
        public decimal? QuoteItems_QuoteItems_QuoteItemsGrossProfit { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsHideZeroQuantities")]
        public string QuoteItems_QuoteItems_QuoteItemsHideZeroQuantities { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsNotes")]
        public string QuoteItems_QuoteItems_QuoteItemsNotes { get; set; }

        /// <summary>
        /// The QuoteItems_ totals and the QuoteFinal_ totals above are separate decimal? columns
        /// with parallel names. This class does not derive one set from the other.
        /// </summary>
        [Column("QuoteItems_QuoteItems_QuoteItemsSubtotalexclVAT")]
        public decimal? QuoteItems_QuoteItems_QuoteItemsSubtotalexclVAT { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsSupplyTypes")]
        public string QuoteItems_QuoteItems_QuoteItemsSupplyTypes { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsTotalCost")]
        public decimal? QuoteItems_QuoteItems_QuoteItemsTotalCost { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsTotalinclVAT")]
        public decimal? QuoteItems_QuoteItems_QuoteItemsTotalinclVAT { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsTotalMargin")]
        public decimal? QuoteItems_QuoteItems_QuoteItemsTotalMargin { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsTotalWeightKG")]
        public decimal? QuoteItems_QuoteItems_QuoteItemsTotalWeightKG { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsVAT")]
        public decimal? QuoteItems_QuoteItems_QuoteItemsVAT { get; set; }

        /// <summary>
        /// recId needs the Key attribute because it matches neither "Id" nor "vQuoteId", the names
        /// EF's convention looks for. Rows that share a recId would resolve to one tracked
        /// instance.
        /// </summary>
        [Column("recId"), Key]
        public int recId { get; set; }

        [Column("StatusDisplay")]
        public string StatusDisplay { get; set; }

        /// <summary>
        /// surfaceId is a plain int, so an unset value saves as 0 and a NULL in the source throws
        /// on load.
        /// </summary>
        [Column("surfaceId")]
        public int surfaceId { get; set; }

        [Column("UpdatedBy")]
        public int? UpdatedBy { get; set; }

        [Column("UpdatedByDisplay")]
        public string UpdatedByDisplay { get; set; }

        /// <summary>
        /// UpdatedDate and CreatedDate are nullable, so an ascending sort on them in SQL Server
        /// puts rows with NULL first.
        /// </summary>
        [Column("UpdatedDate")]
        public DateTime? UpdatedDate { get; set; }
    }
}
