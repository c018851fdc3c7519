// Stand-in for the platform's constants, enums and business helpers (framework_business).
namespace framework_business
{
    public static class Constants
    {
        public const string RECID = "recId";
        public const string PUBL_PREFIX = "publ_";
        public const string QT_PREFIX = "qt_";

        /// <summary>Lookup category names as stored in pal_SurfaceLookupCategory.</summary>
        public static class LooupCategoryNames
        {
            public const string QuoteStatus = "Quote Status";
            public const string BuyOutStatus = "Buyout Supplier Status";
        }
    }

    public static class BusinessUtils
    {
        /// <summary>Margin as a percentage of the selling price; null without both prices, 0 on a zero price.</summary>
        public static decimal? GetMargin(decimal? costPrice, decimal? sellingPrice)
        {
            if (costPrice == null || sellingPrice == null) return null;
            if (sellingPrice.Value == 0) return 0;
            return (sellingPrice.Value - costPrice.Value) / sellingPrice.Value * 100;
        }
    }
}

namespace framework_business.pNums
{
    /// <summary>Values are the recIds of pal_SurfaceFieldType.</summary>
    public enum FieldType
    {
        System = 1,
        CalculatedColumn = 2,
        NoEntryProvided = 3,
        NumberControlled = 4,
        Empty = 5,
        DataTable = 11,
        GeneratedByCalculatedColumn = 16,
        FileBinaryCollection = 18,
        FileBinaryCollectionPrivate = 19
    }

    public enum SalesSatus { New = 1 }

    public enum DocumentType { Quote = 3 }
}
