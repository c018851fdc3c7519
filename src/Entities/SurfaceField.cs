/*
 * Maps pal_SurfaceField rows, each describing one field placed on a surface. A field holds
 * ordering values, display and validation flags, an action setup, and relational strings naming an
 * object, fields, values, a where clause and an order. Two non-nullable foreign keys, surfaceId
 * and surfaceFieldTypeId, bind each field to its Surface and SurfaceFieldType, and those classes
 * hold the matching SurfaceFields collections. Every other column besides recId is nullable, so
 * readers must pick their own default for a missing flag, size or sequence.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELSAVO.Custom.Entities
{
    [Table("pal_SurfaceField")]
    public class SurfaceField
    {
        [Column("accessLevel")]
        public int? accessLevel { get; set; }
        [Column("action")]
        public int? action { get; set; }
        [Column("actionSource")]
        public int? actionSource { get; set; }
        [Column("actionType")]
        public int? actionType { get; set; }
        [Column("actionValue")]
        public string actionValue { get; set; }
        [Column("alternateView")]
        public bool? alternateView { get; set; }
        /// <summary>
        /// colSequence, gridSequence and the later sequence are three independent ordering values.
        /// Nothing here keeps them consistent with one another, and a null sorts however the
        /// consumer chooses.
        /// </summary>
        [Column("colSequence")]
        public int? colSequence { get; set; }
        [Column("contentId")]
        public int? contentId { get; set; }
        /// <summary>
        /// controlledValue and the isControlled flag below are stored independently, so either can
        /// be set without the other.
        /// </summary>
        [Column("controlledValue")]
        public string controlledValue { get; set; }
        [Column("controlPrefix")]
        public string controlPrefix { get; set; }
        [Column("controlText")]
        public string controlText { get; set; }
        [Column("defaultToCurrent")]
        public bool? defaultToCurrent { get; set; }
        [Column("defaultValue")]
        public string defaultValue { get; set; }
        [Column("enableBulkUpdate")]
        public bool? enableBulkUpdate { get; set; }
        [Column("gridSequence")]
        public int? gridSequence { get; set; }
        [Column("groupedDisplayCount")]
        public int? groupedDisplayCount { get; set; }
        [Column("hasBottomBorder")]
        public bool? hasBottomBorder { get; set; }
        [Column("hasFullBorder")]
        public bool? hasFullBorder { get; set; }
        [Key]
        [Column("recId")]
        public int recId { get; set; }
        [Column("isActive")]
        public bool? isActive { get; set; }
        [Column("isAutoPostback")]
        public bool? isAutoPostback { get; set; }
        [Column("isCloneable")]
        public bool? isCloneable { get; set; }
        [Column("isComparable")]
        public bool? isComparable { get; set; }
        [Column("isControlled")]
        public bool? isControlled { get; set; }
        [Column("isCurrency")]
        public bool? isCurrency { get; set; }
        [Column("isCustomSource")]
        public bool? isCustomSource { get; set; }
        [Column("isFilter")]
        public bool? isFilter { get; set; }
        [Column("isGrid")]
        public bool? isGrid { get; set; }
        [Column("isGrouped")]
        public bool? isGrouped { get; set; }
        [Column("isGroupSized")]
        public bool? isGroupSized { get; set; }
        [Column("isHidden")]
        public bool? isHidden { get; set; }
        [Column("isHiddenFromForm")]
        public bool? isHiddenFromForm { get; set; }
        [Column("isHiddenFromView")]
        public bool? isHiddenFromView { get; set; }
        [Column("isHiddenFromWizzard")]
        public bool? isHiddenFromWizzard { get; set; }
        [Column("isLabelHidden")]
        public bool? isLabelHidden { get; set; }
        [Column("isOnNewLine")]
        public bool? isOnNewLine { get; set; }
        [Column("isReadOnly")]
        public bool? isReadOnly { get; set; }
        [Column("isSearchable")]
        public bool? isSearchable { get; set; }
        [Column("isUnique")]
        public bool? isUnique { get; set; }
        [Column("isVerticalHeader")]
        public bool? isVerticalHeader { get; set; }
        [Column("labelSize")]
        public int? labelSize { get; set; }
        [Column("length")]
        public int? length { get; set; }
        [Column("lookupCategory")]
        public int? lookupCategory { get; set; }
        /// <summary>
        /// parentId is a plain nullable int with no [ForeignKey] or navigation, so no link to
        /// another row is declared at the model level.
        /// </summary>
        [Column("parentId")]
        public int? parentId { get; set; }
        [Column("placeholder")]
        public string placeholder { get; set; }
        /// <summary>
        /// The six relational strings are stored as free text, with no structure or cross-check
        /// enforced by this class.
        /// </summary>
        [Column("relationalFields")]
        public string relationalFields { get; set; }
        [Column("relationalObject")]
        public string relationalObject { get; set; }
        [Column("relationalOrderBy")]
        public string relationalOrderBy { get; set; }
        [Column("relationalSurface")]
        public string relationalSurface { get; set; }
        [Column("relationalValues")]
        public string relationalValues { get; set; }
        [Column("relationalWhere")]
        public string relationalWhere { get; set; }
        [Column("required")]
        public bool? required { get; set; }
        [Column("sequence")]
        public int? sequence { get; set; }
        [Column("surfaceDateTypeId")]
        public int? surfaceDateTypeId { get; set; }
        [Column("surfaceFieldDisplay")]
        public string surfaceFieldDisplay { get; set; }
        [Column("surfaceFieldName")]
        public string surfaceFieldName { get; set; }
        [Column("surfaceFieldSize")]
        public int? surfaceFieldSize { get; set; }
        /// <summary>
        /// surfaceFieldTypeId and surfaceId are non-nullable, so with the [ForeignKey] navigations
        /// below, both relationships are required. Every field row must carry a value for each, and
        /// an unset int defaults to 0.
        /// </summary>
        [Column("surfaceFieldTypeId")]
        public int surfaceFieldTypeId { get; set; }
        [Column("surfaceId")]
        public int surfaceId { get; set; }
        [Column("validationType")]
        public int? validationType { get; set; }
        /// <summary>
        /// [ForeignKey] names the scalar property, binding this navigation to surfaceId instead of
        /// a convention-derived column. When both are loaded, Surface.recId equals surfaceId.
        /// </summary>
        [ForeignKey("surfaceId")]
        public Surface Surface { get; set; }
        /// <summary>
        /// This binds the type navigation to surfaceFieldTypeId in the same way, pairing it with
        /// SurfaceFieldType.SurfaceFields.
        /// </summary>
        [ForeignKey("surfaceFieldTypeId")]
        public SurfaceFieldType SurfaceFieldType { get; set; }
    }
}
