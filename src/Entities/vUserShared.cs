/*
 * Maps rows of the pal_vUserShared view to objects: Table names the view, each Column the view
 * column, and Key the recId. Values arrive as stored in the view; no property transforms or checks
 * them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    /// <summary>
    /// The pal_ prefix is part of the view name here, the same literal GetSurface and Create pass
    /// to xData.
    /// </summary>
    [Table("pal_vUserShared")]
    public class vUserShared : IView
    {
        /// <summary>
        /// The parameterless constructor satisfies new() constraints and mappers that build empty
        /// instances.
        /// </summary>
        public vUserShared() { }

        [Column("addressCompany")]
        public string addressCompany { get; set; }
        [Column("addressPhysical")]
        public string addressPhysical { get; set; }
        [Column("addressPostal")]
        public string addressPostal { get; set; }
        /// <summary>
        /// DateTime? and bool? columns read as null when empty, so flags such as isActive have
        /// three states, not two.
        /// </summary>
        [Column("birthDate")]
        public DateTime? birthDate { get; set; }
        [Column("company")]
        public string company { get; set; }
        [Column("cookieId")]
        public string cookieId { get; set; }
        [Column("customerCode")]
        public string customerCode { get; set; }
        [Column("dateCreated")]
        public DateTime? dateCreated { get; set; }
        [Column("dateLoggedOn")]
        public DateTime? dateLoggedOn { get; set; }
        [Column("dateUpdated")]
        public DateTime? dateUpdated { get; set; }
        [Column("email")]
        public string email { get; set; }
        [Column("idNumber")]
        public string idNumber { get; set; }
        [Column("isActive")]
        public bool? isActive { get; set; }
        [Column("isReset")]
        public bool? isReset { get; set; }
        [Column("isSetup")]
        public bool? isSetup { get; set; }
        [Column("isTermsAccepted")]
        public bool? isTermsAccepted { get; set; }
        [Column("modules")]
        public string modules { get; set; }
        [Column("name")]
        public string name { get; set; }
        [Column("password")]
        public string password { get; set; }
        /// <summary>
        /// The key, and the only property whose type cannot hold null.
        /// </summary>
        [Key]
        [Column("recId")]
        public int recId { get; set; }
        [Column("resetCode")]
        public string resetCode { get; set; }
        [Column("surname")]
        public string surname { get; set; }
        [Column("tel")]
        public string tel { get; set; }
        [Column("title")]
        public string title { get; set; }
        [Column("userDisplay")]
        public string userDisplay { get; set; }
        [Column("userType")]
        public int? userType { get; set; }
        [Column("vatNum")]
        public string vatNum { get; set; }
    }
}
