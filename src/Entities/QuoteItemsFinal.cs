/*
 * Describes one row of the publ_QuoteItemsFinal table as plain properties bound one to one to
 * columns by attribute. The column set differs from QuoteItem: it adds an invoiced quantity, a
 * required quantity, additional and dimensional descriptions, unit and total prices and a nullable
 * integer link column, and it has no cost price, margin or supplier fields. As in the other
 * published entities, recId is the key, while itemID and surfaceId are required integers and every
 * other value column is nullable.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// Only the Table string ties this class to its table, so a change here retargets every query
    /// made through the class.
    /// </summary>
    [Table("publ_QuoteItemsFinal")]
    public class QuoteItemsFinal : IPublishedEntity, ISurface
    {
            /// <summary>
            /// InvoicedQty sits beside QuantityRequired and QuantityAvailable; all three are
            /// nullable, so any sum or difference over them is null when one operand is null.
            /// </summary>
            [Column("QuoteItemsFinal_QuoteItemsFinal_InvoicedQty")]
            public Nullable<int>  QuoteItemsFinal_QuoteItemsFinal_InvoicedQty {get;set;}
            [Column("isActive")]
            public Nullable<bool>  isActive {get;set;}
            [Column("itemID")]
            public int  itemID {get;set;}
            [Column("ParentSurfaceItemId")]
            public Nullable<int>  ParentSurfaceItemId {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalAdditionalDescription")]
            public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalAdditionalDescription {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalBrand")]
            public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalBrand {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCategory")]
            public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCategory {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCondition")]
            public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCondition {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDescription")]
            public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDescription {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDimensionalDescription")]
            public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDimensionalDescription {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalLeadTime")]
            public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalLeadTime {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMasterPartNumber")]
            public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMasterPartNumber {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMinorCode")]
            public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMinorCode {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalPartNumber")]
            public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalPartNumber {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityAvailable")]
            public Nullable<int>  QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityAvailable {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityRequired")]
            public Nullable<int>  QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityRequired {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSequenceNumber")]
            public Nullable<int>  QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSequenceNumber {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSubCategory")]
            public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSubCategory {get;set;}
            /// <summary>
            /// The total and unit prices are stored as separate nullable decimal columns; the class
            /// does not derive one from the other, so a unit price of 10 with a required quantity
            /// of 3 leaves TotalPriceZAR at whatever the row holds, not 30.
            /// </summary>
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalTotalPriceZAR")]
            public Nullable<decimal>  QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalTotalPriceZAR {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUniqueNumber")]
            public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUniqueNumber {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUnitPriceZAR")]
            public Nullable<decimal>  QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUnitPriceZAR {get;set;}
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalWeightKG")]
            public Nullable<decimal>  QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalWeightKG {get;set;}
            /// <summary>
            /// QuoteItemsLink is a nullable int with no navigation property or foreign key
            /// attribute here, so reading it gives only the raw number and any join must be written
            /// explicitly.
            /// </summary>
            [Column("QuoteItemsFinal_QuoteItemsFinal_QuoteItemsLink")]
            public Nullable<int>  QuoteItemsFinal_QuoteItemsFinal_QuoteItemsLink {get;set;}
            [Column("surfaceId")]
            public int  surfaceId {get;set;}
            /// <summary>
            /// recId is the key, so inserts, updates and lookups by key go through this value.
            /// </summary>
            [Key, Column("recId")]
            public int  recId {get;set;}
    }
}
