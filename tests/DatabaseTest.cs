using System;
using System.IO;
using framework_business;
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
        protected readonly oUser User = new oUser { recId = UserId };

        protected DatabaseTest()
        {
            foreach (var file in new[] { "quotes.db", "quotes.db-wal", "quotes.db-shm" }) File.Delete(file);
            using (var context = new QuotesContext())
                context.Database.ExecuteSqlCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", "Quotes.sql")));
        }

        /// <summary>A quote made as the system makes one, through oQuotesRepository.Create.</summary>
        protected oQuotes NewQuote(string customer = "Acme Mining", string defaultMargin = "25")
        {
            return new oQuotesRepository().Create(User, new oQuotes
            {
                QuoteInformation_CustomerTradingName = customer,
                None_QuoteInformation_QuoteDate = DateTime.Today,
                QuoteItems_QuoteItems_QuoteItemsDefaultMargin = defaultMargin
            });
        }

        protected static oQuoteEnquiryItems Line(int sequence, string partNumber, int quantity)
        {
            return new oQuoteEnquiryItems { QuoteEnquiryItems_QuoteEnquiryItems_Sequence = sequence, QuoteEnquiryItems_QuoteEnquiryItems_PartNumber = partNumber, QuoteEnquiryItems_QuoteEnquiryItems_Quantity = quantity };
        }

        /// <summary>Runs SQL with {0}-style values, for rows the library only reads (qt_ tables).</summary>
        protected static void Run(string sql, params object[] values)
        {
            using (var context = new QuotesContext())
                context.Database.ExecuteSqlCommand(sql, values);
        }
    }
}
