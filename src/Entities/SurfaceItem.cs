/*
 * Maps pal_SurfaceItem rows: one record entered against a surface, with creator and updater ids,
 * creation and update dates, active and deleted flags, wizard progress and a link string.
 * surfaceId is a nullable int with no navigation, so an item can exist with no surface and no
 * relationship is declared here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    [Table("pal_SurfaceItem")]
    public class SurfaceItem
    {
        [Column("createdBy")]
        public int? createdBy { get; set; }
        [Column("dateCreated")]
        public DateTime? dateCreated { get; set; }
        [Column("dateUpdated")]
        public DateTime? dateUpdated { get; set; }
        [Key]
        [Column("recId")]
        public int recId { get; set; }
        [Column("isActive")]
        public bool? isActive { get; set; }
        [Column("isDeleted")]
        public bool? isDeleted { get; set; }
        [Column("isWizardCompleted")]
        public bool? isWizardCompleted { get; set; }
        /// <summary>
        /// lastTabCompleted and isWizardCompleted are stored separately, so nothing keeps them in
        /// step.
        /// </summary>
        [Column("lastTabCompleted")]
        public int? lastTabCompleted { get; set; }
        [Column("surfaceId")]
        public int? surfaceId { get; set; }
        [Column("surfaceLinkItems")]
        public string surfaceLinkItems { get; set; }
        [Column("updatedBy")]
        public int? updatedBy { get; set; }
        [Column("userLink")]
        public int? userLink { get; set; }
    }
}
