/*
 * Maps the qt_ExchangeRateManagement table through Entity Framework attributes, declaring only the
 * rate columns and inheriting everything else from QueryEntityBase. No property here carries Key,
 * so the key Entity Framework requires has to come from the base type or from its naming
 * conventions.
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
     [Table("qt_ExchangeRateManagement")]
    public class ExchangeRateManagement : QueryEntityBase, IQueryEntity, ISurface
{
/// <summary>
/// Buy and sell rates and the last-updated stamp are strings, so a rate such as "18.25" must be
/// parsed before use, and these columns sort neither by number nor by date.
/// </summary>
[Column("ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate")]
public String ExchangeRateManagement_ExchangeRateManagement_BuyExchangeRate {get; set;}
[Column("ExchangeRateManagement_ExchangeRateManagement_ForexCurrency")]
public String ExchangeRateManagement_ExchangeRateManagement_ForexCurrency {get; set;}
[Column("ExchangeRateManagement_ExchangeRateManagement_LastUpdated")]
public String ExchangeRateManagement_ExchangeRateManagement_LastUpdated {get; set;}
[Column("ExchangeRateManagement_ExchangeRateManagement_LocalCurrency")]
public String ExchangeRateManagement_ExchangeRateManagement_LocalCurrency {get; set;}
[Column("ExchangeRateManagement_ExchangeRateManagement_SellExchangeRate")]
public String ExchangeRateManagement_ExchangeRateManagement_SellExchangeRate {get; set;}
[Column("ExchangeRateManagement_ExchangeRateManagement_UpdatedBy")]
public String ExchangeRateManagement_ExchangeRateManagement_UpdatedBy {get; set;}
    }
}
