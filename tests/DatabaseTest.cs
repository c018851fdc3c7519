using System;
using System.IO;
using WELSAVO.Custom.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WELSAVO.Custom.Tests
{
    /// <summary>
    /// Each test starts on a fresh stand-in database built from src/Database, as the example does.
    /// </summary>
    public abstract class DatabaseTest
    {
        protected const int UserId = 1;

        protected DatabaseTest()
        {
            foreach (var file in new[] { "quotes.db", "quotes.db-wal", "quotes.db-shm" }) File.Delete(file);
            using (var context = new QuotesContext())
                context.Database.ExecuteSqlCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", "Quotes.sql")));
        }
    }
}
