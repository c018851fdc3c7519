// Stand-in for the platform's typed records (framework_business). xData maps them by name:
// oSurfaceItem is the row of pal_SurfaceItem, and so on. Only the members the library uses.
using System;

namespace framework_business
{
    public class oUser
    {
        public int recId { get; set; }
    }

    public class ovUserShared
    {
        public int recId { get; set; }
        public string userDisplay { get; set; }
    }

    public class oSurface
    {
        public int recId { get; set; }
        public bool isPublished { get; set; }
    }

    public class oSurfaceItem
    {
        public int recId { get; set; }
        public int surfaceId { get; set; }
        public int createdBy { get; set; }
        public DateTime dateCreated { get; set; }
        public int updatedBy { get; set; }
        public DateTime dateUpdated { get; set; }
        public bool isActive { get; set; }
        public bool isDeleted { get; set; }
        public bool isWizardCompleted { get; set; }
        public int lastTabCompleted { get; set; }
    }

    public class oSurfaceField
    {
        public int recId { get; set; }
        public int surfaceFieldTypeId { get; set; }
        public string surfaceFieldName { get; set; }
        public string controlledValue { get; set; }
        public string controlPrefix { get; set; }
    }

    public class oSurfaceFieldData
    {
        public int recId { get; set; }
        public int surfaceFieldID { get; set; }
        public int surfaceFieldLookupID { get; set; }
        public bool surfaceFieldValueBool { get; set; }
        public string surfaceFieldValueChar { get; set; }
        public DateTime surfaceFieldValueDate { get; set; }
        public decimal surfaceFieldValueDecimal { get; set; }
        public int surfaceFieldValueNum { get; set; }
        public DateTime surfaceFieldValueTime { get; set; }
        public int surfaceId { get; set; }
        public int surfaceItemId { get; set; }
    }

    public class oSetup
    {
        public int recId { get; set; }
        public string saleQTEPrefix { get; set; }
        public int saleQTENumLength { get; set; }
    }

    public class oSales
    {
        public int recId { get; set; }
        public string itemType { get; set; }
        public DateTime dateOfService { get; set; }
        public DateTime dateOfCapture { get; set; }
        public bool isVisible { get; set; }
        public int statusId { get; set; }
        public int surfaceItemId { get; set; }
        public string name { get; set; }
        public string surname { get; set; }
        public string postalAddress { get; set; }
        public string vatNum { get; set; }
        public string accountNo { get; set; }
        public int invoiceNo { get; set; }
        public string comments { get; set; }
    }

    public class oSalesExtraNote
    {
        public int recId { get; set; }
        public string note { get; set; }
        public int type { get; set; }
        public int number { get; set; }
        public DateTime dateSaved { get; set; }
    }
}
