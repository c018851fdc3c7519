/*
 * Carries one final quote line as a serializable object of plain get/set properties over private
 * fields, with no checks and no derived values. Three integer ids and the isActive flag identify
 * the row, ParentSurfaceItemId ties it to its owning row, and QuoteItemsLink holds a further
 * integer link. The other properties describe the part, its quantities, weight and ZAR prices, and
 * a sequence number. Strings start as String.Empty and numbers as 0, so an unfilled line reads as
 * empty text and zero amounts, and isActive starts false.
 */
using System;

namespace WELSAVO.Custom
{
    /// <summary>
    /// One final line of a quote, the row of publ_QuoteItemsFinal.
    /// </summary>
    [Serializable]
    public class oQuoteItemsFinal
    {
        private int _recId;
        public int recId
        {
            get { return _recId; }
            set { _recId = value; }
        }
        private int _itemID;
        public int itemID
        {
            get { return _itemID; }
            set { _itemID = value; }
        }
        private int _surfaceId;
        public int surfaceId
        {
            get { return _surfaceId; }
            set { _surfaceId = value; }
        }
        /// <summary>
        /// A new line starts inactive, and the example's queries keep only rows whose isActive is
        /// true. A line whose flag stays false is skipped by such filters.
        /// </summary>
        private bool _isActive;
        public bool isActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
        /// <summary>
        /// The link to the owning row. The example program finds a quote's request and option lines
        /// by matching this field to the quote's itemID.
        /// </summary>
        private int _ParentSurfaceItemId;
        public int ParentSurfaceItemId
        {
            get { return _ParentSurfaceItemId; }
            set { _ParentSurfaceItemId = value; }
        }
        private string _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalAdditionalDescription = String.Empty;
        public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalAdditionalDescription
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalAdditionalDescription; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalAdditionalDescription = value; }
        }
        private string _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalBrand = String.Empty;
        public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalBrand
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalBrand; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalBrand = value; }
        }
        private string _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCategory = String.Empty;
        public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCategory
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCategory; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCategory = value; }
        }
        private string _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCondition = String.Empty;
        public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCondition
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCondition; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalCondition = value; }
        }
        private string _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDescription = String.Empty;
        public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDescription
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDescription; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDescription = value; }
        }
        private string _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDimensionalDescription = String.Empty;
        public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDimensionalDescription
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDimensionalDescription; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalDimensionalDescription = value; }
        }
        /// <summary>
        /// Lead time is free text rather than a number of days, so nothing here sorts or sums it.
        /// </summary>
        private string _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalLeadTime = String.Empty;
        public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalLeadTime
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalLeadTime; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalLeadTime = value; }
        }
        /// <summary>
        /// Kept apart from the part number below. The example seeds a parts-master row where both
        /// numbers are 1R-0750, but nothing here keeps them equal or fills one from the other.
        /// </summary>
        private string _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMasterPartNumber = String.Empty;
        public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMasterPartNumber
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMasterPartNumber; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMasterPartNumber = value; }
        }
        private string _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMinorCode = String.Empty;
        public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMinorCode
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMinorCode; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalMinorCode = value; }
        }
        private string _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalPartNumber = String.Empty;
        public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalPartNumber
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalPartNumber; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalPartNumber = value; }
        }
        /// <summary>
        /// Available and required quantities are independent ints that nothing here compares. A
        /// line may therefore require 4 while showing 0 available.
        /// </summary>
        private int _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityAvailable;
        public int QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityAvailable
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityAvailable; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityAvailable = value; }
        }
        private int _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityRequired;
        public int QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityRequired
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityRequired; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalQuantityRequired = value; }
        }
        /// <summary>
        /// Nothing here assigns the sequence number or checks it for duplicates. If two lines share
        /// a number, ordering by it leaves their relative order to the query.
        /// </summary>
        private int _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSequenceNumber;
        public int QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSequenceNumber
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSequenceNumber; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSequenceNumber = value; }
        }
        private string _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSubCategory = String.Empty;
        public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSubCategory
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSubCategory; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalSubCategory = value; }
        }
        /// <summary>
        /// The total is not derived from the unit price and quantity. Setting a unit price of 45
        /// and a required quantity of 10 leaves the total at 0 until a caller sets it, for example
        /// to 450.
        /// </summary>
        private decimal _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalTotalPriceZAR;
        public decimal QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalTotalPriceZAR
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalTotalPriceZAR; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalTotalPriceZAR = value; }
        }
        /// <summary>
        /// Text that starts empty; nothing in this class makes it unique across lines.
        /// </summary>
        private string _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUniqueNumber = String.Empty;
        public string QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUniqueNumber
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUniqueNumber; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUniqueNumber = value; }
        }
        private decimal _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUnitPriceZAR;
        public decimal QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUnitPriceZAR
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUnitPriceZAR; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalUnitPriceZAR = value; }
        }
        /// <summary>
        /// Only a kilogram weight is kept per line; there is no pound field as in oPartsMaster.
        /// </summary>
        private decimal _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalWeightKG;
        public decimal QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalWeightKG
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalWeightKG; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsFinalWeightKG = value; }
        }
        /// <summary>
        /// An int, so an unset link reads as 0 rather than null.
        /// </summary>
        private int _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsLink;
        public int QuoteItemsFinal_QuoteItemsFinal_QuoteItemsLink
        {
            get { return _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsLink; }
            set { _QuoteItemsFinal_QuoteItemsFinal_QuoteItemsLink = value; }
        }
    }
}
