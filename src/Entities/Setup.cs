/*
 * Maps rows of the pal_Setup table: one wide record of business and contact details, two address
 * sets, email subjects and notes, document numbering settings, VAT values and feature flags. Every
 * property except the recId key is either a nullable value type or a string, so a row whose other
 * columns are all NULL still loads, and each reader must decide what a missing value means. The
 * class only holds data. Nothing in it computes or checks a value, so any range or format rule
 * lives wherever these properties are read.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    [Table("pal_Setup")]
    public class Setup
    {
        /// <summary>
        /// These nullable bools have three states. A reader testing `== true` treats null as false,
        /// while GetValueOrDefault(true) treats it as true, so the default chosen at each read
        /// point decides the behaviour for unset rows.
        /// </summary>
        [Column("billingAllowCopy")]
        public bool? billingAllowCopy { get; set; }
        [Column("code")]
        public string code { get; set; }
        [Column("communicationEmail")]
        public string communicationEmail { get; set; }
        [Column("contactMobile")]
        public string contactMobile { get; set; }
        [Column("country")]
        public string country { get; set; }
        [Column("countryCode")]
        public string countryCode { get; set; }
        [Column("customer")]
        public string customer { get; set; }
        [Column("dateCreated")]
        public DateTime? dateCreated { get; set; }
        [Column("dateUpdated")]
        public DateTime? dateUpdated { get; set; }
        [Column("email")]
        public string email { get; set; }
        [Column("emailSubjectCreditNote")]
        public string emailSubjectCreditNote { get; set; }
        [Column("emailSubjectInvoice")]
        public string emailSubjectInvoice { get; set; }
        [Column("emailSubjectQuote")]
        public string emailSubjectQuote { get; set; }
        [Column("emailSubjectReceipt")]
        public string emailSubjectReceipt { get; set; }
        [Column("emailSubjectStatement")]
        public string emailSubjectStatement { get; set; }
        /// <summary>
        /// financialYearEnd, and further down vatPeriodStartMonth, are free strings rather than
        /// dates or numbers, so this class enforces no format and any parsing is left to the
        /// caller.
        /// </summary>
        [Column("financialYearEnd")]
        public string financialYearEnd { get; set; }
        /// <summary>
        /// The time zone is also a plain string, so whoever applies it must parse it.
        /// </summary>
        [Column("gmtTimeZone")]
        public string gmtTimeZone { get; set; }
        [Column("hideFooter")]
        public bool? hideFooter { get; set; }
        [Column("isActive")]
        public bool? isActive { get; set; }
        [Column("isGoogleSignIn")]
        public bool? isGoogleSignIn { get; set; }
        [Column("isLoyalty")]
        public bool? isLoyalty { get; set; }
        [Column("isMediswitch")]
        public bool? isMediswitch { get; set; }
        [Column("isTransactionLock")]
        public bool? isTransactionLock { get; set; }
        [Column("isWebsite")]
        public bool? isWebsite { get; set; }
        [Column("licenceDate")]
        public DateTime? licenceDate { get; set; }
        [Column("licenceKey")]
        public string licenceKey { get; set; }
        [Column("logoUploaded")]
        public string logoUploaded { get; set; }
        [Column("notesCreditNotes")]
        public string notesCreditNotes { get; set; }
        [Column("notesInvoices")]
        public string notesInvoices { get; set; }
        [Column("notesQuotes")]
        public string notesQuotes { get; set; }
        [Column("notesReceipts")]
        public string notesReceipts { get; set; }
        [Column("notesStatements")]
        public string notesStatements { get; set; }
        /// <summary>
        /// The physical and postal addresses are two parallel sets of six strings. They are stored
        /// independently, so filling one set leaves the other untouched.
        /// </summary>
        [Column("physicalCity")]
        public string physicalCity { get; set; }
        [Column("physicalCode")]
        public string physicalCode { get; set; }
        [Column("physicalCountry")]
        public string physicalCountry { get; set; }
        [Column("physicalProvinceState")]
        public string physicalProvinceState { get; set; }
        [Column("physicalStreet")]
        public string physicalStreet { get; set; }
        [Column("physicalSuburb")]
        public string physicalSuburb { get; set; }
        [Column("postalCity")]
        public string postalCity { get; set; }
        [Column("postalCode")]
        public string postalCode { get; set; }
        [Column("postalCountry")]
        public string postalCountry { get; set; }
        [Column("postalProvinceState")]
        public string postalProvinceState { get; set; }
        [Column("postalStreet")]
        public string postalStreet { get; set; }
        [Column("postalSuburb")]
        public string postalSuburb { get; set; }
        [Column("primaryPerson")]
        public string primaryPerson { get; set; }
        /// <summary>
        /// Document numbering is kept as triples of NextNum, NumLength and Prefix for CRN, INV, QTE
        /// and RCT, first for purchase and then for sale, giving 24 properties. Each part is
        /// nullable on its own, so a triple can be partly set. An int counter tops out at
        /// int.MaxValue (2,147,483,647).
        /// </summary>
        [Column("purchaseCRNNextNum")]
        public int? purchaseCRNNextNum { get; set; }
        [Column("purchaseCRNNumLength")]
        public int? purchaseCRNNumLength { get; set; }
        [Column("purchaseCRNPrefix")]
        public string purchaseCRNPrefix { get; set; }
        [Column("purchaseINVNextNum")]
        public int? purchaseINVNextNum { get; set; }
        [Column("purchaseINVNumLength")]
        public int? purchaseINVNumLength { get; set; }
        [Column("purchaseINVPrefix")]
        public string purchaseINVPrefix { get; set; }
        [Column("purchaseQTENextNum")]
        public int? purchaseQTENextNum { get; set; }
        [Column("purchaseQTENumLength")]
        public int? purchaseQTENumLength { get; set; }
        [Column("purchaseQTEPrefix")]
        public string purchaseQTEPrefix { get; set; }
        [Column("purchaseRCTNextNum")]
        public int? purchaseRCTNextNum { get; set; }
        [Column("purchaseRCTNumLength")]
        public int? purchaseRCTNumLength { get; set; }
        [Column("purchaseRCTPrefix")]
        public string purchaseRCTPrefix { get; set; }
        /// <summary>
        /// recId is the only [Key] and the only non-nullable value type here, so it is the one
        /// column that must always hold a value.
        /// </summary>
        [Key]
        [Column("recId")]
        public int recId { get; set; }
        /// <summary>
        /// The sale triples mirror the purchase ones in the same CRN, INV, QTE, RCT order.
        /// </summary>
        [Column("saleCRNNextNum")]
        public int? saleCRNNextNum { get; set; }
        [Column("saleCRNNumLength")]
        public int? saleCRNNumLength { get; set; }
        [Column("saleCRNPrefix")]
        public string saleCRNPrefix { get; set; }
        [Column("saleINVNextNum")]
        public int? saleINVNextNum { get; set; }
        [Column("saleINVNumLength")]
        public int? saleINVNumLength { get; set; }
        [Column("saleINVPrefix")]
        public string saleINVPrefix { get; set; }
        [Column("saleQTENextNum")]
        public int? saleQTENextNum { get; set; }
        [Column("saleQTENumLength")]
        public int? saleQTENumLength { get; set; }
        [Column("saleQTEPrefix")]
        public string saleQTEPrefix { get; set; }
        [Column("saleRCTNextNum")]
        public int? saleRCTNextNum { get; set; }
        [Column("saleRCTNumLength")]
        public int? saleRCTNumLength { get; set; }
        [Column("saleRCTPrefix")]
        public string saleRCTPrefix { get; set; }
        [Column("securePath")]
        public string securePath { get; set; }
        [Column("sendingEmailName")]
        public string sendingEmailName { get; set; }
        [Column("tel")]
        public string tel { get; set; }
        [Column("theme")]
        public string theme { get; set; }
        [Column("tradingAs")]
        public string tradingAs { get; set; }
        /// <summary>
        /// transactionLockDay is separate from the isTransactionLock flag above. Nothing here ties
        /// them together, so the flag can be true while no day is set, or the reverse.
        /// </summary>
        [Column("transactionLockDay")]
        public int? transactionLockDay { get; set; }
        [Column("typeOfBusiness")]
        public string typeOfBusiness { get; set; }
        [Column("vatPeriodStartMonth")]
        public string vatPeriodStartMonth { get; set; }
        /// <summary>
        /// decimal keeps base-ten values exact, so 15.00 stays 15.00 rather than becoming a binary
        /// approximation. The class does not fix whether the rate is a percentage or a fraction.
        /// </summary>
        [Column("vatRate")]
        public decimal? vatRate { get; set; }
        [Column("vatRegistered")]
        public bool? vatRegistered { get; set; }
        [Column("vatRegistrationNumber")]
        public string vatRegistrationNumber { get; set; }
        /// <summary>
        /// The version is split into a nullable date and a free string, with nothing linking the
        /// two.
        /// </summary>
        [Column("versionDate")]
        public DateTime? versionDate { get; set; }
        [Column("versionNo")]
        public string versionNo { get; set; }
    }
}
