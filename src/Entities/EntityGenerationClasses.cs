/*
 * Maps four database tables to entity classes through data annotation attributes, one class per
 * table, with each property bound to the column named in its Column attribute. Quote holds a
 * quote's header, customer details and stored totals. QuoteBuyoutItem, QuoteBuyoutSupplier and
 * QuoteEnquiryItem each carry a nullable ParentSurfaceItemId but no navigation property, so any
 * link to a parent row is a plain integer value. Each class implements IPublishedEntity and
 * ISurface and has an int recId marked as key, an itemID, a surfaceId and a nullable isActive. The
 * classes hold no logic, so every stored total is whatever the code that fills them wrote.
 */
using System;

namespace WELSAVO.Custom.Entities
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Maps Quote to the publ_Quotes table. Every property has an explicit Column attribute, so
    /// renaming a C# property leaves the database column unchanged. Editing the string inside a
    /// Column attribute changes which column is read and written, so such an edit must match the
    /// table. Quote is the only class here without ParentSurfaceItemId, and the only one with
    /// NotMapped members.
    /// </summary>
    [Table("publ_Quotes")]
    public class Quote : IPublishedEntity, ISurface
    {
        /// <summary>
        /// This column and QuoteInformation_ContactName are separate columns with separate
        /// properties. Nothing in this class copies one into the other, so setting one leaves the
        /// other unchanged. The same holds for the CustomerTradingName pair and for the
        /// ContactNameCopy and CustomerTradingNameCopy columns.
        /// </summary>
        [Column("None_QuoteInformation_ContactName")]
        public string None_QuoteInformation_ContactName { get; set; }

        [Column("QuoteInformation_ContactName")]
        public string QuoteInformation_ContactName { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_ContactNameCopy")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_ContactNameCopy { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerCode")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerCode { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerCurrency")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerCurrency { get; set; }

        /// <summary>
        /// CustomerIsParent is stored as text, not bool, so its value is whatever string was saved.
        /// Any test of it needs a string comparison or a parse in the caller.
        /// </summary>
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

        [Column("None_QuoteInformation_CustomerTradingName")]
        public string None_QuoteInformation_CustomerTradingName { get; set; }

        [Column("QuoteInformation_CustomerTradingName")]
        public string QuoteInformation_CustomerTradingName { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerTradingNameCopy")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerTradingNameCopy { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerType")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerType { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATNumber")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATNumber { get; set; }

        /// <summary>
        /// On the customer side, the VAT rate, default discount and default margin are strings,
        /// unlike the supplier's VATRate, which is decimal?. Arithmetic with them needs a parse
        /// first, and this class does no parsing or validation.
        /// </summary>
        [Column("QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATRate")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATRate { get; set; }

        /// <summary>
        /// recId matches neither the Id nor the ClassNameId pattern that Entity Framework uses to
        /// find a key by convention. The Key attribute is therefore what makes it the primary key,
        /// and removing it leaves the class without one.
        /// </summary>
        [Key]
        [Column("recId")]
        public int recId { get; set; }

        /// <summary>
        /// Nullable, so a row can hold true, false or NULL, and code testing it must treat null as
        /// a separate case. For example, isActive == true excludes both false rows and null rows.
        /// </summary>
        [Column("isActive")]
        public bool? isActive { get; set; }

        /// <summary>
        /// Not nullable: an unset value is saved as 0, and a NULL in this column cannot be read
        /// into it.
        /// </summary>
        [Column("itemID")]
        public int itemID { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_QuoteContactEmail")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteContactEmail { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultDiscount")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultDiscount { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultMargin")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultMargin { get; set; }

        /// <summary>
        /// QuoteDate is a nullable DateTime, while QuoteLastUpdated further down is a string. Only
        /// QuoteDate can be compared or sorted as a date without parsing.
        /// </summary>
        [Column("None_QuoteInformation_QuoteDate")]
        public DateTime? None_QuoteInformation_QuoteDate { get; set; }

        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsFinaliseQuote")]
        public string QuoteFinal_QuoteFinalItems_QuoteFinalItemsFinaliseQuote { get; set; }

        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsNotes")]
        public string QuoteFinal_QuoteFinalItems_QuoteFinalItemsNotes { get; set; }

        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsRefresh")]
        public string QuoteFinal_QuoteFinalItems_QuoteFinalItemsRefresh { get; set; }

        /// <summary>
        /// Nullable decimal totals keep null apart from zero: a null subtotal means no value was
        /// stored, not an amount of zero. Sums need null handling, because in C# 100.00m plus a
        /// null decimal? gives null, not 100.00.
        /// </summary>
        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsSubtotalexclVAT")]
        public decimal? QuoteFinal_QuoteFinalItems_QuoteFinalItemsSubtotalexclVAT { get; set; }

        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalinclVAT")]
        public decimal? QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalinclVAT { get; set; }

        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalWeightKG")]
        public decimal? QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalWeightKG { get; set; }

        [Column("QuoteFinal_QuoteFinalItems_QuoteFinalItemsVAT")]
        public decimal? QuoteFinal_QuoteFinalItems_QuoteFinalItemsVAT { get; set; }

        /// <summary>
        /// The QuoteItems totals below sit in their own columns beside the QuoteFinal totals above.
        /// This class enforces no rule that the two sets agree, or that a TotalinclVAT equals its
        /// SubtotalexclVAT plus VAT.
        /// </summary>
        [Column("QuoteItems_QuoteItems_QuoteItemsDefaultMargin")]
        public string QuoteItems_QuoteItems_QuoteItemsDefaultMargin { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsDefaultMarginApplyToAll")]
        public string QuoteItems_QuoteItems_QuoteItemsDefaultMarginApplyToAll { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsGrossProfit")]
        public decimal? QuoteItems_QuoteItems_QuoteItemsGrossProfit { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsHideZeroQuantities")]
        public string QuoteItems_QuoteItems_QuoteItemsHideZeroQuantities { get; set; }

        [Column("QuoteItems_QuoteItems_QuoteItemsNotes")]
        public string QuoteItems_QuoteItems_QuoteItemsNotes { get; set; }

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

        [Column("None_QuoteInformation_QuoteLastUpdated")]
        public string None_QuoteInformation_QuoteLastUpdated { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_QuoteMobileNumber")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteMobileNumber { get; set; }

        /// <summary>
        /// QuoteMonth is held as a full DateTime?. Nothing here truncates it to the start of a
        /// month, so two quotes in the same month can hold different values.
        /// </summary>
        [Column("QuoteInformation_QuoteMonth")]
        public DateTime? QuoteInformation_QuoteMonth { get; set; }

        [Column("QuoteInformation_QuoteNumber")]
        public string QuoteInformation_QuoteNumber { get; set; }

        /// <summary>
        /// This is a single text column, so any list structure inside it is up to the code that
        /// writes and reads it.
        /// </summary>
        [Column("QuoteEnquiryItems_QuoteEnquiryItems_QuoteRequestItemsUploadList")]
        public string QuoteEnquiryItems_QuoteEnquiryItems_QuoteRequestItemsUploadList { get; set; }

        /// <summary>
        /// Status is a nullable int, and this class gives its values no names.
        /// </summary>
        [Column("None_QuoteInformation_QuoteStatus")]
        public int? None_QuoteInformation_QuoteStatus { get; set; }

        [Column("QuoteCustomerDetails_QuoteCustomerDetails_QuoteTelephoneNumber")]
        public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteTelephoneNumber { get; set; }

        [Column("None_QuoteInformation_QuoteUpdatedBy")]
        public string None_QuoteInformation_QuoteUpdatedBy { get; set; }

        /// <summary>
        /// Like itemID, surfaceId is non-nullable, so a Quote saved without it gets 0.
        /// </summary>
        [Column("surfaceId")]
        public int surfaceId { get; set; }

        /// <summary>
        /// NotMapped keeps this property and UpdatedUserDisplay out of the table, so they are never
        /// loaded from or saved to publ_Quotes. After a query they are null until code sets them,
        /// and any value set on them is lost when the object is discarded.
        /// </summary>
        [NotMapped]
        public int? UpdatedUserId { get; set; }

        [NotMapped]
        public string UpdatedUserDisplay { get; set; }

    }


    /// <summary>
    /// Maps QuoteBuyoutItem to publ_QuoteBuyoutItems. ParentSurfaceItemId is a plain nullable int
    /// with no ForeignKey attribute or navigation property. Loading a row therefore loads no
    /// parent, and a null means the row names no parent.
    /// </summary>
    [Table("publ_QuoteBuyoutItems")]
    public class QuoteBuyoutItem : IPublishedEntity, ISurface
    {                              
        [Column("isActive")]
        public bool? isActive { get; set; }

        [Column("itemID")]
        public int itemID { get; set; }

        [Column("ParentSurfaceItemId")]
        public int? ParentSurfaceItemId { get; set; }

        [Column("QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber")]
        public string QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber { get; set; }

        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand")]
        public string QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand { get; set; }

        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition")]
        public string QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition { get; set; }

        /// <summary>
        /// Cost is held twice, as CostPriceForex and CostPriceZAR, in independent columns. This
        /// class converts nothing between them and does not read the supplier's ExchangeRate.
        /// </summary>
        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex")]
        public decimal? QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex { get; set; }

        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR")]
        public decimal? QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR { get; set; }

        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription")]
        public string QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription { get; set; }

        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount")]
        public decimal? QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount { get; set; }

        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost")]
        public decimal? QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost { get; set; }

        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost")]
        public decimal? QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost { get; set; }

        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime")]
        public string QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime { get; set; }

        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber")]
        public string QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber { get; set; }

        /// <summary>
        /// Quantities are int?, so they cannot hold fractions, and null is distinct from 0
        /// available or 0 required.
        /// </summary>
        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable")]
        public int? QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable { get; set; }

        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired")]
        public int? QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired { get; set; }

        /// <summary>
        /// Nullable bool, so a query for Selected == true skips both unselected rows and null rows.
        /// </summary>
        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected")]
        public bool? QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected { get; set; }

        /// <summary>
        /// Sequence is nullable and nothing here orders by it. Rows come back in whatever order a
        /// query requests, and null sequences need explicit handling when sorting.
        /// </summary>
        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence")]
        public int? QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence { get; set; }

        /// <summary>
        /// TotalCost is stored, not computed from price, duty, freight, discount and quantity, so
        /// changing those fields does not update it.
        /// </summary>
        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost")]
        public decimal? QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost { get; set; }

        [Column("QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG")]
        public decimal? QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG { get; set; }

        /// <summary>
        /// The Key attribute, not the property's position in the class, decides the key, so placing
        /// recId after the other fields changes nothing compared with QuoteEnquiryItem.
        /// </summary>
        [Key]
        [Column("recId")]
        public int recId { get; set; }

        [Column("surfaceId")]
        public int surfaceId { get; set; }

    }


    /// <summary>
    /// Maps QuoteBuyoutSupplier to publ_QuoteBuyoutSuppliers. Like QuoteBuyoutItem, it points
    /// upward only through the nullable ParentSurfaceItemId value.
    /// </summary>
    [Table("publ_QuoteBuyoutSuppliers")]
    public class QuoteBuyoutSupplier : IPublishedEntity, ISurface
    {                                 
        [Column("isActive")]
        public bool? isActive { get; set; }

        [Column("itemID")]
        public int itemID { get; set; }

        [Column("ParentSurfaceItemId")]
        public int? ParentSurfaceItemId { get; set; }

        /// <summary>
        /// QuoteType and SupplierStatus are nullable ints with no enum or named values here, so
        /// their meaning lies with the code that sets them.
        /// </summary>
        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType")]
        public int? QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType { get; set; }

        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson")]
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson { get; set; }

        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency")]
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency { get; set; }

        /// <summary>
        /// DefaultDiscount and DefaultLeadtime are strings, while Duty, Freight, ExchangeRate and
        /// VATRate are decimal?. Only the decimal fields can be used in arithmetic without a parse.
        /// </summary>
        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount")]
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount { get; set; }

        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime")]
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime { get; set; }

        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty")]
        public decimal? QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty { get; set; }

        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierEmail")]
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierEmail { get; set; }

        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate")]
        public decimal? QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate { get; set; }

        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight")]
        public decimal? QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight { get; set; }

        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierNotes")]
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierNotes { get; set; }

        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus")]
        public int? QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus { get; set; }

        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierTelephone")]
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierTelephone { get; set; }

        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierVATRate")]
        public decimal? QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierVATRate { get; set; }

        [Column("QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName")]
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName { get; set; }

        [Key]
        [Column("recId")]
        public int recId { get; set; }

        [Column("surfaceId")]
        public int surfaceId { get; set; }

    }

    
    /// <summary>
    /// Maps QuoteEnquiryItem to publ_QuoteEnquiryItems, the smallest of the four classes: key,
    /// flags, parent link, part number, quantity and sequence. It has no price, cost or weight
    /// columns.
    /// </summary>
    [Table("publ_QuoteEnquiryItems")]
    public class QuoteEnquiryItem : IPublishedEntity, ISurface
    {
        [Key]
        [Column("recId")]
        public int recId { get; set; }

        [Column("isActive")]
        public bool? isActive { get; set; }

        [Column("itemID")]
        public int itemID { get; set; }

        [Column("ParentSurfaceItemId")]
        public int? ParentSurfaceItemId { get; set; }

        [Column("QuoteEnquiryItems_QuoteEnquiryItems_PartNumber")]
        public string QuoteEnquiryItems_QuoteEnquiryItems_PartNumber { get; set; }

        /// <summary>
        /// Quantity and Sequence are both nullable ints, so an enquiry row can exist with a part
        /// number but no quantity.
        /// </summary>
        [Column("QuoteEnquiryItems_QuoteEnquiryItems_Quantity")]
        public int? QuoteEnquiryItems_QuoteEnquiryItems_Quantity { get; set; }

        [Column("QuoteEnquiryItems_QuoteEnquiryItems_Sequence")]
        public int? QuoteEnquiryItems_QuoteEnquiryItems_Sequence { get; set; }

        /// <summary>
        /// As in the other classes, surfaceId is non-nullable and reads as 0 when never set.
        /// </summary>
        [Column("surfaceId")]
        public int surfaceId { get; set; }

    }
}
