namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// Lookup ids (pal_SurfaceLookup.recId) of the pick lists the quote fields store.
    /// </summary>
    public enum WELSAVOComboEnquiryItemVetted
    {
        Yes = 1074
    }

    public enum QuoteBuyoutSuppliersQuoteBuyoutQuoteType
    {
        Normal = 1137
    }

    public enum QuoteBuyoutSuppliersQuoteBuyoutSupplierStatus
    {
        New = 1131
    }
}
