/*
 * Maps one row of the qt_Contacts table to a Contact object through Entity Framework data
 * annotations, so a context that exposes this type reads and writes these columns directly. The
 * class holds no logic. Each auto-property is bound by its Column attribute to a column of the
 * same name, and recId is the primary key. The contact details are all strings, so any parsing or
 * formatting is left to the code that reads them.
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
    /// The explicit table name replaces the name Entity Framework would otherwise build by
    /// pluralising the class name, so renaming the class does not point it at another table.
    /// </summary>
    [Table("qt_Contacts")]
public class Contact : IQueryEntity, ISurface
{
[Column("allowClone")]
public Boolean allowClone {get; set;}
/// <summary>
/// allowEdit, allowRemove and allowView are nullable, so a NULL column reads back as null rather
/// than false and each caller decides what null means.
/// </summary>
[Column("allowEdit")]
public Nullable<Boolean> allowEdit {get; set;}
[Column("allowRemove")]
public Nullable<Boolean> allowRemove {get; set;}
[Column("allowView")]
public Nullable<Boolean> allowView {get; set;}
[Column("cloneAccessType")]
public Int32 cloneAccessType {get; set;}
[Column("ContactDetails_ContactCustomerandSupplierLink_ContactCustomerCode")]
public String ContactDetails_ContactCustomerandSupplierLink_ContactCustomerCode {get; set;}
[Column("ContactDetails_ContactCustomerandSupplierLink_ContactCustomerName")]
public String ContactDetails_ContactCustomerandSupplierLink_ContactCustomerName {get; set;}
[Column("ContactDetails_ContactCustomerandSupplierLink_ContactSupplierCode")]
public String ContactDetails_ContactCustomerandSupplierLink_ContactSupplierCode {get; set;}
[Column("ContactDetails_ContactCustomerandSupplierLink_ContactSupplierName")]
public String ContactDetails_ContactCustomerandSupplierLink_ContactSupplierName {get; set;}
/// <summary>
/// The birth date is a string, so no date check or conversion happens on load or save; whatever
/// text the column holds comes back unchanged.
/// </summary>
[Column("ContactDetails_ContactDetails_ContactBirthDate")]
public String ContactDetails_ContactDetails_ContactBirthDate {get; set;}
[Column("ContactDetails_ContactDetails_ContactEmail")]
public String ContactDetails_ContactDetails_ContactEmail {get; set;}
[Column("ContactDetails_ContactDetails_ContactMobile")]
public String ContactDetails_ContactDetails_ContactMobile {get; set;}
[Column("ContactDetails_ContactDetails_ContactName")]
public String ContactDetails_ContactDetails_ContactName {get; set;}
[Column("ContactDetails_ContactDetails_ContactNotes")]
public String ContactDetails_ContactDetails_ContactNotes {get; set;}
[Column("ContactDetails_ContactDetails_ContactPortalUser")]
public String ContactDetails_ContactDetails_ContactPortalUser {get; set;}
[Column("ContactDetails_ContactDetails_ContactPosition")]
public String ContactDetails_ContactDetails_ContactPosition {get; set;}
[Column("ContactDetails_ContactDetails_ContactRole")]
public String ContactDetails_ContactDetails_ContactRole {get; set;}
[Column("ContactDetails_ContactDetails_ContactSurname")]
public String ContactDetails_ContactDetails_ContactSurname {get; set;}
[Column("ContactDetails_ContactDetails_ContactTelephone")]
public String ContactDetails_ContactDetails_ContactTelephone {get; set;}
[Column("editAccessType")]
public Int32 editAccessType {get; set;}
[Column("isActive")]
public Nullable<Boolean> isActive {get; set;}
[Column("isComplete")]
public Boolean isComplete {get; set;}
[Column("itemID")]
public Int32 itemID {get; set;}
[Column("linkUser")]
public Nullable<Boolean> linkUser {get; set;}
[Column("ParentSurfaceItemId")]
public String ParentSurfaceItemId {get; set;}
/// <summary>
/// recId is the key Entity Framework uses to track, update and delete rows; as a single Int32 key
/// it is treated by convention as database-generated, so the database assigns it on insert.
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
