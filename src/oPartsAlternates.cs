/*
 * Carries one alternate part number beside the parts-master, CEP and SYDAVAN numbers it relates
 * to, as a serializable object of plain get/set properties over private fields. Three integer ids
 * and an active flag identify the row, and ParentSurfaceItemId ties it to its owning row. No
 * property checks its value, and every string starts as String.Empty, so reads give null only
 * after a caller assigns null.
 */
using System;

namespace WELSAVO.Custom
{
    /// <summary>
    /// One alternate part number of a parts master part, the row of publ_PartsAlternates.
    /// </summary>
    [Serializable]
    public class oPartsAlternates
    {
        /// <summary>
        /// recId and itemID are separate ids. The example program identifies a quote by itemID, not
        /// recId.
        /// </summary>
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
        /// A new instance starts inactive, and the example's queries keep only rows whose flag is
        /// true. A row whose flag stays false is skipped by such filters.
        /// </summary>
        private bool _isActive;
        public bool isActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
        /// <summary>
        /// The itemID of the owning row. The example program follows this same link from a quote to
        /// its request lines.
        /// </summary>
        private int _ParentSurfaceItemId;
        public int ParentSurfaceItemId
        {
            get { return _ParentSurfaceItemId; }
            set { _ParentSurfaceItemId = value; }
        }
        private string _PartsAlternates_PartsAlternates_PartsMasterCEPNumber = String.Empty;
        public string PartsAlternates_PartsAlternates_PartsMasterCEPNumber
        {
            get { return _PartsAlternates_PartsAlternates_PartsMasterCEPNumber; }
            set { _PartsAlternates_PartsAlternates_PartsMasterCEPNumber = value; }
        }
        private string _PartsAlternates_PartsAlternates_PartsMasterSYDAVANNumber = String.Empty;
        public string PartsAlternates_PartsAlternates_PartsMasterSYDAVANNumber
        {
            get { return _PartsAlternates_PartsAlternates_PartsMasterSYDAVANNumber; }
            set { _PartsAlternates_PartsAlternates_PartsMasterSYDAVANNumber = value; }
        }
        /// <summary>
        /// The alternate number is kept apart from the master part number below, and nothing here
        /// stops the two from being equal.
        /// </summary>
        private string _PartsAlternates_PartsAlternates_AlternatePartNumber = String.Empty;
        public string PartsAlternates_PartsAlternates_AlternatePartNumber
        {
            get { return _PartsAlternates_PartsAlternates_AlternatePartNumber; }
            set { _PartsAlternates_PartsAlternates_AlternatePartNumber = value; }
        }
        private string _PartsAlternates_PartsAlternates_PartsMasterPartNumber = String.Empty;
        public string PartsAlternates_PartsAlternates_PartsMasterPartNumber
        {
            get { return _PartsAlternates_PartsAlternates_PartsMasterPartNumber; }
            set { _PartsAlternates_PartsAlternates_PartsMasterPartNumber = value; }
        }
    }
}
