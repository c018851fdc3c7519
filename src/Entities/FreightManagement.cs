/*
 * Maps the qt_FreightManagement table with Entity Framework attributes, adding a freight value and
 * a supplier trading name, both strings, to what QueryEntityBase provides; the supplier is held by
 * name, not as a relationship to another entity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.AccessControl;
using SystemEntities = System.Data.Entity;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Data.Common;

namespace WELSAVO.Custom.Entities
{
    [Table("qt_FreightManagement")]
    public class FreightManagement : QueryEntityBase, IQueryEntity, ISurface
{
[Column("FreightManagement_FreightManagement_Freight")]
public String FreightManagement_FreightManagement_Freight {get; set;}
[Column("FreightManagement_FreightManagement_SupplierTradingName")]
public String FreightManagement_FreightManagement_SupplierTradingName {get; set;}
    }
}
