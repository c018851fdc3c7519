/*
 * Maps rows of the qt_Customers table to Customer objects through Entity Framework data
 * annotations. The shared flags, access types and identifiers sit alongside a large set of
 * customer, credit and financial detail columns, and every one of those detail columns is typed as
 * String. Figures such as credit value, discount, margin and VAT rate, and yes/no fields such as
 * vetted or VAT registered, therefore travel as text and must be converted by the code that reads
 * them. recId is the primary key, and every other property is bound by name through its Column
 * attribute.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.AccessControl;
using SystemEntities = System.Data.Entity;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Data.Common;

namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// Pins the table to qt_Customers, and each Column attribute likewise pins a property to a
    /// column, so a property can be renamed in code without changing the database mapping as long
    /// as its attribute string stays the same.
    /// </summary>
    [Table("qt_Customers")]
public class Customer : IQueryEntity, ISurface
{
[Column("allowClone")]
public Boolean allowClone {get; set;}
[Column("allowEdit")]
public Nullable<Boolean> allowEdit {get; set;}
[Column("allowRemove")]
public Nullable<Boolean> allowRemove {get; set;}
[Column("allowView")]
public Nullable<Boolean> allowView {get; set;}
/// <summary>
/// cloneAccessType and the other access-type properties are non-nullable Int32, so each row must
/// hold a number in these columns; a NULL makes loading fail rather than defaulting to zero.
/// </summary>
[Column("cloneAccessType")]
public Int32 cloneAccessType {get; set;}
/// <summary>
/// The customer's contacts are kept in a single string column rather than as a navigation property,
/// so Entity Framework neither loads related Contact rows nor keeps them in step, and any link
/// between the two tables is handled outside this mapping.
/// </summary>
[Column("CustomerContacts_CustomerContacts_CustomerContacts")]
public String CustomerContacts_CustomerContacts_CustomerContacts {get; set;}
[Column("CustomerCreditDetails_CustomerCreditDetails_CustomerCGSCreditGuarantee")]
public String CustomerCreditDetails_CustomerCreditDetails_CustomerCGSCreditGuarantee {get; set;}
[Column("CustomerCreditDetails_CustomerCreditDetails_CustomerCGSDocument")]
public String CustomerCreditDetails_CustomerCreditDetails_CustomerCGSDocument {get; set;}
[Column("CustomerCreditDetails_CustomerCreditDetails_CustomerCGSNumber")]
public String CustomerCreditDetails_CustomerCreditDetails_CustomerCGSNumber {get; set;}
[Column("CustomerCreditDetails_CustomerCreditDetails_CustomerCreditApplication")]
public String CustomerCreditDetails_CustomerCreditDetails_CustomerCreditApplication {get; set;}
[Column("CustomerCreditDetails_CustomerCreditDetails_CustomerCreditApplicationDocument")]
public String CustomerCreditDetails_CustomerCreditDetails_CustomerCreditApplicationDocument {get; set;}
/// <summary>
/// The credit value is text, so ordering by this column sorts character by character, for example
/// "900" after "1000", and arithmetic needs a conversion first.
/// </summary>
[Column("CustomerCreditDetails_CustomerCreditDetails_CustomerCreditValue")]
public String CustomerCreditDetails_CustomerCreditDetails_CustomerCreditValue {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerCode")]
public String CustomerDetails_CustomerDetails_CustomerCode {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerIndustry")]
public String CustomerDetails_CustomerDetails_CustomerIndustry {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerLegalEntity")]
public String CustomerDetails_CustomerDetails_CustomerLegalEntity {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerNotes")]
public String CustomerDetails_CustomerDetails_CustomerNotes {get; set;}
/// <summary>
/// Each address has a companion Temp column; the two map to separate columns and are loaded and
/// saved independently, and nothing in this class copies one to the other.
/// </summary>
[Column("CustomerDetails_CustomerDetails_CustomerPhysicalAddress")]
public String CustomerDetails_CustomerDetails_CustomerPhysicalAddress {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerPhysicalAddressTemp")]
public String CustomerDetails_CustomerDetails_CustomerPhysicalAddressTemp {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerPostalAddress")]
public String CustomerDetails_CustomerDetails_CustomerPostalAddress {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerPostalAddressTemp")]
public String CustomerDetails_CustomerDetails_CustomerPostalAddressTemp {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerPrimaryEmail")]
public String CustomerDetails_CustomerDetails_CustomerPrimaryEmail {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerSalesPerson")]
public String CustomerDetails_CustomerDetails_CustomerSalesPerson {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerStatus")]
public String CustomerDetails_CustomerDetails_CustomerStatus {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerTelephone")]
public String CustomerDetails_CustomerDetails_CustomerTelephone {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerTradingName")]
public String CustomerDetails_CustomerDetails_CustomerTradingName {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerVetted")]
public String CustomerDetails_CustomerDetails_CustomerVetted {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerVettedBy")]
public String CustomerDetails_CustomerDetails_CustomerVettedBy {get; set;}
[Column("CustomerDetails_CustomerDetails_CustomerWebsite")]
public String CustomerDetails_CustomerDetails_CustomerWebsite {get; set;}
[Column("CustomerDetails_CustomerOnlinePortalSettings_CustomerPortalAccess")]
public String CustomerDetails_CustomerOnlinePortalSettings_CustomerPortalAccess {get; set;}
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerAccountsContact")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerAccountsContact {get; set;}
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerAccountsEmail")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerAccountsEmail {get; set;}
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerAccountsNumber")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerAccountsNumber {get; set;}
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerCurrency")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerCurrency {get; set;}
/// <summary>
/// Default discount and margin are strings as well, so a value such as "12.5" must be parsed before
/// it can take part in a calculation, and the text is not checked on save.
/// </summary>
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerDefaultDiscount")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerDefaultDiscount {get; set;}
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerDefaultMargin")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerDefaultMargin {get; set;}
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerGroupReportingCompany")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerGroupReportingCompany {get; set;}
/// <summary>
/// CustomerIsParent and CustomerParentCompany are both plain text, so the parent link is not
/// modelled as an Entity Framework relationship here, and the parent value can be any string.
/// </summary>
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerIsParent")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerIsParent {get; set;}
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerParentCompany")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerParentCompany {get; set;}
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerPaymentTerms")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerPaymentTerms {get; set;}
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerPaymentTermsFrom")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerPaymentTermsFrom {get; set;}
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerStatementPreference")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerStatementPreference {get; set;}
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerType")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerType {get; set;}
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerVATRate")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerVATRate {get; set;}
[Column("CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerVATRegistered")]
public String CustomerFinancialandCreditDetails_CustomerFinancialDetails_CustomerVATRegistered {get; set;}
[Column("editAccessType")]
public Int32 editAccessType {get; set;}
[Column("isActive")]
public Nullable<Boolean> isActive {get; set;}
[Column("isComplete")]
public Boolean isComplete {get; set;}
/// <summary>
/// itemID is a separate Int32 column from the recId key, so as far as this mapping goes two rows
/// may share an itemID; only recId identifies a row to Entity Framework.
/// </summary>
[Column("itemID")]
public Int32 itemID {get; set;}
[Column("linkUser")]
public Nullable<Boolean> linkUser {get; set;}
/// <summary>
/// recId is the only property marked Key, so Entity Framework uses it alone to attach, update and
/// delete customers; as an Int32 key it is treated by convention as database-generated.
/// </summary>
[Key]
[Column("recId")]
public Int32 recId {get; set;}
[Column("removeAccessType")]
public Int32 removeAccessType {get; set;}
[Column("showWizardStatus")]
public Boolean showWizardStatus {get; set;}
[Column("surfaceId")]
public Int32 surfaceId {get; set;}
[Column("surfaceLinkItems")]
public String surfaceLinkItems {get; set;}
[Column("userLinkEmail")]
public String userLinkEmail {get; set;}
[Column("userLinkId")]
public Int32 userLinkId {get; set;}
[Column("userType")]
public Nullable<Int32> userType {get; set;}
[Column("viewAccessType")]
public Int32 viewAccessType {get; set;}
    }
}
