/*
 * Maps one row of the qt_Suppliers table to an Entity Framework 6 entity through data-annotation
 * attributes: Table names the table, each Column ties a property to a column of the same name, and
 * Key makes recId the primary key. The class holds no logic. EF fills and saves each property by
 * its column name through whatever DbContext exposes it. Most supplier data is held as strings,
 * including values that look numeric, so any parsing or validation happens outside this class.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// Without this attribute, EF's naming convention would look for a pluralized table named after
    /// the class. The qt_ prefix must stay here for queries to reach this table.
    /// </summary>
    [Table("qt_Suppliers")]
    public class Supplier : IQueryEntity, ISurface
    {
        /// <summary>
        /// This is a non-nullable bool, so a NULL in this column makes loading throw, and a new
        /// Supplier saved without setting it writes false. The allowEdit, allowRemove and allowView
        /// flags below are nullable, so for them null is a third state, distinct from false.
        /// </summary>
        [Column("allowClone")]
        public bool allowClone { get; set; }

        [Column("allowEdit")]
        public bool? allowEdit { get; set; }

        [Column("allowRemove")]
        public bool? allowRemove { get; set; }

        [Column("allowView")]
        public bool? allowView { get; set; }

        /// <summary>
        /// The access-type columns are plain int, so an unset value saves as 0. This class gives
        /// the numbers no meaning.
        /// </summary>
        [Column("cloneAccessType")]
        public int cloneAccessType { get; set; }

        [Column("editAccessType")]
        public int editAccessType { get; set; }

        [Column("isActive")]
        public bool? isActive { get; set; }

        [Column("isComplete")]
        public bool isComplete { get; set; }

        /// <summary>
        /// itemID is a column separate from the key recId, and nothing in this class keeps the two
        /// in step.
        /// </summary>
        [Column("itemID")]
        public int itemID { get; set; }

        [Column("linkUser")]
        public bool? linkUser { get; set; }

        /// <summary>
        /// Key is required because recId matches neither "Id" nor "SupplierId", so without it EF6
        /// finds no key and model validation fails. EF also tracks entities by this value, so two
        /// loaded rows with the same recId resolve to one instance within a context.
        /// </summary>
        [Column("recId"), Key]
        public int recId { get; set; }

        [Column("removeAccessType")]
        public int removeAccessType { get; set; }

        [Column("showWizardStatus")]
        public bool showWizardStatus { get; set; }

        /// <summary>
        /// Column names follow a three-part underscore pattern. Repeating the exact name in Column
        /// means a property rename leaves the database mapping unchanged.
        /// </summary>
        [Column("SupplierContacts_SupplierContacts_SupplierContacts")]
        public string SupplierContacts_SupplierContacts_SupplierContacts { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierCode")]
        public string SupplierDetails_SupplierDetails_SupplierCode { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierCommodities")]
        public string SupplierDetails_SupplierDetails_SupplierCommodities { get; set; }

        /// <summary>
        /// Lead time and lead time in days are strings, as are discount, margin and VAT rate
        /// further down. Ordering them in a query compares text, so "10" sorts before "9" unless
        /// the value is converted first.
        /// </summary>
        [Column("SupplierDetails_SupplierDetails_SupplierDefaultLeadtime")]
        public string SupplierDetails_SupplierDetails_SupplierDefaultLeadtime { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierDefaultLeadtimeDays")]
        public string SupplierDetails_SupplierDetails_SupplierDefaultLeadtimeDays { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierLegalEntity")]
        public string SupplierDetails_SupplierDetails_SupplierLegalEntity { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierNotes")]
        public string SupplierDetails_SupplierDetails_SupplierNotes { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierPhysicalAddress")]
        public string SupplierDetails_SupplierDetails_SupplierPhysicalAddress { get; set; }

        /// <summary>
        /// The Temp address columns are separate properties from the main address ones, and nothing
        /// here copies values between them.
        /// </summary>
        [Column("SupplierDetails_SupplierDetails_SupplierPhysicalAddressTemp")]
        public string SupplierDetails_SupplierDetails_SupplierPhysicalAddressTemp { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierPostalAddress")]
        public string SupplierDetails_SupplierDetails_SupplierPostalAddress { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierPostalAddressTemp")]
        public string SupplierDetails_SupplierDetails_SupplierPostalAddressTemp { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierPrimaryEmail")]
        public string SupplierDetails_SupplierDetails_SupplierPrimaryEmail { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierStatus")]
        public string SupplierDetails_SupplierDetails_SupplierStatus { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierTelephone")]
        public string SupplierDetails_SupplierDetails_SupplierTelephone { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierTradingName")]
        public string SupplierDetails_SupplierDetails_SupplierTradingName { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierVetted")]
        public string SupplierDetails_SupplierDetails_SupplierVetted { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierVettedBy")]
        public string SupplierDetails_SupplierDetails_SupplierVettedBy { get; set; }

        [Column("SupplierDetails_SupplierDetails_SupplierWebsite")]
        public string SupplierDetails_SupplierDetails_SupplierWebsite { get; set; }

        [Column("SupplierDetails_SupplierOnlinePortalSettings_SupplierPortalAccess")]
        public string SupplierDetails_SupplierOnlinePortalSettings_SupplierPortalAccess { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierCreditDetails_SupplierCreditApplication")]
        public string SupplierFinancialandCreditDetails_SupplierCreditDetails_SupplierCreditApplication { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierCreditDetails_SupplierCreditApplicationDocument")]
        public string SupplierFinancialandCreditDetails_SupplierCreditDetails_SupplierCreditApplicationDocument { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierAccountsContact")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierAccountsContact { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierAccountsEmail")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierAccountsEmail { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierAccountsNumber")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierAccountsNumber { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency { get; set; }

        /// <summary>
        /// Discount and margin are strings, so arithmetic on them needs parsing first, and that
        /// parsing must handle null or non-numeric text.
        /// </summary>
        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultMargin")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultMargin { get; set; }

        /// <summary>
        /// IsParent is text rather than bool, so a test for a parent company compares against the
        /// string values the column holds.
        /// </summary>
        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierIsParent")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierIsParent { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierParentCompany")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierParentCompany { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierPaymentTerms")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierPaymentTerms { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierPaymentTermsFrom")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierPaymentTermsFrom { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierStatementPreference")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierStatementPreference { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierType")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierType { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRate")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRate { get; set; }

        [Column("SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRegistered")]
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRegistered { get; set; }

        [Column("surfaceId")]
        public int surfaceId { get; set; }

        [Column("surfaceLinkItems")]
        public string surfaceLinkItems { get; set; }

        [Column("userLinkEmail")]
        public string userLinkEmail { get; set; }

        /// <summary>
        /// userLinkId is a plain int while userType is int?, so a missing link reads as 0 but a
        /// missing type reads as null.
        /// </summary>
        [Column("userLinkId")]
        public int userLinkId { get; set; }

        [Column("userType")]
        public int? userType { get; set; }

        /// <summary>
        /// viewAccessType is non-nullable even though allowView is bool?, so a row can have a null
        /// view flag and still carry a view access number.
        /// </summary>
        [Column("viewAccessType")]
        public int viewAccessType { get; set; }
    }
}
