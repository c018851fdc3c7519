/*
 * Defines column mappings for types that derive from it. Each property carries a Column attribute
 * whose name matches the property name exactly, and recId alone is marked as the Key. EntityBase
 * itself declares no Table attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    public class EntityBase
    {
        [Column("allowClone")]
        public bool allowClone { get; set; }
        /// <summary>
        /// allowEdit, allowRemove and allowView are nullable, so they can hold a missing value;
        /// allowClone is a plain bool and falls back to false.
        /// </summary>
        [Column("allowEdit")]
        public bool? allowEdit { get; set; }
        [Column("allowRemove")]
        public bool? allowRemove { get; set; }
        [Column("allowView")]
        public bool? allowView { get; set; }
        /// <summary>
        /// The four AccessType values are non-nullable ints that default to 0, unlike the nullable
        /// allow flags.
        /// </summary>
        [Column("cloneAccessType")]
        public int cloneAccessType { get; set; }
        [Column("editAccessType")]
        public int editAccessType { get; set; }
        [Column("isActive")]
        public bool? isActive { get; set; }
        [Column("isComplete")]
        public bool isComplete { get; set; }
        [Column("itemID")]
        public int itemID { get; set; }
        [Column("linkUser")]
        public bool? linkUser { get; set; }
        [Key]
        [Column("recId")]
        public int recId { get; set; }
        [Column("removeAccessType")]
        public int removeAccessType { get; set; }
        [Column("showWizardStatus")]
        public bool showWizardStatus { get; set; }
        [Column("surfaceId")]
        public int surfaceId { get; set; }
        [Column("surfaceLinkItems")]
        public string surfaceLinkItems { get; set; }
        [Column("userLinkEmail")]
        public string userLinkEmail { get; set; }
        [Column("userLinkId")]
        public int userLinkId { get; set; }
        [Column("userType")]
        public int? userType { get; set; }
        [Column("viewAccessType")]
        public int viewAccessType { get; set; }
    }

    /// <summary>
    /// Declares no members, so it maps exactly the same columns as EntityBase; QueryEntityBase
    /// below does the same.
    /// </summary>
    public class PublishedEntityBase : EntityBase
    {
    }

    public class QueryEntityBase : EntityBase
    {
    }
}
