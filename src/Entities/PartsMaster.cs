/*
 * Maps one row of publ_PartsMaster, holding a master part's descriptions, margin figures,
 * supplier, duty and tariff text, and weights as flat columns keyed by recId. Like the other publ_
 * entities it has isActive, itemID and surfaceId and implements IPublishedEntity and ISurface, but
 * it has no ParentSurfaceItemId. Each property name matches its [Column] string, so the attribute
 * string decides the binding.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    [Table("publ_PartsMaster")]
    public class PartsMaster : IPublishedEntity, ISurface
    {
        /// <summary>
        /// All alternate part numbers sit in this one text column, while PartsAlternate keeps them
        /// as separate rows. This class does not split the value, and nothing in it keeps the two
        /// in step.
        /// </summary>
        [Column("PartsMaster_PartsMasterAlternates_AlternatePartNumbers")]
        public string PartsMaster_PartsMasterAlternates_AlternatePartNumbers { get; set; }

        /// <summary>
        /// recId is the primary key; itemID below is a separate required value, not used as the
        /// key.
        /// </summary>
        [Key]
        [Column("recId")]
        public int recId { get; set; }

        [Column("isActive")]
        public bool? isActive { get; set; }

        [Column("itemID")]
        public int itemID { get; set; }

        [Column("PartsMaster_PartsMasterDetails_MasterNumber")]
        public string PartsMaster_PartsMasterDetails_MasterNumber { get; set; }

        /// <summary>
        /// The margin and discount fields are nullable decimals with no precision attribute, so a
        /// NULL column reads as null, not 0, and the scale comes from the column or the wider
        /// mapping.
        /// </summary>
        [Column("PartsMaster_PartsMasterDetails_PartsCategoryMargin")]
        public decimal? PartsMaster_PartsMasterDetails_PartsCategoryMargin { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsCategoryMaxCustomerDiscount")]
        public decimal? PartsMaster_PartsMasterDetails_PartsCategoryMaxCustomerDiscount { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsCategoryName")]
        public string PartsMaster_PartsMasterDetails_PartsCategoryName { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription")]
        public string PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterCEPNumber")]
        public string PartsMaster_PartsMasterDetails_PartsMasterCEPNumber { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterClearingDescription")]
        public string PartsMaster_PartsMasterDetails_PartsMasterClearingDescription { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterDefaultDuty")]
        public string PartsMaster_PartsMasterDetails_PartsMasterDefaultDuty { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterDescription")]
        public string PartsMaster_PartsMasterDetails_PartsMasterDescription { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterDimensionalDescription")]
        public string PartsMaster_PartsMasterDetails_PartsMasterDimensionalDescription { get; set; }

        /// <summary>
        /// Images are kept in a single string column that this class does not interpret.
        /// </summary>
        [Column("PartsMaster_PartsMasterImages_PartsMasterImages")]
        public string PartsMaster_PartsMasterImages_PartsMasterImages { get; set; }

        /// <summary>
        /// ItemVetted is int? here but a string on InventoryItem, so moving the value between them
        /// needs explicit conversion in both directions.
        /// </summary>
        [Column("PartsMaster_PartsMasterDetails_PartsMasterItemVetted")]
        public int? PartsMaster_PartsMasterDetails_PartsMasterItemVetted { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterItemVettedBy")]
        public string PartsMaster_PartsMasterDetails_PartsMasterItemVettedBy { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterMachine")]
        public string PartsMaster_PartsMasterDetails_PartsMasterMachine { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterMinorCodeMargin")]
        public decimal? PartsMaster_PartsMasterDetails_PartsMasterMinorCodeMargin { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterPartNumber")]
        public string PartsMaster_PartsMasterDetails_PartsMasterPartNumber { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterPreferredSupplier")]
        public string PartsMaster_PartsMasterDetails_PartsMasterPreferredSupplier { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterSalesMultiples")]
        public string PartsMaster_PartsMasterDetails_PartsMasterSalesMultiples { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterSubCategoryMargin")]
        public decimal? PartsMaster_PartsMasterDetails_PartsMasterSubCategoryMargin { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterTariffHeading")]
        public string PartsMaster_PartsMasterDetails_PartsMasterTariffHeading { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterTopSpendSupplier")]
        public string PartsMaster_PartsMasterDetails_PartsMasterTopSpendSupplier { get; set; }

        /// <summary>
        /// The weights are decimal? here but strings on InventoryItem. The kilogram and pound
        /// values are stored separately, and nothing in this class derives one from the other.
        /// </summary>
        [Column("PartsMaster_PartsMasterDetails_PartsMasterWeightKG")]
        public decimal? PartsMaster_PartsMasterDetails_PartsMasterWeightKG { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsMasterWeightLBS")]
        public decimal? PartsMaster_PartsMasterDetails_PartsMasterWeightLBS { get; set; }

        /// <summary>
        /// The category, subcategory and minor code names are copied text, not references to
        /// another table, so renaming a category elsewhere leaves these values unchanged.
        /// </summary>
        [Column("PartsMaster_PartsMasterDetails_PartsMinorCodeName")]
        public string PartsMaster_PartsMasterDetails_PartsMinorCodeName { get; set; }

        [Column("PartsMaster_PartsMasterDetails_PartsSubCategoryName")]
        public string PartsMaster_PartsMasterDetails_PartsSubCategoryName { get; set; }

        [Column("surfaceId")]
        public int surfaceId { get; set; }
    }
}
