/*
 * Maps rows of the qt_Conditions table onto two string properties, a condition name and
 * description; any other members come from QueryEntityBase.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
namespace WELSAVO.Custom.Entities
{
    [Table("qt_Conditions")]
    public class Condition : QueryEntityBase, IQueryEntity, ISurface
    {
			[Column("Conditions_Conditions_ConditionDescription")]
			public string Conditions_Conditions_ConditionDescription {get;set;}
			[Column("Conditions_Conditions_ConditionName")]
			public string Conditions_Conditions_ConditionName {get;set;}
    }
}
