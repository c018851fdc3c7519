/*
 * Maps one row of the pal_Sales table to a flat object whose property names match their column
 * names exactly. Sale does not derive from EntityBase, so it has none of that class's access and
 * link columns. recId is its own key and is the only member that cannot hold null; every other
 * value is a string or a nullable type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// The Table attribute fixes the table name, so renaming the class does not change which table
    /// it maps to.
    /// </summary>
    [Table("pal_Sales")]
    public class Sale
    {
        [Column("accountNo")]
        public string accountNo { get; set; }
        [Column("allocated")]
        public decimal? allocated { get; set; }
        [Column("allocatedReference")]
        public string allocatedReference { get; set; }
        [Column("amount")]
        public decimal? amount { get; set; }
        [Column("comments")]
        public string comments { get; set; }
        /// <summary>
        /// Dates are nullable DateTime, so an absent date is null rather than DateTime.MinValue.
        /// </summary>
        [Column("dateDue")]
        public System.DateTime? dateDue { get; set; }
        [Column("dateOfCapture")]
        public System.DateTime? dateOfCapture { get; set; }
        [Column("dateOfService")]
        public System.DateTime? dateOfService { get; set; }
        [Column("email")]
        public string email { get; set; }
        [Column("emailCC")]
        public string emailCC { get; set; }
        [Column("emailSent")]
        public bool? emailSent { get; set; }
        [Key]
        [Column("recId")]
        public int recId { get; set; }
        [Column("initials")]
        public string initials { get; set; }
        /// <summary>
        /// invoiceNo and receiptNo are nullable ints, separate from the string reference fields, so
        /// a row can carry neither number.
        /// </summary>
        [Column("invoiceNo")]
        public int? invoiceNo { get; set; }
        [Column("isDraft")]
        public bool? isDraft { get; set; }
        [Column("isVisible")]
        public bool? isVisible { get; set; }
        [Column("itemCode")]
        public string itemCode { get; set; }
        [Column("itemDescription")]
        public string itemDescription { get; set; }
        [Column("itemType")]
        public string itemType { get; set; }
        [Column("name")]
        public string name { get; set; }
        [Column("postalAddress")]
        public string postalAddress { get; set; }
        /// <summary>
        /// Money and quantity values are nullable decimals, and C# lifted arithmetic passes a
        /// missing value through. With qty = 2 and unitFee null, qty * unitFee is null rather than
        /// 0.
        /// </summary>
        [Column("qty")]
        public decimal? qty { get; set; }
        [Column("receiptNo")]
        public int? receiptNo { get; set; }
        [Column("reference")]
        public string reference { get; set; }
        [Column("runningBal")]
        public decimal? runningBal { get; set; }
        [Column("sequence")]
        public int? sequence { get; set; }
        [Column("statusId")]
        public int? statusId { get; set; }
        [Column("surfaceItemId")]
        public int? surfaceItemId { get; set; }
        [Column("surname")]
        public string surname { get; set; }
        [Column("title")]
        public string title { get; set; }
        [Column("unitFee")]
        public decimal? unitFee { get; set; }
        [Column("updateDate")]
        public System.DateTime? updateDate { get; set; }
        [Column("updateUserId")]
        public int? updateUserId { get; set; }
        [Column("userId")]
        public int? userId { get; set; }
        [Column("vatNum")]
        public string vatNum { get; set; }
        [Column("vatRate")]
        public decimal? vatRate { get; set; }
    }
}
