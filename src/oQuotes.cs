/*
 * Holds the values of one quote as a serializable in-memory object; every public property simply
 * reads or writes its private backing field, with no validation, conversion or events. The
 * prefixes group the values into None_QuoteInformation, QuoteCustomerDetails, QuoteEnquiryItems,
 * QuoteFinal, QuoteInformation and QuoteItems sets, but no code joins them. Values that look
 * derived, such as totals and VAT, are only what a caller last stored. recId, itemID and surfaceId
 * have the same shape as on oQuoteRequestItems, though nothing here links the two classes.
 */
using System;
using System.Data.SqlClient;

namespace WELSAVO.Custom
{
	/// <summary>
	/// Serializable lets field-based serializers persist every private field below, including the
	/// decimal totals. Adding, renaming or retyping a field changes what they write.
	/// </summary>
	[Serializable()]
public class oQuotes
{
    #region Variables

        /// <summary>
        /// No constructor is declared, so isActive starts false and itemID 0; a freshly created
        /// quote cannot be told apart from one explicitly set to those values.
        /// </summary>
        private bool _isActive;
        
        
        private int _itemID;
        
        
        /// <summary>
        /// None_QuoteInformation_ContactName is a separate field from QuoteInformation_ContactName.
        /// Writing one leaves the other unchanged, so both must be set when they are meant to
        /// agree.
        /// </summary>
        private string _None_QuoteInformation_ContactName = string.Empty;
        
        
        /// <summary>
        /// The same split applies to the trading name, and the customer-details group adds a third
        /// copy in CustomerTradingNameCopy; none of them is filled from another.
        /// </summary>
        private string _None_QuoteInformation_CustomerTradingName = string.Empty;
        
        
        /// <summary>
        /// QuoteDate is a non-nullable DateTime defaulting to DateTime.MinValue, so callers test
        /// for MinValue, not null, to detect an unset date.
        /// </summary>
        private DateTime _None_QuoteInformation_QuoteDate = DateTime.MinValue;
        
        
        /// <summary>
        /// QuoteLastUpdated is a string rather than a DateTime, so no date parsing or formatting
        /// happens here; any text, including an empty string, is stored as is.
        /// </summary>
        private string _None_QuoteInformation_QuoteLastUpdated = string.Empty;
        
        
        /// <summary>
        /// QuoteStatus is an int defaulting to 0; the class defines no set of allowed values and
        /// accepts any int.
        /// </summary>
        private int _None_QuoteInformation_QuoteStatus;
        
        
        /// <summary>
        /// QuoteUpdatedBy is text, unlike the numeric updateUserId on Sale, and nothing converts
        /// between the two.
        /// </summary>
        private string _None_QuoteInformation_QuoteUpdatedBy = string.Empty;
        
        
        private string _QuoteCustomerDetails_QuoteCustomerDetails_ContactNameCopy = string.Empty;
        
        
        /// <summary>
        /// CustomerCode is a string, so leading zeros and mixed characters are kept exactly; an
        /// empty string is the unset value.
        /// </summary>
        private string _QuoteCustomerDetails_QuoteCustomerDetails_CustomerCode = string.Empty;
        
        
        /// <summary>
        /// CustomerCurrency is plain text with no check against any list of currencies.
        /// </summary>
        private string _QuoteCustomerDetails_QuoteCustomerDetails_CustomerCurrency = string.Empty;
        
        
        /// <summary>
        /// CustomerIsParent holds a flag as a string, so callers must compare or parse text. The
        /// empty-string default is neither true nor false to bool.Parse, which throws on it.
        /// </summary>
        private string _QuoteCustomerDetails_QuoteCustomerDetails_CustomerIsParent = string.Empty;
        
        
        private string _QuoteCustomerDetails_QuoteCustomerDetails_CustomerLegalEntity = string.Empty;
        
        
        /// <summary>
        /// CustomerParentCompany is filled independently of CustomerIsParent; the class accepts a
        /// parent company alongside any flag text.
        /// </summary>
        private string _QuoteCustomerDetails_QuoteCustomerDetails_CustomerParentCompany = string.Empty;
        
        
        /// <summary>
        /// The physical and postal addresses are single strings, so any line structure lives in the
        /// text itself.
        /// </summary>
        private string _QuoteCustomerDetails_QuoteCustomerDetails_CustomerPhysicalAddress = string.Empty;
        
        
        private string _QuoteCustomerDetails_QuoteCustomerDetails_CustomerPostalAddress = string.Empty;
        
        
        private string _QuoteCustomerDetails_QuoteCustomerDetails_CustomerTradingNameCopy = string.Empty;
        
        
        /// <summary>
        /// CustomerType is text rather than an int code, so comparisons against it are string
        /// comparisons, and those are case-sensitive with ==.
        /// </summary>
        private string _QuoteCustomerDetails_QuoteCustomerDetails_CustomerType = string.Empty;
        
        
        /// <summary>
        /// CustomerVATNumber is text, and no format or checksum is applied here.
        /// </summary>
        private string _QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATNumber = string.Empty;
        
        
        /// <summary>
        /// CustomerVATRate is a string while the VAT amounts are decimals, so any arithmetic with
        /// it needs a parse first. decimal.Parse("15") yields 15m, while the empty-string default
        /// makes decimal.Parse throw a FormatException, and the current culture decides which
        /// decimal separator is accepted.
        /// </summary>
        private string _QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATRate = string.Empty;
        
        
        /// <summary>
        /// QuoteContactEmail is stored as given, with no address validation.
        /// </summary>
        private string _QuoteCustomerDetails_QuoteCustomerDetails_QuoteContactEmail = string.Empty;
        
        
        /// <summary>
        /// DefaultDiscount and the DefaultMargin below are also strings, so they follow the same
        /// parse-before-use rule as the VAT rate.
        /// </summary>
        private string _QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultDiscount = string.Empty;
        
        
        private string _QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultMargin = string.Empty;
        
        
        /// <summary>
        /// The mobile and telephone numbers are text, which keeps leading zeros and a leading plus
        /// sign intact.
        /// </summary>
        private string _QuoteCustomerDetails_QuoteCustomerDetails_QuoteMobileNumber = string.Empty;
        
        
        private string _QuoteCustomerDetails_QuoteCustomerDetails_QuoteTelephoneNumber = string.Empty;
        
        
        /// <summary>
        /// QuoteRequestItemsUploadList is a single string; the class neither splits it nor connects
        /// it to oQuoteRequestItems objects.
        /// </summary>
        private string _QuoteEnquiryItems_QuoteEnquiryItems_QuoteRequestItemsUploadList = string.Empty;
        
        
        /// <summary>
        /// FinaliseQuote and Refresh are strings, not bools or methods. Assigning them runs
        /// nothing, and their meaning depends on the text callers store.
        /// </summary>
        private string _QuoteFinal_QuoteFinalItems_QuoteFinalItemsFinaliseQuote = string.Empty;
        
        
        /// <summary>
        /// The QuoteFinal notes are separate from QuoteItems_QuoteItems_QuoteItemsNotes, and each
        /// holds its own text.
        /// </summary>
        private string _QuoteFinal_QuoteFinalItems_QuoteFinalItemsNotes = string.Empty;
        
        
        private string _QuoteFinal_QuoteFinalItems_QuoteFinalItemsRefresh = string.Empty;
        
        
        /// <summary>
        /// The QuoteFinal decimals are independent of each other. Setting SubtotalexclVAT to 100
        /// and VAT to 15 leaves TotalinclVAT at 0 until a caller stores 115 itself.
        /// </summary>
        private decimal _QuoteFinal_QuoteFinalItems_QuoteFinalItemsSubtotalexclVAT;
        
        
        private decimal _QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalinclVAT;
        
        
        /// <summary>
        /// Weight totals are decimals in both the QuoteFinal and QuoteItems groups, and nothing
        /// here sums them from an item list.
        /// </summary>
        private decimal _QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalWeightKG;
        
        
        private decimal _QuoteFinal_QuoteFinalItems_QuoteFinalItemsVAT;
        
        
        /// <summary>
        /// Like every string field here, these two default to an empty string, so a fresh quote
        /// never returns null from them.
        /// </summary>
        private string _QuoteInformation_ContactName = string.Empty;
        
        
        private string _QuoteInformation_CustomerTradingName = string.Empty;
        
        
        /// <summary>
        /// QuoteMonth is a full DateTime; nothing truncates it to the start of a month, so its day
        /// and time parts are kept as set.
        /// </summary>
        private DateTime _QuoteInformation_QuoteMonth = DateTime.MinValue;
        
        
        /// <summary>
        /// QuoteNumber is text, and this class enforces neither numbering nor uniqueness; two
        /// quotes may hold the same value.
        /// </summary>
        private string _QuoteInformation_QuoteNumber = string.Empty;
        
        
        /// <summary>
        /// DefaultMarginApplyToAll is text, and storing any value here does not change the margins
        /// held anywhere else in the object.
        /// </summary>
        private string _QuoteItems_QuoteItems_QuoteItemsDefaultMargin = string.Empty;
        
        
        private string _QuoteItems_QuoteItems_QuoteItemsDefaultMarginApplyToAll = string.Empty;
        
        
        /// <summary>
        /// GrossProfit, TotalCost and TotalMargin are stored figures, not computed ones. With
        /// TotalCost 80 and SubtotalexclVAT 100, GrossProfit still reads 0 until it is assigned,
        /// because no getter computes it.
        /// </summary>
        private decimal _QuoteItems_QuoteItems_QuoteItemsGrossProfit;
        
        
        /// <summary>
        /// HideZeroQuantities is a string setting with no effect inside the class, which holds no
        /// item list to filter.
        /// </summary>
        private string _QuoteItems_QuoteItems_QuoteItemsHideZeroQuantities = string.Empty;
        
        
        private string _QuoteItems_QuoteItems_QuoteItemsNotes = string.Empty;
        
        
        private decimal _QuoteItems_QuoteItems_QuoteItemsSubtotalexclVAT;
        
        
        /// <summary>
        /// SupplyTypes is a single string; any list it contains uses whatever text format callers
        /// agree on.
        /// </summary>
        private string _QuoteItems_QuoteItems_QuoteItemsSupplyTypes = string.Empty;
        
        
        private decimal _QuoteItems_QuoteItems_QuoteItemsTotalCost;
        
        
        /// <summary>
        /// The QuoteItems totals mirror the QuoteFinal totals in name only; copying values between
        /// the two groups is left to callers.
        /// </summary>
        private decimal _QuoteItems_QuoteItems_QuoteItemsTotalinclVAT;
        
        
        private decimal _QuoteItems_QuoteItems_QuoteItemsTotalMargin;
        
        
        private decimal _QuoteItems_QuoteItems_QuoteItemsTotalWeightKG;
        
        
        /// <summary>
        /// decimal keeps base-10 money values exact, so 0.1m + 0.2m equals 0.3m, unlike the same
        /// sum in double.
        /// </summary>
        private decimal _QuoteItems_QuoteItems_QuoteItemsVAT;
        
        
        /// <summary>
        /// recId and surfaceId default to 0, so a stored 0 cannot be told apart from an id that was
        /// never set.
        /// </summary>
        private int _recId;
        
        
        private int _surfaceId;

    #endregion

    #region Properties

    /// <summary>
    /// Every getter and setter is plain field access, so reading a property never throws and has no
    /// side effects.
    /// </summary>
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
    public string None_QuoteInformation_ContactName
    {
        get
        {
            return _None_QuoteInformation_ContactName;
        }
        set
        {
            _None_QuoteInformation_ContactName = value;
        }
    }
    public string None_QuoteInformation_CustomerTradingName
    {
        get
        {
            return _None_QuoteInformation_CustomerTradingName;
        }
        set
        {
            _None_QuoteInformation_CustomerTradingName = value;
        }
    }
    /// <summary>
    /// The setter accepts any DateTime, whether its Kind is Local, Utc or Unspecified, and keeps
    /// that Kind unchanged.
    /// </summary>
    public DateTime None_QuoteInformation_QuoteDate
    {
        get
        {
            return _None_QuoteInformation_QuoteDate;
        }
        set
        {
            _None_QuoteInformation_QuoteDate = value;
        }
    }
    public string None_QuoteInformation_QuoteLastUpdated
    {
        get
        {
            return _None_QuoteInformation_QuoteLastUpdated;
        }
        set
        {
            _None_QuoteInformation_QuoteLastUpdated = value;
        }
    }
    public int None_QuoteInformation_QuoteStatus
    {
        get
        {
            return _None_QuoteInformation_QuoteStatus;
        }
        set
        {
            _None_QuoteInformation_QuoteStatus = value;
        }
    }
    public string None_QuoteInformation_QuoteUpdatedBy
    {
        get
        {
            return _None_QuoteInformation_QuoteUpdatedBy;
        }
        set
        {
            _None_QuoteInformation_QuoteUpdatedBy = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_ContactNameCopy
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_ContactNameCopy;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_ContactNameCopy = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerCode
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_CustomerCode;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_CustomerCode = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerCurrency
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_CustomerCurrency;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_CustomerCurrency = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerIsParent
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_CustomerIsParent;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_CustomerIsParent = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerLegalEntity
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_CustomerLegalEntity;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_CustomerLegalEntity = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerParentCompany
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_CustomerParentCompany;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_CustomerParentCompany = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerPhysicalAddress
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_CustomerPhysicalAddress;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_CustomerPhysicalAddress = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerPostalAddress
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_CustomerPostalAddress;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_CustomerPostalAddress = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerTradingNameCopy
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_CustomerTradingNameCopy;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_CustomerTradingNameCopy = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerType
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_CustomerType;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_CustomerType = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATNumber
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATNumber;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATNumber = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATRate
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATRate;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_CustomerVATRate = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteContactEmail
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_QuoteContactEmail;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_QuoteContactEmail = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultDiscount
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultDiscount;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultDiscount = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultMargin
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultMargin;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_QuoteCustomerDefaultMargin = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteMobileNumber
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_QuoteMobileNumber;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_QuoteMobileNumber = value;
        }
    }
    public string QuoteCustomerDetails_QuoteCustomerDetails_QuoteTelephoneNumber
    {
        get
        {
            return _QuoteCustomerDetails_QuoteCustomerDetails_QuoteTelephoneNumber;
        }
        set
        {
            _QuoteCustomerDetails_QuoteCustomerDetails_QuoteTelephoneNumber = value;
        }
    }
    public string QuoteEnquiryItems_QuoteEnquiryItems_QuoteRequestItemsUploadList
    {
        get
        {
            return _QuoteEnquiryItems_QuoteEnquiryItems_QuoteRequestItemsUploadList;
        }
        set
        {
            _QuoteEnquiryItems_QuoteEnquiryItems_QuoteRequestItemsUploadList = value;
        }
    }
    public string QuoteFinal_QuoteFinalItems_QuoteFinalItemsFinaliseQuote
    {
        get
        {
            return _QuoteFinal_QuoteFinalItems_QuoteFinalItemsFinaliseQuote;
        }
        set
        {
            _QuoteFinal_QuoteFinalItems_QuoteFinalItemsFinaliseQuote = value;
        }
    }
    public string QuoteFinal_QuoteFinalItems_QuoteFinalItemsNotes
    {
        get
        {
            return _QuoteFinal_QuoteFinalItems_QuoteFinalItemsNotes;
        }
        set
        {
            _QuoteFinal_QuoteFinalItems_QuoteFinalItemsNotes = value;
        }
    }
    public string QuoteFinal_QuoteFinalItems_QuoteFinalItemsRefresh
    {
        get
        {
            return _QuoteFinal_QuoteFinalItems_QuoteFinalItemsRefresh;
        }
        set
        {
            _QuoteFinal_QuoteFinalItems_QuoteFinalItemsRefresh = value;
        }
    }
    /// <summary>
    /// This subtotal is distinct from QuoteItems_QuoteItems_QuoteItemsSubtotalexclVAT; updating one
    /// leaves the other as it was.
    /// </summary>
    public decimal QuoteFinal_QuoteFinalItems_QuoteFinalItemsSubtotalexclVAT
    {
        get
        {
            return _QuoteFinal_QuoteFinalItems_QuoteFinalItemsSubtotalexclVAT;
        }
        set
        {
            _QuoteFinal_QuoteFinalItems_QuoteFinalItemsSubtotalexclVAT = value;
        }
    }
    public decimal QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalinclVAT
    {
        get
        {
            return _QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalinclVAT;
        }
        set
        {
            _QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalinclVAT = value;
        }
    }
    public decimal QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalWeightKG
    {
        get
        {
            return _QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalWeightKG;
        }
        set
        {
            _QuoteFinal_QuoteFinalItems_QuoteFinalItemsTotalWeightKG = value;
        }
    }
    public decimal QuoteFinal_QuoteFinalItems_QuoteFinalItemsVAT
    {
        get
        {
            return _QuoteFinal_QuoteFinalItems_QuoteFinalItemsVAT;
        }
        set
        {
            _QuoteFinal_QuoteFinalItems_QuoteFinalItemsVAT = value;
        }
    }
    public string QuoteInformation_ContactName
    {
        get
        {
            return _QuoteInformation_ContactName;
        }
        set
        {
            _QuoteInformation_ContactName = value;
        }
    }
    public string QuoteInformation_CustomerTradingName
    {
        get
        {
            return _QuoteInformation_CustomerTradingName;
        }
        set
        {
            _QuoteInformation_CustomerTradingName = value;
        }
    }
    public DateTime QuoteInformation_QuoteMonth
    {
        get
        {
            return _QuoteInformation_QuoteMonth;
        }
        set
        {
            _QuoteInformation_QuoteMonth = value;
        }
    }
    public string QuoteInformation_QuoteNumber
    {
        get
        {
            return _QuoteInformation_QuoteNumber;
        }
        set
        {
            _QuoteInformation_QuoteNumber = value;
        }
    }
    public string QuoteItems_QuoteItems_QuoteItemsDefaultMargin
    {
        get
        {
            return _QuoteItems_QuoteItems_QuoteItemsDefaultMargin;
        }
        set
        {
            _QuoteItems_QuoteItems_QuoteItemsDefaultMargin = value;
        }
    }
    public string QuoteItems_QuoteItems_QuoteItemsDefaultMarginApplyToAll
    {
        get
        {
            return _QuoteItems_QuoteItems_QuoteItemsDefaultMarginApplyToAll;
        }
        set
        {
            _QuoteItems_QuoteItems_QuoteItemsDefaultMarginApplyToAll = value;
        }
    }
    public decimal QuoteItems_QuoteItems_QuoteItemsGrossProfit
    {
        get
        {
            return _QuoteItems_QuoteItems_QuoteItemsGrossProfit;
        }
        set
        {
            _QuoteItems_QuoteItems_QuoteItemsGrossProfit = value;
        }
    }
    public string QuoteItems_QuoteItems_QuoteItemsHideZeroQuantities
    {
        get
        {
            return _QuoteItems_QuoteItems_QuoteItemsHideZeroQuantities;
        }
        set
        {
            _QuoteItems_QuoteItems_QuoteItemsHideZeroQuantities = value;
        }
    }
    public string QuoteItems_QuoteItems_QuoteItemsNotes
    {
        get
        {
            return _QuoteItems_QuoteItems_QuoteItemsNotes;
        }
        set
        {
            _QuoteItems_QuoteItems_QuoteItemsNotes = value;
        }
    }
    public decimal QuoteItems_QuoteItems_QuoteItemsSubtotalexclVAT
    {
        get
        {
            return _QuoteItems_QuoteItems_QuoteItemsSubtotalexclVAT;
        }
        set
        {
            _QuoteItems_QuoteItems_QuoteItemsSubtotalexclVAT = value;
        }
    }
    public string QuoteItems_QuoteItems_QuoteItemsSupplyTypes
    {
        get
        {
            return _QuoteItems_QuoteItems_QuoteItemsSupplyTypes;
        }
        set
        {
            _QuoteItems_QuoteItems_QuoteItemsSupplyTypes = value;
        }
    }
    public decimal QuoteItems_QuoteItems_QuoteItemsTotalCost
    {
        get
        {
            return _QuoteItems_QuoteItems_QuoteItemsTotalCost;
        }
        set
        {
            _QuoteItems_QuoteItems_QuoteItemsTotalCost = value;
        }
    }
    public decimal QuoteItems_QuoteItems_QuoteItemsTotalinclVAT
    {
        get
        {
            return _QuoteItems_QuoteItems_QuoteItemsTotalinclVAT;
        }
        set
        {
            _QuoteItems_QuoteItems_QuoteItemsTotalinclVAT = value;
        }
    }
    public decimal QuoteItems_QuoteItems_QuoteItemsTotalMargin
    {
        get
        {
            return _QuoteItems_QuoteItems_QuoteItemsTotalMargin;
        }
        set
        {
            _QuoteItems_QuoteItems_QuoteItemsTotalMargin = value;
        }
    }
    public decimal QuoteItems_QuoteItems_QuoteItemsTotalWeightKG
    {
        get
        {
            return _QuoteItems_QuoteItems_QuoteItemsTotalWeightKG;
        }
        set
        {
            _QuoteItems_QuoteItems_QuoteItemsTotalWeightKG = value;
        }
    }
    /// <summary>
    /// The getter returns only the stored amount; it does not read CustomerVATRate.
    /// </summary>
    public decimal QuoteItems_QuoteItems_QuoteItemsVAT
    {
        get
        {
            return _QuoteItems_QuoteItems_QuoteItemsVAT;
        }
        set
        {
            _QuoteItems_QuoteItems_QuoteItemsVAT = value;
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
    /// <summary>
    /// This surfaceId is not compared with the surfaceId of any oQuoteRequestItems; the class holds
    /// no such link.
    /// </summary>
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
