/*
 * Holds one row of item data as a mutable record that can be serialized. It mixes text
 * descriptors, decimal money and weight values, int counts and a selection flag with an
 * id-and-active block shared by the other classes in this namespace. Every property is a bare
 * get/set over its own private field, so nothing is validated, converted or derived from another
 * value. Strings start empty, numbers at zero and flags false, so a new instance can be read
 * before any setter runs.
 */
using System;

namespace WELSAVO.Custom
{
    /// <summary>
    /// With [Serializable], runtime serialization writes the private backing fields by name, so
    /// renaming an underscore field changes the serialized form and can stop earlier stored data
    /// from loading.
    /// </summary>
    [Serializable]
    public class oQuoteBuyoutItems
    {
        /// <summary>
        /// recId has no initializer and reads 0 until set; this class neither assigns it nor checks
        /// it for uniqueness.
        /// </summary>
        private int _recId;
        public int recId
        {
            get { return _recId; }
            set { _recId = value; }
        }

        /// <summary>
        /// Starting at String.Empty means a new instance returns an empty string, not null, but the
        /// setter stores null if handed null, so readers still cannot assume a non-null value.
        /// </summary>
        private string _QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = String.Empty;
        public string QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_PartsMasterPartNumber = value; }
        }
        private string _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = String.Empty;
        public string QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsBrand = value; }
        }
        private string _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = String.Empty;
        public string QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCondition = value; }
        }
        /// <summary>
        /// The Forex and ZAR costs are independent decimals: setting one never converts or updates
        /// the other, so code that changes one must also set the other if both are to agree.
        /// </summary>
        private decimal _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex;
        public decimal QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceForex = value; }
        }
        private decimal _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR;
        public decimal QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsCostPriceZAR = value; }
        }
        private string _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = String.Empty;
        public string QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDescription = value; }
        }
        /// <summary>
        /// Discount takes any decimal, including negatives or values over 100, and this class never
        /// applies it to either cost or to the total.
        /// </summary>
        private decimal _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount;
        public decimal QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDiscount = value; }
        }
        /// <summary>
        /// DutyCost and FreightCost are kept apart and never summed here.
        /// </summary>
        private decimal _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost;
        public decimal QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsDutyCost = value; }
        }
        private decimal _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost;
        public decimal QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsFreightCost = value; }
        }
        private string _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = String.Empty;
        public string QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsLeadtime = value; }
        }
        private string _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = String.Empty;
        public string QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsPartNumber = value; }
        }
        /// <summary>
        /// QuantityAvailable and QuantityRequired are not checked against each other, so required 8
        /// with available 5, or a negative count, is stored exactly as given.
        /// </summary>
        private int _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable;
        public int QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityAvailable = value; }
        }
        private int _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired;
        public int QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsQuantityRequired = value; }
        }
        /// <summary>
        /// Selected starts false and is independent of isActive; setting one does not change the
        /// other.
        /// </summary>
        private bool _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected;
        public bool QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSelected = value; }
        }
        /// <summary>
        /// Sequence is not kept unique or contiguous here; any order among instances comes from the
        /// values callers assign.
        /// </summary>
        private int _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence;
        public int QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsSequence = value; }
        }
        /// <summary>
        /// TotalCost is stored, not calculated: nothing here derives it from the cost, discount,
        /// duty or freight fields, so after any of those change the total keeps its old value until
        /// it is set again.
        /// </summary>
        private decimal _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost;
        public decimal QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsTotalCost = value; }
        }
        private decimal _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG;
        public decimal QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG
        {
            get { return _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG; }
            set { _QuoteBuyoutItems_QuoteBuyoutItems_QuoteBuyoutItemsWeightKG = value; }
        }

        /// <summary>
        /// surfaceId and itemID default to 0 with no check, so an id that was never set cannot be
        /// told apart from one set to 0.
        /// </summary>
        private int _surfaceId;
        public int surfaceId
        {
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
        /// The = 0 initializer repeats the default int value, so a parent that was never assigned
        /// also reads as 0.
        /// </summary>
        private int _ParentSurfaceItemId = 0;
        public int ParentSurfaceItemId
        {
            get { return _ParentSurfaceItemId; }
            set { _ParentSurfaceItemId = value; }
        }
        /// <summary>
        /// isActive starts false, so a new instance counts as inactive until a caller sets it; no
        /// member here changes it on its own.
        /// </summary>
        private bool _isActive = false;
        public bool isActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
    }
}
