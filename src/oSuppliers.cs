/*
 * Holds a supplier's contact, lead-time and financial settings as a serializable object whose only
 * id is itemID, with no recId, isActive flag or parent link. Every setting, VAT rate and default
 * discount included, is stored as text starting as String.Empty. Any numeric use therefore needs
 * parsing, and an unset value parses to no number.
 */
using System;

namespace WELSAVO.Custom
{
    /// <summary>
    /// One supplier, the row of publ_Suppliers.
    /// </summary>
    [Serializable]
    public class oSuppliers
    {
        /// <summary>
        /// The only id the object holds; nothing else here identifies the supplier.
        /// </summary>
        private int _itemID;
        public int itemID
        {
            get { return _itemID; }
            set { _itemID = value; }
        }
        private string _SupplierDetails_SupplierDetails_SupplierPrimaryEmail = String.Empty;
        public string SupplierDetails_SupplierDetails_SupplierPrimaryEmail
        {
            get { return _SupplierDetails_SupplierDetails_SupplierPrimaryEmail; }
            set { _SupplierDetails_SupplierDetails_SupplierPrimaryEmail = value; }
        }
        private string _SupplierDetails_SupplierDetails_SupplierTelephone = String.Empty;
        public string SupplierDetails_SupplierDetails_SupplierTelephone
        {
            get { return _SupplierDetails_SupplierDetails_SupplierTelephone; }
            set { _SupplierDetails_SupplierDetails_SupplierTelephone = value; }
        }
        /// <summary>
        /// Free text, so a lead time is not checked or converted here.
        /// </summary>
        private string _SupplierDetails_SupplierDetails_SupplierDefaultLeadtime = String.Empty;
        public string SupplierDetails_SupplierDetails_SupplierDefaultLeadtime
        {
            get { return _SupplierDetails_SupplierDetails_SupplierDefaultLeadtime; }
            set { _SupplierDetails_SupplierDetails_SupplierDefaultLeadtime = value; }
        }
        /// <summary>
        /// A rate such as "15" is stored as that text. Whether it is a percentage or a fraction is
        /// not fixed by this class.
        /// </summary>
        private string _SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRate = String.Empty;
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRate
        {
            get { return _SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRate; }
            set { _SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierVATRate = value; }
        }
        /// <summary>
        /// The currency is free text with no check against a list of codes. The example's
        /// price-list row uses "ZAR".
        /// </summary>
        private string _SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency = String.Empty;
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency
        {
            get { return _SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency; }
            set { _SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierCurrency = value; }
        }
        /// <summary>
        /// The default discount is text like the VAT rate, so it must be parsed before it can
        /// reduce a price.
        /// </summary>
        private string _SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount = String.Empty;
        public string SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount
        {
            get { return _SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount; }
            set { _SupplierFinancialandCreditDetails_SupplierFinancialDetails_SupplierDefaultDiscount = value; }
        }
    }
}
