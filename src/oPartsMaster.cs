/*
 * Holds one parts-master part as a serializable object of plain get/set properties over private
 * fields. recId, itemID, surfaceId and isActive identify the row; unlike the alternate and
 * quote-line classes, it has no ParentSurfaceItemId. Alternates appear both as one text field here
 * and as separate oPartsAlternates objects, which carry a PartsMasterPartNumber field of their
 * own. Strings start as String.Empty and numbers as 0, and no property checks or converts its
 * value.
 */
using System;

namespace WELSAVO.Custom
{
    /// <summary>
    /// One part of the parts master, the row of publ_PartsMaster.
    /// </summary>
    [Serializable]
    public class oPartsMaster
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
        /// Starts false in a new instance, so a part must be marked active explicitly to pass
        /// filters on isActive being true.
        /// </summary>
        private bool _isActive;
        public bool isActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
        /// <summary>
        /// All alternate numbers of the part share this one string. Its separator is not fixed
        /// here, and nothing keeps it in step with oPartsAlternates objects.
        /// </summary>
        private string _PartsMaster_PartsMasterAlternates_AlternatePartNumbers = String.Empty;
        public string PartsMaster_PartsMasterAlternates_AlternatePartNumbers
        {
            get { return _PartsMaster_PartsMasterAlternates_AlternatePartNumbers; }
            set { _PartsMaster_PartsMasterAlternates_AlternatePartNumbers = value; }
        }
        /// <summary>
        /// Separate from the main description below; either may be empty while the other is filled.
        /// </summary>
        private string _PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription = String.Empty;
        public string PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription
        {
            get { return _PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription; }
            set { _PartsMaster_PartsMasterDetails_PartsMasterAdditionalDescription = value; }
        }
        private string _PartsMaster_PartsMasterDetails_PartsMasterCEPNumber = String.Empty;
        public string PartsMaster_PartsMasterDetails_PartsMasterCEPNumber
        {
            get { return _PartsMaster_PartsMasterDetails_PartsMasterCEPNumber; }
            set { _PartsMaster_PartsMasterDetails_PartsMasterCEPNumber = value; }
        }
        private string _PartsMaster_PartsMasterDetails_PartsMasterSYDAVANNumber = String.Empty;
        public string PartsMaster_PartsMasterDetails_PartsMasterSYDAVANNumber
        {
            get { return _PartsMaster_PartsMasterDetails_PartsMasterSYDAVANNumber; }
            set { _PartsMaster_PartsMasterDetails_PartsMasterSYDAVANNumber = value; }
        }
        private string _PartsMaster_PartsMasterDetails_PartsMasterDescription = String.Empty;
        public string PartsMaster_PartsMasterDetails_PartsMasterDescription
        {
            get { return _PartsMaster_PartsMasterDetails_PartsMasterDescription; }
            set { _PartsMaster_PartsMasterDetails_PartsMasterDescription = value; }
        }
        /// <summary>
        /// An int rather than a bool. It holds 0 until set, and nothing here limits which values it
        /// takes.
        /// </summary>
        private int _PartsMaster_PartsMasterDetails_PartsMasterItemVetted;
        public int PartsMaster_PartsMasterDetails_PartsMasterItemVetted
        {
            get { return _PartsMaster_PartsMasterDetails_PartsMasterItemVetted; }
            set { _PartsMaster_PartsMasterDetails_PartsMasterItemVetted = value; }
        }
        /// <summary>
        /// Part number and master number are independent. The example seeds both as 1R-0750, but
        /// nothing here fills one from the other or keeps them equal.
        /// </summary>
        private string _PartsMaster_PartsMasterDetails_PartsMasterPartNumber = String.Empty;
        public string PartsMaster_PartsMasterDetails_PartsMasterPartNumber
        {
            get { return _PartsMaster_PartsMasterDetails_PartsMasterPartNumber; }
            set { _PartsMaster_PartsMasterDetails_PartsMasterPartNumber = value; }
        }
        private string _PartsMaster_PartsMasterDetails_MasterNumber = String.Empty;
        public string PartsMaster_PartsMasterDetails_MasterNumber
        {
            get { return _PartsMaster_PartsMasterDetails_MasterNumber; }
            set { _PartsMaster_PartsMasterDetails_MasterNumber = value; }
        }
        /// <summary>
        /// The kilogram and pound weights are separate values with no conversion between them.
        /// Setting WeightKG to 0.8 leaves WeightLBS at 0 until a caller sets it too.
        /// </summary>
        private decimal _PartsMaster_PartsMasterDetails_PartsMasterWeightKG;
        public decimal PartsMaster_PartsMasterDetails_PartsMasterWeightKG
        {
            get { return _PartsMaster_PartsMasterDetails_PartsMasterWeightKG; }
            set { _PartsMaster_PartsMasterDetails_PartsMasterWeightKG = value; }
        }
        private decimal _PartsMaster_PartsMasterDetails_PartsMasterWeightLBS;
        public decimal PartsMaster_PartsMasterDetails_PartsMasterWeightLBS
        {
            get { return _PartsMaster_PartsMasterDetails_PartsMasterWeightLBS; }
            set { _PartsMaster_PartsMasterDetails_PartsMasterWeightLBS = value; }
        }
    }
}
