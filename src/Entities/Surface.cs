/*
 * Maps pal_Surface rows. Each surface carries layout and behaviour flags and owns a collection of
 * SurfaceField rows, which point back to it through their required surfaceId foreign key. The
 * constructor seeds that collection, so a newly built surface can take fields straight away.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    [Table("pal_Surface")]
    public class Surface
    {
        /// <summary>
        /// Because SurfaceFields starts as an empty HashSet, it is not null on a fresh object.
        /// SurfaceField does not override Equals or GetHashCode, so the set compares by reference:
        /// adding the same instance twice keeps one entry, but two separate objects with equal
        /// recId both stay.
        /// </summary>
        public Surface()
        {
            this.SurfaceFields = new HashSet<SurfaceField>();
        }

        [Column("columnCount")]
        public int? columnCount { get; set; }
        [Column("dateCreated")]
        public DateTime? dateCreated { get; set; }
        [Key]
        [Column("recId")]
        public int recId { get; set; }
        [Column("isActive")]
        public bool? isActive { get; set; }
        [Column("isCapitalizeInput")]
        public bool? isCapitalizeInput { get; set; }
        [Column("isComparable")]
        public bool? isComparable { get; set; }
        [Column("isDefaultToForm")]
        public bool? isDefaultToForm { get; set; }
        [Column("isDisableRequired")]
        public bool? isDisableRequired { get; set; }
        [Column("isLinkedSurface")]
        public bool? isLinkedSurface { get; set; }
        [Column("isModal")]
        public bool? isModal { get; set; }
        [Column("isPublished")]
        public bool? isPublished { get; set; }
        [Column("isWizzard")]
        public bool? isWizzard { get; set; }
        [Column("linkUser")]
        public bool? linkUser { get; set; }
        [Column("name")]
        public string name { get; set; }
        [Column("surface")]
        public string surface { get; set; }
        /// <summary>
        /// surfaceActionId is a bare nullable int with no navigation property or [ForeignKey], so
        /// no relationship is declared for it here.
        /// </summary>
        [Column("surfaceActionId")]
        public int? surfaceActionId { get; set; }
        /// <summary>
        /// This is the inverse side of SurfaceField.Surface, filled from the rows whose surfaceId
        /// equals this recId.
        /// </summary>
        public ICollection<SurfaceField> SurfaceFields { get; set; }
    }
}
