/*
 * Carries one supplier's terms and contact details as a mutable record that can be serialized.
 * Contact, currency, notes and defaults are text, duty, exchange, freight and VAT rates are
 * decimals, and quote type and status are ints, followed by the same id-and-active block as the
 * item classes. Properties only store and return values, so the class never applies a rate to a
 * price; any such calculation has to happen in code that reads these fields.
 */
using System;

namespace WELSAVO.Custom
{
    /// <summary>
    /// [Serializable] makes the private field names part of the serialized form, so they need to
    /// stay stable wherever stored instances must still load.
    /// </summary>
    [Serializable]
    public class oQuoteBuyoutSuppliers
    {
        /// <summary>
        /// recId reads 0 until set and is not checked for uniqueness.
        /// </summary>
        private int _recId;
        public int recId
        {
            get { return _recId; }
            set { _recId = value; }
        }

        /// <summary>
        /// QuoteType is a bare int with no enum or range check, so any integer, negatives included,
        /// is accepted, and this class gives no meaning to particular values.
        /// </summary>
        private int _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType;
        public int QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutQuoteType = value; }
        }
        private string _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson = String.Empty;
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierContactPerson = value; }
        }
        private string _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency = String.Empty;
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierCurrency = value; }
        }
        /// <summary>
        /// DefaultDiscount is text, unlike the decimal rates below; any numeric use must parse it
        /// and cope with the empty-string default or non-numeric input.
        /// </summary>
        private string _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount = String.Empty;
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultDiscount = value; }
        }
        /// <summary>
        /// DefaultLeadtime is also free text with no format enforced.
        /// </summary>
        private string _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime = String.Empty;
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDefaultLeadtime = value; }
        }
        private decimal _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty;
        public decimal QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierDuty = value; }
        }
        /// <summary>
        /// Email and telephone values are stored without any format check.
        /// </summary>
        private string _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierEmail = String.Empty;
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierEmail
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierEmail; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierEmail = value; }
        }
        /// <summary>
        /// ExchangeRate reads 0 until set; since decimal division by zero throws
        /// DivideByZeroException, a rate taken from a fresh instance cannot serve as a divisor.
        /// </summary>
        private decimal _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate;
        public decimal QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierExchangeRate = value; }
        }
        private decimal _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight;
        public decimal QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierFreight = value; }
        }
        private string _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierNotes = String.Empty;
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierNotes
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierNotes; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierNotes = value; }
        }
        /// <summary>
        /// Status, like QuoteType, is an unchecked int starting at 0.
        /// </summary>
        private int _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus;
        public int QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierStatus = value; }
        }
        private string _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierTelephone = String.Empty;
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierTelephone
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierTelephone; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierTelephone = value; }
        }
        /// <summary>
        /// VATRate is stored as given; whether it holds a fraction such as 0.15 or a percentage
        /// such as 15 is not fixed by this class, which never reads it.
        /// </summary>
        private decimal _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierVATRate;
        public decimal QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierVATRate
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierVATRate; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_QuoteBuyoutSupplierVATRate = value; }
        }
        private string _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName = String.Empty;
        public string QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName
        {
            get { return _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName; }
            set { _QuoteBuyoutSuppliers_QuoteBuyoutSuppliers_SupplierTradingName = value; }
        }

        /// <summary>
        /// The surfaceId, itemID and ParentSurfaceItemId ints all default to 0 with no check, so an
        /// unset id reads the same as an id of 0.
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
        private int _ParentSurfaceItemId = 0;
        public int ParentSurfaceItemId
        {
            get { return _ParentSurfaceItemId; }
            set { _ParentSurfaceItemId = value; }
        }
        /// <summary>
        /// isActive starts false and changes only through its setter.
        /// </summary>
        private bool _isActive = false;
        public bool isActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
    }
}
