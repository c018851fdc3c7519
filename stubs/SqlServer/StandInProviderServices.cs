// Part of the SQL Server stand-in: Entity Framework 6's provider services for it. The manifest
// and the T-SQL come from EF's own SqlProviderServices, as for SQL Server; only the execution is
// the stand-in's. StandInConfiguration registers it; a program names that configuration and the
// stand-in's provider name in its config file.
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.SqlServer;
using System.Linq;

namespace SqlServerStandIn
{
    public class StandInProviderServices : DbProviderServices
    {
        public static readonly StandInProviderServices Instance = new StandInProviderServices();

        /// <summary>
        /// Every connection gets the token "2012", whatever server it names, whereas Entity
        /// Framework's SqlProviderServices asks the server for its version and picks the token from
        /// that.
        /// </summary>
        protected override string GetDbProviderManifestToken(DbConnection connection) { return "2012"; }

        /// <summary>
        /// The token passed in is ignored, so the manifest is always SQL Server 2012's.
        /// </summary>
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SqlProviderServices.Instance.GetProviderManifest("2012");
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var prototype = SqlProviderServices.Instance.CreateCommandDefinition(providerManifest, commandTree).CreateCommand();
            return new StandInCommandDefinition(prototype, ResultTypes(commandTree));
        }

        /// <summary>The CLR types of the columns a query or a DML's RETURNING yields.</summary>
        private static Type[] ResultTypes(DbCommandTree tree)
        {
            TypeUsage result = null;
            if (tree is DbQueryCommandTree) result = ((DbQueryCommandTree)tree).Query.ResultType;
            else if (tree is DbInsertCommandTree && ((DbInsertCommandTree)tree).Returning != null) result = ((DbInsertCommandTree)tree).Returning.ResultType;
            else if (tree is DbUpdateCommandTree && ((DbUpdateCommandTree)tree).Returning != null) result = ((DbUpdateCommandTree)tree).Returning.ResultType;
            if (result == null) return null;
            var collection = result.EdmType as CollectionType;
            var row = (collection != null ? collection.TypeUsage.EdmType : result.EdmType) as RowType;
            if (row == null) return null;
            return row.Properties.Select(p => p.TypeUsage.EdmType is PrimitiveType ? ((PrimitiveType)p.TypeUsage.EdmType).ClrEquivalentType : null).ToArray();
        }

        private class StandInCommandDefinition : DbCommandDefinition
        {
            private readonly DbCommand prototype;
            private readonly Type[] resultTypes;

            public StandInCommandDefinition(DbCommand prototype, Type[] resultTypes) { this.prototype = prototype; this.resultTypes = resultTypes; }

            public override DbCommand CreateCommand()
            {
                var command = new StandInCommand { CommandText = prototype.CommandText, CommandType = prototype.CommandType, ResultTypes = resultTypes };
                foreach (DbParameter parameter in prototype.Parameters)
                    command.Parameters.Add((DbParameter)((ICloneable)parameter).Clone());
                return command;
            }
        }
    }

    public class StandInConfiguration : DbConfiguration
    {
        public StandInConfiguration()
        {
            SetProviderFactory(StandInProviderFactory.InvariantName, StandInProviderFactory.Instance);
            SetProviderServices(StandInProviderFactory.InvariantName, StandInProviderServices.Instance);
        }
    }
}
