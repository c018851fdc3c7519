/*
 * Maps rows of the qt_Brands table onto a class holding a brand abbreviation and name, each bound
 * to its column by attribute.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
namespace WELSAVO.Custom.Entities
{
    [Table("qt_Brands")]
    public class Brand : QueryEntityBase, IQueryEntity, ISurface
    {
			[Column("Brands_Brands_BrandAbbreviation")]
			public string Brands_Brands_BrandAbbreviation {get;set;}
			[Column("Brands_Brands_BrandName")]
			public string Brands_Brands_BrandName {get;set;}
    }
}
