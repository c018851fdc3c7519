// Stand-in for System.Data.Entity.Design.PluralizationServices.PluralizationService, a .NET
// Framework assembly that .NET 10 lacks. It hands on to Entity Framework 6's English service.
using System;
using System.Data.Entity.Infrastructure.Pluralization;
using System.Globalization;

namespace System.Data.Entity.Design.PluralizationServices
{
    public abstract class PluralizationService
    {
        public static PluralizationService CreateService(CultureInfo culture)
        {
            // Only English is supported; the invariant culture is taken as English.
            if (culture.TwoLetterISOLanguageName != "en" && !culture.Equals(CultureInfo.InvariantCulture))
                throw new NotImplementedException("Pluralization is only supported for English, not " + culture.Name);
            return new EnglishService();
        }

        public abstract string Pluralize(string word);

        private class EnglishService : PluralizationService
        {
            private readonly EnglishPluralizationService english = new EnglishPluralizationService();

            public override string Pluralize(string word) { return english.Pluralize(word); }
        }
    }
}
