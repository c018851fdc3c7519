/*
 * Maps one row of the publ_InventoryItems table onto flat properties through data-annotation
 * attributes, so a mapper can read and write it with no logic in the class itself. Every property
 * name repeats its [Column] string exactly, so renaming a property in C# keeps the column binding,
 * while editing the string changes which column is used. Column names join group and field
 * segments with underscores. Fields such as average cost, reorder quantity and the stock totals
 * appear under more than one group as independent columns. The class has no methods, validation or
 * defaults, and its properties must keep satisfying IPublishedEntity and ISurface.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
	/// <summary>
	/// The table name comes from this attribute, not from the class name, so the class can be
	/// renamed without changing which table it reads. A misspelt [Table] or [Column] string still
	/// compiles and is only caught at run time.
	/// </summary>
	[Table("publ_InventoryItems")]
    public class InventoryItem : IPublishedEntity, ISurface
    {
        /// <summary>
        /// The InventoryDetails group starts here. Its average cost is a nullable decimal, so a
        /// NULL column arrives as null rather than 0; lifted C# arithmetic makes 2.5m * null equal
        /// null, so callers must decide how to treat a missing cost.
        /// </summary>
        [Column("InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost")]
        public decimal? InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost { get; set; }
        [Column("InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemDescription")]
        public string InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemDescription { get; set; }
        [Column("InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemPartNumber")]
        public string InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemPartNumber { get; set; }
        [Column("InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemReorderQuantity")]
        public int? InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemReorderQuantity { get; set; }
        /// <summary>
        /// Stock counts are nullable ints. Summing them without a guard nulls the whole result:
        /// available 4 plus committed null gives null, not 4, unless each term is written with ??
        /// 0.
        /// </summary>
        [Column("InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalAvailable")]
        public int? InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalAvailable { get; set; }
        [Column("InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalCommitted")]
        public int? InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalCommitted { get; set; }
        [Column("InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalOnHand")]
        public int? InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalOnHand { get; set; }
        [Column("InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalOnOrder")]
        public int? InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalOnOrder { get; set; }
        /// <summary>
        /// Total value is a stored column, not a derived one: nothing here recomputes it from
        /// on-hand quantity and average cost, so it changes only when the column itself is written.
        /// </summary>
        [Column("InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalValue")]
        public decimal? InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalValue { get; set; }
        /// <summary>
        /// Identifiers such as the unique number are strings, so comparisons are textual: ordinal
        /// ordering puts "10" before "9", and leading zeros count.
        /// </summary>
        [Column("InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemUniqueNumber")]
        public string InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemUniqueNumber { get; set; }
        /// <summary>
        /// The ItemDetails group holds barcode, brand and condition as free text, with no length or
        /// format attribute in this class.
        /// </summary>
        [Column("InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsBarcode")]
        public string InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsBarcode { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsBrand")]
        public string InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsBrand { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsCondition")]
        public string InventoryItemPartDetails_InventoryItemItemDetails_InventoryItemsCondition { get; set; }
        /// <summary>
        /// SlowMoving has three states: true, false, or null when the column is unset. A check of
        /// SlowMoving == true treats null as not slow-moving, while SlowMoving != false treats it
        /// as slow-moving.
        /// </summary>
        [Column("InventoryItemPartDetails_InventoryItemItemDetails_SlowMoving")]
        public bool? InventoryItemPartDetails_InventoryItemItemDetails_SlowMoving { get; set; }
        /// <summary>
        /// The MasterPartDetails group starts here and copies part-master attributes onto the
        /// inventory row as separate columns. Writing the matching fields on PartsMaster does not
        /// change these values through anything in this class.
        /// </summary>
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsAlternatePartNumber { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCategory")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCategory { get; set; }
        /// <summary>
        /// The category and subcategory margins, each with a customer variant, are nullable
        /// decimals with no precision or type attribute here, so their scale comes from the column
        /// or the rest of the mapping.
        /// </summary>
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCategoryCustomerMargin")]
        public decimal? InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCategoryCustomerMargin { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCategoryMargin")]
        public decimal? InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCategoryMargin { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCEPNumber")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsCEPNumber { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsDescription")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsDescription { get; set; }
        /// <summary>
        /// ItemVetted is text here, but PartsMaster maps its vetted field as int?, so copying a
        /// value between them needs an explicit conversion, and parsing fails on non-numeric text.
        /// </summary>
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsItemVetted")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsItemVetted { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsItemVettedBy")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsItemVettedBy { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsMachine")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsMachine { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsMinorCode")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsMinorCode { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsPreferredSupplier")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsPreferredSupplier { get; set; }
        /// <summary>
        /// SalesMultiples is stored as a string, so any arithmetic with it needs parsing first.
        /// </summary>
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSalesMultiples")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSalesMultiples { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSubcategory")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSubcategory { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSubcategoryCustomerMargin")]
        public decimal? InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSubcategoryCustomerMargin { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSubcategoryMargin")]
        public decimal? InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsSubcategoryMargin { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsTopSpendSupplier")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsTopSpendSupplier { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsUniqueNumber { get; set; }
        /// <summary>
        /// The kilogram and pound weights are strings here but decimal? on PartsMaster. They are
        /// held as two independent columns, so no code in this class converts one from the other.
        /// </summary>
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsWeightKG")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsWeightKG { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsWeightLBS")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsWeightLBS { get; set; }
        /// <summary>
        /// The item type is a nullable int with no enum attached in this class; null means the
        /// column is empty.
        /// </summary>
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemType")]
        public int? InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemType { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber")]
        public string InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber { get; set; }
        /// <summary>
        /// The PartDetails group repeats several InventoryDetails fields under its own column
        /// names. The day-based fields are plain ints, stored and read as given with no unit
        /// conversion here.
        /// </summary>
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItem6MonthUsagedays")]
        public int? InventoryItemPartDetails_InventoryItemPartDetails_InventoryItem6MonthUsagedays { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemAverageCost")]
        public decimal? InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemAverageCost { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemLeadTimedays")]
        public int? InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemLeadTimedays { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemReorderQuantity")]
        public int? InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemReorderQuantity { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemReviewCycledays")]
        public int? InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemReviewCycledays { get; set; }
        /// <summary>
        /// Safety stock is decimal? while the quantities beside it are int?. Comparing on-hand 3
        /// with safety stock 2.5m promotes the int to decimal, and assigning a decimal back to an
        /// int needs an explicit cast that truncates 2.5m to 2.
        /// </summary>
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemSafetyStock")]
        public decimal? InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemSafetyStock { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemsBrand")]
        public string InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemsBrand { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemsCondition")]
        public string InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemsCondition { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemsDescription")]
        public string InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemsDescription { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemsUniqueNumber")]
        public string InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemsUniqueNumber { get; set; }
        /// <summary>
        /// These totals are separate columns from the InventoryDetails totals, so writing one set
        /// leaves the other unchanged and readers must pick which group they trust.
        /// </summary>
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemTotalAvailable")]
        public int? InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemTotalAvailable { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemTotalCommitted")]
        public int? InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemTotalCommitted { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemTotalOnHand")]
        public int? InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemTotalOnHand { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemTotalOnOrder")]
        public int? InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemTotalOnOrder { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemTotalValue")]
        public decimal? InventoryItemPartDetails_InventoryItemPartDetails_InventoryItemTotalValue { get; set; }
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_PartsMasterPartNumber")]
        public string InventoryItemPartDetails_InventoryItemPartDetails_PartsMasterPartNumber { get; set; }
        /// <summary>
        /// Supplier is plain text, with no foreign key or navigation property in this class.
        /// </summary>
        [Column("InventoryItemPartDetails_InventoryItemPartDetails_Supplier")]
        public string InventoryItemPartDetails_InventoryItemPartDetails_Supplier { get; set; }
        /// <summary>
        /// Product images are held in one string column, and this class neither splits nor
        /// interprets its contents.
        /// </summary>
        [Column("InventoryItemProductImages_InventoryItemProductImages_ProductImages")]
        public string InventoryItemProductImages_InventoryItemProductImages_ProductImages { get; set; }
        /// <summary>
        /// These two descriptions use the InventoryItems prefix rather than
        /// InventoryItemPartDetails, but they are ordinary columns like the rest; the prefix only
        /// changes the column name.
        /// </summary>
        [Column("InventoryItems_InventoryItemMasterPartDetails_InventoryItemsAdditionalDescription")]
        public string InventoryItems_InventoryItemMasterPartDetails_InventoryItemsAdditionalDescription { get; set; }
        [Column("InventoryItems_InventoryItemMasterPartDetails_InventoryItemsDimensionalDescription")]
        public string InventoryItems_InventoryItemMasterPartDetails_InventoryItemsDimensionalDescription { get; set; }
        /// <summary>
        /// Because isActive is nullable, a filter of isActive == true leaves out rows where the
        /// column is NULL as well as rows where it is false.
        /// </summary>
        [Column("isActive")]
        public bool? isActive { get; set; }
        /// <summary>
        /// itemID is a non-nullable int and is not the key. It is 0 on a new instance until
        /// assigned, and a NULL in the column cannot be loaded into it.
        /// </summary>
        [Column("itemID")]
        public int itemID { get; set; }
        /// <summary>
        /// ParentSurfaceItemId is a bare nullable int with no navigation or ForeignKey attribute
        /// here, so loading a parent takes a separate query on this value; null means no parent is
        /// recorded.
        /// </summary>
        [Column("ParentSurfaceItemId")]
        public int? ParentSurfaceItemId { get; set; }
        /// <summary>
        /// recId, not itemID, is the primary key, so key lookups and identity tracking go through
        /// it.
        /// </summary>
        [Key]
        [Column("recId")]
		public int recId { get; set; }
        /// <summary>
        /// surfaceId is a required int that is 0 on a new instance, and that 0 is what gets written
        /// unless code sets the field.
        /// </summary>
        [Column("surfaceId")]
		public int surfaceId { get; set; }
	}
}
