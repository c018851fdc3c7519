/*
 * Holds a supplier's trading name and its freight value as two text properties that start as empty
 * strings; unlike the other row classes here, it carries no recId or itemID.
 */
using System;

namespace WELSAVO.Custom
{
    /// <summary>
    /// The freight percentage of a supplier, the row of qt_FreightManagement.
    /// </summary>
    [Serializable]
    public class oFreightManagement
    {
        /// <summary>
        /// The freight value is text, so a caller must parse it before using it in a price. The
        /// empty start value parses to no number.
        /// </summary>
        private string _FreightManagement_FreightManagement_Freight = String.Empty;
        public string FreightManagement_FreightManagement_Freight
        {
            get { return _FreightManagement_FreightManagement_Freight; }
            set { _FreightManagement_FreightManagement_Freight = value; }
        }

        private string _FreightManagement_FreightManagement_SupplierTradingName = String.Empty;
        public string FreightManagement_FreightManagement_SupplierTradingName
        {
            get { return _FreightManagement_FreightManagement_SupplierTradingName; }
            set { _FreightManagement_FreightManagement_SupplierTradingName = value; }
        }
    }
}
