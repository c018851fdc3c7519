/*
 * Maps rows of the qt_Currencies table to Currency objects through Entity Framework attributes.
 * Each property reads and writes the column named in its Column attribute, recId is the key, and
 * the currency code, name and symbol are held as plain strings.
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
     [Table("qt_Currencies")]
public class Currency : IQueryEntity, ISurface
{
[Column("allowClone")]
public Boolean allowClone {get; set;}
[Column("allowEdit")]
public Nullable<Boolean> allowEdit {get; set;}
[Column("allowRemove")]
public Nullable<Boolean> allowRemove {get; set;}
[Column("allowView")]
public Nullable<Boolean> allowView {get; set;}
[Column("cloneAccessType")]
public Int32 cloneAccessType {get; set;}
/// <summary>
/// Code, name and symbol are reference types, so a NULL column loads as null, and nothing here
/// requires them to be present or unique.
/// </summary>
[Column("Currencies_Currencies_CurrencyCode")]
public String Currencies_Currencies_CurrencyCode {get; set;}
[Column("Currencies_Currencies_CurrencyName")]
public String Currencies_Currencies_CurrencyName {get; set;}
[Column("Currencies_Currencies_CurrencySymbol")]
public String Currencies_Currencies_CurrencySymbol {get; set;}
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
/// <summary>
/// userLinkId is a non-nullable Int32, so a NULL in this column stops Entity Framework from
/// materialising the row; columns that may be empty, such as userType, use Nullable&lt;Int32&gt;
/// instead.
/// </summary>
[Column("userLinkId")]
public Int32 userLinkId {get; set;}
[Column("userType")]
public Nullable<Int32> userType {get; set;}
[Column("viewAccessType")]
public Int32 viewAccessType {get; set;}
    }
}
