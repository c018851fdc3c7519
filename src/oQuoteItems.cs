/*
 * Keeps one line's pricing, stock location, supplier and classification data as a flat mutable
 * record that can be serialized. Each public property reads and writes its own private field
 * without checks, so cost price, margin and selling price are three independent decimals and
 * changing one never recalculates another. Text fields start as empty strings, numeric ones as
 * zero and the active flag as false. The trailing recId, surfaceId, itemID, ParentSurfaceItemId
 * and isActive members have the same names, types and defaults as those on the other classes in
 * this namespace.
 */
using System;

namespace WELSAVO.Custom
{
    /// <summary>
    /// Because of [Serializable], the private fields here are what runtime serialization writes, by
    /// name, so renaming one affects previously stored data.
    /// </summary>
    [Serializable]
    public class oQuoteItems
    {
        private int _recId;
        public int recId
        {
            get { return _recId; }
            set { _recId = value; }
        }

        /// <summary>
        /// InventoryItemsUniqueNumber is plain text; this class does not enforce uniqueness, so
        /// duplicates across instances are accepted.
        /// </summary>
        private string _QuoteItems_QuoteItems_InventoryItemsUniqueNumber = String.Empty;
        public string QuoteItems_QuoteItems_InventoryItemsUniqueNumber
        {
            get { return _QuoteItems_QuoteItems_InventoryItemsUniqueNumber; }
            set { _QuoteItems_QuoteItems_InventoryItemsUniqueNumber = value; }
        }
        /// <summary>
        /// PartsMasterPartNumber and QuoteItemsPartNumber are separate strings with no link, so
        /// setting one leaves the other unchanged.
        /// </summary>
        private string _QuoteItems_QuoteItems_PartsMasterPartNumber = String.Empty;
        public string QuoteItems_QuoteItems_PartsMasterPartNumber
        {
            get { return _QuoteItems_QuoteItems_PartsMasterPartNumber; }
            set { _QuoteItems_QuoteItems_PartsMasterPartNumber = value; }
        }
        /// <summary>
        /// BinLocation and WarehouseLocation are likewise independent text values, neither
        /// validated against the other.
        /// </summary>
        private string _QuoteItems_QuoteItems_QuoteItemsBinLocation = String.Empty;
        public string QuoteItems_QuoteItems_QuoteItemsBinLocation
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsBinLocation; }
            set { _QuoteItems_QuoteItems_QuoteItemsBinLocation = value; }
        }
        private string _QuoteItems_QuoteItems_QuoteItemsBrand = String.Empty;
        public string QuoteItems_QuoteItems_QuoteItemsBrand
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsBrand; }
            set { _QuoteItems_QuoteItems_QuoteItemsBrand = value; }
        }
        private string _QuoteItems_QuoteItems_QuoteItemsCategory = String.Empty;
        public string QuoteItems_QuoteItems_QuoteItemsCategory
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsCategory; }
            set { _QuoteItems_QuoteItems_QuoteItemsCategory = value; }
        }
        private string _QuoteItems_QuoteItems_QuoteItemsCondition = String.Empty;
        public string QuoteItems_QuoteItems_QuoteItemsCondition
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsCondition; }
            set { _QuoteItems_QuoteItems_QuoteItemsCondition = value; }
        }
        /// <summary>
        /// CostPrice holds just an amount; SupplierCurrency is kept as separate text and nothing
        /// here converts between currencies.
        /// </summary>
        private decimal _QuoteItems_QuoteItems_QuoteItemsCostPrice;
        public decimal QuoteItems_QuoteItems_QuoteItemsCostPrice
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsCostPrice; }
            set { _QuoteItems_QuoteItems_QuoteItemsCostPrice = value; }
        }
        private string _QuoteItems_QuoteItems_QuoteItemsDescription = String.Empty;
        public string QuoteItems_QuoteItems_QuoteItemsDescription
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsDescription; }
            set { _QuoteItems_QuoteItems_QuoteItemsDescription = value; }
        }
        private string _QuoteItems_QuoteItems_QuoteItemsLeadTime = String.Empty;
        public string QuoteItems_QuoteItems_QuoteItemsLeadTime
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsLeadTime; }
            set { _QuoteItems_QuoteItems_QuoteItemsLeadTime = value; }
        }
        /// <summary>
        /// Margin is stored, not derived: with cost 100 and selling price 150 it still reads
        /// whatever was last assigned, 0 on a new instance, rather than 50 or 0.5.
        /// </summary>
        private decimal _QuoteItems_QuoteItems_QuoteItemsMargin;
        public decimal QuoteItems_QuoteItems_QuoteItemsMargin
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsMargin; }
            set { _QuoteItems_QuoteItems_QuoteItemsMargin = value; }
        }
        private string _QuoteItems_QuoteItems_QuoteItemsMinorCode = String.Empty;
        public string QuoteItems_QuoteItems_QuoteItemsMinorCode
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsMinorCode; }
            set { _QuoteItems_QuoteItems_QuoteItemsMinorCode = value; }
        }
        private string _QuoteItems_QuoteItems_QuoteItemsPartNumber = String.Empty;
        public string QuoteItems_QuoteItems_QuoteItemsPartNumber
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsPartNumber; }
            set { _QuoteItems_QuoteItems_QuoteItemsPartNumber = value; }
        }
        /// <summary>
        /// No check keeps QuantitySelected at or below QuantityAvailable, so 5 available and 8
        /// selected is stored as is.
        /// </summary>
        private int _QuoteItems_QuoteItems_QuoteItemsQuantityAvailable;
        public int QuoteItems_QuoteItems_QuoteItemsQuantityAvailable
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsQuantityAvailable; }
            set { _QuoteItems_QuoteItems_QuoteItemsQuantityAvailable = value; }
        }
        private int _QuoteItems_QuoteItems_QuoteItemsQuantitySelected;
        public int QuoteItems_QuoteItems_QuoteItemsQuantitySelected
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsQuantitySelected; }
            set { _QuoteItems_QuoteItems_QuoteItemsQuantitySelected = value; }
        }
        /// <summary>
        /// SellingPrice is not recomputed when CostPrice or Margin changes, and changing it does
        /// not update them either.
        /// </summary>
        private decimal _QuoteItems_QuoteItems_QuoteItemsSellingPrice;
        public decimal QuoteItems_QuoteItems_QuoteItemsSellingPrice
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsSellingPrice; }
            set { _QuoteItems_QuoteItems_QuoteItemsSellingPrice = value; }
        }
        /// <summary>
        /// SequenceNumber and SupplierSequenceNumber are separate ints; neither is kept unique or
        /// contiguous, and nothing here ties one to the other.
        /// </summary>
        private int _QuoteItems_QuoteItems_QuoteItemsSequenceNumber;
        public int QuoteItems_QuoteItems_QuoteItemsSequenceNumber
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsSequenceNumber; }
            set { _QuoteItems_QuoteItems_QuoteItemsSequenceNumber = value; }
        }
        private string _QuoteItems_QuoteItems_QuoteItemsSubcategory = String.Empty;
        public string QuoteItems_QuoteItems_QuoteItemsSubcategory
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsSubcategory; }
            set { _QuoteItems_QuoteItems_QuoteItemsSubcategory = value; }
        }
        /// <summary>
        /// Supplier and SupplierCurrency are free text with no lookup, so any spelling is accepted.
        /// </summary>
        private string _QuoteItems_QuoteItems_QuoteItemsSupplier = String.Empty;
        public string QuoteItems_QuoteItems_QuoteItemsSupplier
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsSupplier; }
            set { _QuoteItems_QuoteItems_QuoteItemsSupplier = value; }
        }
        private string _QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = String.Empty;
        public string QuoteItems_QuoteItems_QuoteItemsSupplierCurrency
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsSupplierCurrency; }
            set { _QuoteItems_QuoteItems_QuoteItemsSupplierCurrency = value; }
        }
        private int _QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber;
        public int QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber; }
            set { _QuoteItems_QuoteItems_QuoteItemsSupplierSequenceNumber = value; }
        }
        private string _QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = String.Empty;
        public string QuoteItems_QuoteItems_QuoteItemsWarehouseLocation
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsWarehouseLocation; }
            set { _QuoteItems_QuoteItems_QuoteItemsWarehouseLocation = value; }
        }
        /// <summary>
        /// WeightKG is a decimal with no unit conversion or lower bound, so negative weights are
        /// accepted.
        /// </summary>
        private decimal _QuoteItems_QuoteItems_QuoteItemsWeightKG;
        public decimal QuoteItems_QuoteItems_QuoteItemsWeightKG
        {
            get { return _QuoteItems_QuoteItems_QuoteItemsWeightKG; }
            set { _QuoteItems_QuoteItems_QuoteItemsWeightKG = value; }
        }

        /// <summary>
        /// surfaceId and itemID default to 0 unchecked, so a never-set id cannot be told apart from
        /// 0.
        /// </summary>
        private int _surfaceId;
        public int surfaceId {
            get { return _surfaceId; }
            set { _surfaceId = value; }
        }

        private int _itemID;
        public int itemID
        {
            get { return _itemID; }
            set { _itemID = value; }
        }
        /// <summary>
        /// The explicit = 0 equals the int default, so removing it would not change behaviour.
        /// </summary>
        private int _ParentSurfaceItemId = 0;
        public int ParentSurfaceItemId
        {
            get { return _ParentSurfaceItemId; }
            set { _ParentSurfaceItemId = value; }
        }
        /// <summary>
        /// isActive starts false, so new instances are inactive until a caller sets it.
        /// </summary>
        private bool _isActive = false;
        public bool isActive {
            get { return _isActive; }
            set { _isActive = value; }
        }
    }
}
