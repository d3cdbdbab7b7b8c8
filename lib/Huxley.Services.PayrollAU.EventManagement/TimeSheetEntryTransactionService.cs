using VALNEVIK.Huxley.BusinessLayer.API.Repositories;

namespace Huxley.Services.PayrollAU.EventManagement
{
    /// <summary>
    /// The other half of TimeSheetEntryTransactionService: its repository.
    /// </summary>
    public partial class TimeSheetEntryTransactionService
    {
        private ITimeSheetEntryTransactionRepository TimeSheetEntryTransactionRepository => (ITimeSheetEntryTransactionRepository)Repository;
    }
}
