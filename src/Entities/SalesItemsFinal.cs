/*
 * Describes one row of the publ_SalesItemsFinal table, following the same column layout as
 * QuoteItemsFinal but with a SalesItemsFinal prefix. Unlike the other entities here, most property
 * names drop the repeated table prefix, so the Column attributes alone link each property to its
 * column. Besides its own quote reference, the row carries a second reference column whose name
 * has a QuoteItemsFinal prefix.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
namespace WELSAVO.Custom.Entities
{
    [Table("publ_SalesItemsFinal")]
    public class SalesItemsFinal : IPublishedEntity, ISurface
    {
            /// <summary>
            /// Property names here are shorter than their column names, so a query written against
            /// the raw columns must use the full Column strings, not these names.
            /// </summary>
            [Column("SalesItemsFinal_SalesItemsFinal_InvoiceQty")]
            public Nullable<int>  InvoiceQty {get;set;}
            /// <summary>
            /// IsActive and ItemID differ only in letter case from the columns isActive and itemID;
            /// the Column attribute keeps the exact column name regardless.
            /// </summary>
            [Column("isActive")]
            public Nullable<bool>  IsActive {get;set;}
            [Column("itemID")]
            public int  ItemID {get;set;}
            [Column("ParentSurfaceItemId")]
            public Nullable<int>  ParentSurfaceItemId {get;set;}
            /// <summary>
            /// Two string reference columns exist side by side, QuoteItemsFinalQuoteReference and
            /// QuoteReference; they map to different columns and are not kept in step by this
            /// class.
            /// </summary>
            [Column("QuoteItemsFinal_SalesItemsFinal_QuoteReference")]
            public string QuoteItemsFinalQuoteReference {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_QuoteReference")]
            public string QuoteReference {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalAdditionalDescription")]
            public string SalesItemsFinalAdditionalDescription {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalBrand")]
            public string SalesItemsFinalBrand {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalCategory")]
            public string SalesItemsFinalCategory {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalCondition")]
            public string SalesItemsFinalCondition {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalDescription")]
            public string SalesItemsFinalDescription {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalDimensionalDescription")]
            public string SalesItemsFinalDimensionalDescription {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalLeadTime")]
            public string SalesItemsFinalLeadTime {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalMasterPartNumber")]
            public string SalesItemsFinalMasterPartNumber {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalMinorCode")]
            public string SalesItemsFinalMinorCode {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalPartNumber")]
            public string SalesItemsFinalPartNumber {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalQuantityAvailable")]
            public Nullable<int>  SalesItemsFinalQuantityAvailable {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalQuantityRequired")]
            public Nullable<int>  SalesItemsFinalQuantityRequired {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalSequenceNumber")]
            public Nullable<int>  SalesItemsFinalSequenceNumber {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalSubCategory")]
            public string SalesItemsFinalSubCategory {get;set;}
            /// <summary>
            /// Total and unit prices are independent nullable columns, as in QuoteItemsFinal;
            /// nothing here computes one from the other.
            /// </summary>
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalTotalPriceZAR")]
            public Nullable<decimal>  SalesItemsFinalTotalPriceZAR {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalUniqueNumber")]
            public string SalesItemsFinalUniqueNumber {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalUnitPriceZAR")]
            public Nullable<decimal>  SalesItemsFinalUnitPriceZAR {get;set;}
            [Column("SalesItemsFinal_SalesItemsFinal_SalesItemsFinalWeightKG")]
            public Nullable<decimal>  SalesItemsFinalWeightKG {get;set;}
            [Column("surfaceId")]
            public int  surfaceId {get;set;}
            /// <summary>
            /// recId is exposed as Id with no Key attribute; under the default naming convention a
            /// property called Id is taken as the key, so renaming this property would drop that
            /// key unless a Key attribute is added.
            /// </summary>
            [Column("recId")]
            public int  Id {get;set;}
    }
}
