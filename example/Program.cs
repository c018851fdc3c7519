// The library's one short example, and how it is started (see README.md). It builds a fresh
// database from src/Database through the SQL Server stand-in, then calls the library the way the
// system's pages do: parts and price lists are added, a quote is created, its enquiry lines are
// submitted and processed, and what that made is printed.
using System;
using System.IO;
using System.Linq;
using framework_business;
using WELSAVO.Custom;
using WELSAVO.Custom.Data;
using WELSAVO.Custom.Entities;

class Program
{
    static void Main()
    {
        foreach (var file in new[] { "quotes.db", "quotes.db-wal", "quotes.db-shm" }) File.Delete(file);
        // The schema and seed rows go through this first context, which is disposed before the
        // repository calls run.
        using (var context = new QuotesContext())
        {
            // Creates the schema by sending the whole script as a single command. The script is
            // read from the Database folder beside the program's binaries, not from the working
            // directory.
            context.Database.ExecuteSqlCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", "Quotes.sql")));

            // Uses the same part number as the first enquiry line below, 1R-0750. The inventory
            // row added next carries that number too, with 12 available at an average cost of
            // 310.50.
            context.PartsMasters.Add(new PartsMaster
            {
                PartsMaster_PartsMasterDetails_PartsMasterPartNumber = "1R-0750",
                PartsMaster_PartsMasterDetails_MasterNumber = "1R-0750",
                PartsMaster_PartsMasterDetails_PartsMasterDescription = "Fuel filter",
                PartsMaster_PartsMasterDetails_PartsMasterWeightKG = 0.8m
            });
            context.InventoryItems.Add(new InventoryItem
            {
                InventoryItemPartDetails_InventoryItemMasterPartDetails_PartsMasterPartNumber = "1R-0750",
                InventoryItemPartDetails_InventoryItemMasterPartDetails_InventoryItemsDescription = "Fuel filter",
                InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemTotalAvailable = 12,
                InventoryItemInventoryDetails_InventoryItemInventoryDetails_InventoryItemAverageCost = 310.50m
            });
            // The second enquiry line asks for 7X-2054, which appears only in this price-list row
            // and not in the parts master or the inventory. The row gives a CAT sales price of 45
            // in ZAR, with 100 available and status Current.
            context.SupplierPricelistParts.Add(new SupplierPricelistPart
            {
                SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSupplierName = "CAT",
                SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPricelistStatus = "Current",
                SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsPartNumber = "7X-2054",
                SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsDescription = "Bolt",
                SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsCurrency = "ZAR",
                SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsSalesPrice = 45m,
                SupplierPricelistParts_SupplierPricelistParts_SupplierPricelistPartsAvailability = 100
            });
            // Nothing is written before this call. The argument is the user id, 1, the same recId
            // as the user handed to the repository below.
            context.SaveChanges(1);
        }

        // Only recId is set; the repository calls below receive this object as the acting user.
        var user = new oUser { recId = 1 };
        var quotes = new oQuotesRepository();
        // The returned quote supplies the itemID that processing and the read-back below key on.
        // The default margin is passed as the text "25", not as a number.
        var quote = quotes.Create(user, new oQuotes
        {
            QuoteInformation_CustomerTradingName = "Acme Mining",
            None_QuoteInformation_QuoteDate = DateTime.Today,
            QuoteItems_QuoteItems_QuoteItemsDefaultMargin = "25"
        });
        // Sends three lines: one part held in stock, one found only on a price list, and a third
        // with an empty part number and quantity 1.
        quotes.ProcessEnquiryItems(user, quote.itemID, new[]
        {
            new oQuoteEnquiryItems { QuoteEnquiryItems_QuoteEnquiryItems_Sequence = 1, QuoteEnquiryItems_QuoteEnquiryItems_PartNumber = "1R-0750", QuoteEnquiryItems_QuoteEnquiryItems_Quantity = 4 },
            new oQuoteEnquiryItems { QuoteEnquiryItems_QuoteEnquiryItems_Sequence = 2, QuoteEnquiryItems_QuoteEnquiryItems_PartNumber = "7X-2054", QuoteEnquiryItems_QuoteEnquiryItems_Quantity = 10 },
            new oQuoteEnquiryItems { QuoteEnquiryItems_QuoteEnquiryItems_Sequence = 3, QuoteEnquiryItems_QuoteEnquiryItems_PartNumber = "", QuoteEnquiryItems_QuoteEnquiryItems_Quantity = 1 }
        });

        Console.WriteLine("Quote " + quote.QuoteInformation_QuoteNumber + " for " + quote.QuoteInformation_CustomerTradingName);
        // The first context was disposed before the repository ran, so a new one reads what
        // processing saved.
        using (var context = new QuotesContext())
        {
            Console.WriteLine("Request lines:");
            // Lists only active rows whose ParentSurfaceItemId equals the quote's itemID, in
            // item-sequence order. Rows of other quotes and inactive rows are left out.
            foreach (var line in context.QuoteRequestItems.Where(p => p.ParentSurfaceItemId == quote.itemID && p.isActive == true).OrderBy(p => p.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence))
                Console.WriteLine("  {0}. {1} (master {2}) {3} x{4}", line.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsItemSequence,
                    line.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsPartNumber, line.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsMasterNumber,
                    line.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsDescription, line.QuoteRequestItems_QuoteRequestItems_QuoteRequestItemsQuantityRequired);
            Console.WriteLine("Stock and supplier options:");
            // Cost and price print with the 0.00 format, so a cost of 310.5 prints as 310.50.
            foreach (var option in context.QuoteItems.Where(p => p.ParentSurfaceItemId == quote.itemID && p.isActive == true).OrderBy(p => p.QuoteItems_QuoteItems_QuoteItemsSequenceNumber))
                Console.WriteLine("  {0} from {1}: {2} available, cost {3:0.00}, price {4:0.00}", option.QuoteItems_QuoteItems_QuoteItemsPartNumber,
                    option.QuoteItems_QuoteItems_QuoteItemsSupplier, option.QuoteItems_QuoteItems_QuoteItemsQuantityAvailable,
                    option.QuoteItems_QuoteItems_QuoteItemsCostPrice, option.QuoteItems_QuoteItems_QuoteItemsSellingPrice);
        }
    }
}
