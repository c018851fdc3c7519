/*
 * Holds one quote request line as a serializable in-memory object. Each public property reads and
 * writes a private field with no checks, conversion or side effects. Nothing links the values to
 * each other, so callers must set every field themselves. For example, setting QuantityRequired to
 * 10 and QuantitySelected to 4 leaves QuantityOutstanding at whatever it last held, which is 0 on
 * a new instance.
 */
using System;
using System.Data.SqlClient;

namespace WELSAVO.Custom
{
	/// <summary>
	/// Serializable makes field-based serializers write the private backing fields, so renaming or
	/// retyping a field changes the serialized form and can stop previously stored data from
	/// reading back.
	/// </summary>
	[Serializable()]
public class oQuoteRequestItems
{
    #region Variables

        /// <summary>
        /// No constructor is declared, so value-type fields start at their defaults (false, 0, 0m);
        /// a new item reports isActive false and recId 0.
        /// </summary>
        private bool _isActive;
        
        
        private int _itemID;
        
        
        /// <summary>
        /// ParentSurfaceItemId is a plain int that reads 0 when unset; nothing here validates it.
        /// </summary>
        private int _ParentSurfaceItemId;
        
        
        /// <summary>
        /// String fields start as string.Empty, so getters on a fresh instance return an empty
        /// string, not null. A setter can still store null, because none of them checks.
        /// </summary>
        private string _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsAdditionalDescription = string.Empty;
        
        
        private string _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription = string.Empty;
        
        
        /// <summary>
        /// No ordering rule is enforced here on ItemSequence; duplicates and negatives are stored
        /// as given.
        /// </summary>
        private int _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence;
        
        
        private string _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = string.Empty;
        
        
        private string _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = string.Empty;
        
        
        /// <summary>
        /// The three quantity fields are ints, so fractional quantities cannot be held; WeightKG,
        /// by contrast, is a decimal.
        /// </summary>
        private int _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding;
        
        
        private int _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired;
        
        
        private int _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected;
        
        
        private decimal _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG;
        
        
        private int _recId;
        
        
        /// <summary>
        /// surfaceId and itemID are independent ints, and the class keeps no relation between them.
        /// </summary>
        private int _surfaceId;

    #endregion

    #region Properties

    public bool isActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            _isActive = value;
        }
    }
    public int itemID
    {
        get
        {
            return _itemID;
        }
        set
        {
            _itemID = value;
        }
    }
    public int ParentSurfaceItemId
    {
        get
        {
            return _ParentSurfaceItemId;
        }
        set
        {
            _ParentSurfaceItemId = value;
        }
    }
    /// <summary>
    /// Each property name is its field name without the underscore. When renaming, the property
    /// name is the public member and the field name is what field-based serialization stores, so
    /// treat them as two separate changes.
    /// </summary>
    public string QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsAdditionalDescription
    {
        get
        {
            return _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsAdditionalDescription;
        }
        set
        {
            _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsAdditionalDescription = value;
        }
    }
    public string QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription
    {
        get
        {
            return _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription;
        }
        set
        {
            _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription = value;
        }
    }
    public int QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence
    {
        get
        {
            return _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence;
        }
        set
        {
            _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence = value;
        }
    }
    public string QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber
    {
        get
        {
            return _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber;
        }
        set
        {
            _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber = value;
        }
    }
    public string QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber
    {
        get
        {
            return _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber;
        }
        set
        {
            _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber = value;
        }
    }
    public int QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding
    {
        get
        {
            return _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding;
        }
        set
        {
            _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityOutstanding = value;
        }
    }
    public int QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired
    {
        get
        {
            return _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired;
        }
        set
        {
            _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired = value;
        }
    }
    public int QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected
    {
        get
        {
            return _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected;
        }
        set
        {
            _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantitySelected = value;
        }
    }
    public decimal QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG
    {
        get
        {
            return _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG;
        }
        set
        {
            _QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsWeightKG = value;
        }
    }
    public int recId
    {
        get
        {
            return _recId;
        }
        set
        {
            _recId = value;
        }
    }
    public int surfaceId
    {
        get
        {
            return _surfaceId;
        }
        set
        {
            _surfaceId = value;
        }
    }
    #endregion
}
}
