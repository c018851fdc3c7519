/*
 * Describes one row of the publ_QuoteItems table as a flat set of properties, each bound to the
 * column of the same name by a Column attribute, so the class carries no behaviour of its own.
 * Prices, quantities, weight, sequence numbers and the active flag use Nullable types, so a
 * database NULL reads back as null. The integer identifiers itemID, surfaceId and recId are
 * non-nullable, so a row must supply a value for each of them.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// The Table string, not the class name, picks the table, so renaming the class keeps the
    /// mapping while editing this string or any Column string points the mapping at a different
    /// table or column.
    /// </summary>
    [Table("publ_QuoteItems")]
    public class QuoteItem : IPublishedEntity, ISurface
    {
            [Column("QuoteItems_QuoteItems_InventoryItemsUniqueNumber")]
            public string QuoteItems_QuoteItems_InventoryItemsUniqueNumber {get;set;}
            /// <summary>
            /// isActive is nullable, so code reading it has to handle null as a third state apart
            /// from true and false.
            /// </summary>
            [Column("isActive")]
            public Nullable<bool>  isActive {get;set;}
            [Column("itemID")]
            public int  itemID {get;set;}
            [Column("ParentSurfaceItemId")]
            public Nullable<int>  ParentSurfaceItemId {get;set;}
            [Column("QuoteItems_QuoteItems_PartsMasterPartNumber")]
            public string QuoteItems_QuoteItems_PartsMasterPartNumber {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsBinLocation")]
            public string QuoteItems_QuoteItems_QuoteItemsBinLocation {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsBrand")]
            public string QuoteItems_QuoteItems_QuoteItemsBrand {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsCategory")]
            public string QuoteItems_QuoteItems_QuoteItemsCategory {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsCondition")]
            public string QuoteItems_QuoteItems_QuoteItemsCondition {get;set;}
            /// <summary>
            /// Cost price, margin and selling price are decimal?, so C# arithmetic over them is
            /// lifted: a null cost with a selling price of 100 gives null for 100 minus cost, not
            /// 100.
            /// </summary>
            [Column("QuoteItems_QuoteItems_QuoteItemsCostPrice")]
            public Nullable<decimal>  QuoteItems_QuoteItems_QuoteItemsCostPrice {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsDescription")]
            public string QuoteItems_QuoteItems_QuoteItemsDescription {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsLeadTime")]
            public string QuoteItems_QuoteItems_QuoteItemsLeadTime {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsMargin")]
            public Nullable<decimal>  QuoteItems_QuoteItems_QuoteItemsMargin {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsMinorCode")]
            public string QuoteItems_QuoteItems_QuoteItemsMinorCode {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsPartNumber")]
            public string QuoteItems_QuoteItems_QuoteItemsPartNumber {get;set;}
            /// <summary>
            /// Available and selected quantities are separate nullable ints, so comparing them
            /// yields false whenever either is null.
            /// </summary>
            [Column("QuoteItems_QuoteItems_QuoteItemsQuantityAvailable")]
            public Nullable<int>  QuoteItems_QuoteItems_QuoteItemsQuantityAvailable {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsQuantitySelected")]
            public Nullable<int>  QuoteItems_QuoteItems_QuoteItemsQuantitySelected {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsSellingPrice")]
            public Nullable<decimal>  QuoteItems_QuoteItems_QuoteItemsSellingPrice {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsSequenceNumber")]
            public Nullable<int>  QuoteItems_QuoteItems_QuoteItemsSequenceNumber {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsSubcategory")]
            public string QuoteItems_QuoteItems_QuoteItemsSubcategory {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsSupplier")]
            public string QuoteItems_QuoteItems_QuoteItemsSupplier {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsSupplierCurrency")]
            public string QuoteItems_QuoteItems_QuoteItemsSupplierCurrency {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber")]
            public Nullable<int>  QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsWarehouseLocation")]
            public string QuoteItems_QuoteItems_QuoteItemsWarehouseLocation {get;set;}
            [Column("QuoteItems_QuoteItems_QuoteItemsWeightKG")]
            public Nullable<decimal>  QuoteItems_QuoteItems_QuoteItemsWeightKG {get;set;}
            /// <summary>
            /// surfaceId and itemID are non-nullable ints, so a NULL in either column cannot be
            /// read into this class.
            /// </summary>
            [Column("surfaceId")]
            public int  surfaceId {get;set;}
            /// <summary>
            /// recId is the only property marked Key, so it alone identifies a row to the data
            /// context; itemID and surfaceId take no part in key lookups.
            /// </summary>
            [Key, Column("recId")]
            public int  recId {get;set;}
    }
}
