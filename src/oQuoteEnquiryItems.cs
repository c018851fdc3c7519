/*
 * Records a single requested part as a serializable value holder: a part-number string, an int
 * quantity and an int sequence, plus the id fields and active flag shared with the other classes
 * here. Getters and setters only store values; nothing validates the quantity or keeps sequences
 * ordered.
 */
using System;

namespace WELSAVO.Custom
{
    [Serializable]
    public class oQuoteEnquiryItems
    {
        private int _recId;
        public int recId
        {
            get { return _recId; }
            set { _recId = value; }
        }

        private string _QuoteEnquiryItems_QuoteEnquiryItems_PartNumber = String.Empty;
        public string QuoteEnquiryItems_QuoteEnquiryItems_PartNumber
        {
            get { return _QuoteEnquiryItems_QuoteEnquiryItems_PartNumber; }
            set { _QuoteEnquiryItems_QuoteEnquiryItems_PartNumber = value; }
        }
        /// <summary>
        /// Quantity is unchecked, so zero or negative values are stored as given.
        /// </summary>
        private int _QuoteEnquiryItems_QuoteEnquiryItems_Quantity;
        public int QuoteEnquiryItems_QuoteEnquiryItems_Quantity
        {
            get { return _QuoteEnquiryItems_QuoteEnquiryItems_Quantity; }
            set { _QuoteEnquiryItems_QuoteEnquiryItems_Quantity = value; }
        }
        private int _QuoteEnquiryItems_QuoteEnquiryItems_Sequence;
        public int QuoteEnquiryItems_QuoteEnquiryItems_Sequence
        {
            get { return _QuoteEnquiryItems_QuoteEnquiryItems_Sequence; }
            set { _QuoteEnquiryItems_QuoteEnquiryItems_Sequence = value; }
        }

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
        /// ParentSurfaceItemId and the other ids default to 0, which is also what an unset id reads
        /// as.
        /// </summary>
        private int _ParentSurfaceItemId = 0;
        public int ParentSurfaceItemId
        {
            get { return _ParentSurfaceItemId; }
            set { _ParentSurfaceItemId = value; }
        }
        private bool _isActive = false;
        public bool isActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
    }
}
