using System;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    public interface ISAPITaxTableService
    {
        DateTime? LoadTaxTableForDate(DateTime date, bool retrieveTaxTableDataIfUnavailable = true);

        bool TryLoadTaxTable(DateTime date, out DateTime? revisionDate);
    }
}
