using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Core;

using VALNEVIK.Huxley.Services.Core;

using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace Huxley.Services.PayrollAU.EventManagement
{
    /// <summary>
    /// Methods for working with <c>TimeSheetEntryTransactionService</c> business objects.
    /// </summary>
    [RegisterProfiledType(typeof(ITimeSheetEntryTransactionService))]	
	[EndpointContract(typeof(IIntTimesheetEntryTransactionService))]
    public partial class TimeSheetEntryTransactionService :
        BusinessObjectService<VALNEVIK.Huxley.API.Entities.PayrollAU.ITimeSheetEntryTransaction, ISAPITimeSheetEntryTransaction>,
        ISAPITimeSheetEntryTransactionService
    {
        #region Constructor

        /// <summary>
        /// Initialises a new instance of the <c>TimeSheetEntryTransactionService</c> class with the specified database.
        /// </summary>
        /// <param name="cf">The company file to load from.</param>
        public TimeSheetEntryTransactionService(VALNEVIK.Huxley.API.Core.ICompanyFile cf)
            : base(cf)
        {
        }
        #endregion	
        
        #region Public Methods

        /// <summary>
		/// Gets a new TimeSheetEntryTransactionLine
		/// </summary> 
		/// <returns>The matching <c>ITimeSheetEntryTransactionLine</c> object instance of the business object.</returns>
		public VALNEVIK.Huxley.API.Entities.PayrollAU.ITimeSheetEntryTransactionLine GetNewTimeSheetEntryTransactionLine()
        {
            // The line comes from the repository unattached; adding it to a transaction's Lines
            // decides which timesheet entry its HoursPaid is applied to when the transaction is
            // inserted.
            return TimeSheetEntryTransactionRepository.GetNewTimeSheetEntryTransactionLine();
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Called by InsertItem.  Can be overridden for entity specific additional logic.
        /// </summary>
        /// <param name="ds">Database Context.</param>
        /// <param name="item">TimeSheetEntryTransaction entity.</param>
        protected override void OnInsertItem(VALNEVIK.Huxley.API.Core.IDataSession ds, VALNEVIK.Huxley.API.Entities.PayrollAU.ITimeSheetEntryTransaction item)
        {
            // Update HoursPaid on all TimeSheet Entries
            this.UpdateTimeSheets(ds, item);
        }
        /// <summary>
        /// Called by DeleteItem.  Can be overridden for entity specific additional logic.
        /// </summary>
        /// <param name="ds">Database Context.</param>
        /// <param name="itemToDelete">TimeSheetEntryTransaction entity.</param>
        protected override void OnBeforeItemDelete(VALNEVIK.Huxley.API.Core.IDataSession ds, VALNEVIK.Huxley.API.Entities.PayrollAU.ITimeSheetEntryTransaction itemToDelete)
        {
            // The base hook runs before the reversal, so the reversal applies to the transaction
            // as the base left it.
            base.OnBeforeItemDelete(ds, itemToDelete);
            // Passing true subtracts each line's HoursPaid, undoing exactly what OnInsertItem
            // added, so inserting and then deleting one transaction leaves every entry's HoursPaid
            // as it was.
            this.UpdateTimeSheets(ds, itemToDelete, true);
        }
        #endregion


        #region private methods

        /// <summary>
        /// Each read creates a new service instance from the application, so no timesheet service
        /// state is held by this class between calls.
        /// </summary>
        private VALNEVIK.Huxley.Services.API.PayrollAU.Services.ISAPITimesheetEntryService TimeSheetEntryService
        {
            get
            {
                return (VALNEVIK.Huxley.Services.API.PayrollAU.Services.ISAPITimesheetEntryService)CompanyFile.Application.CreateService<ITimesheetEntryService>(this.CompanyFile);
            }
        }
        #endregion
        /// <summary>
        /// Shared by insert and delete so both adjust HoursPaid by the same amounts. For example,
        /// an entry at 10 hours with a line of 3 goes to 13 on insert and back to 10 on delete.
        /// </summary>
        private void UpdateTimeSheets(VALNEVIK.Huxley.API.Core.IDataSession ds, VALNEVIK.Huxley.API.Entities.PayrollAU.ITimeSheetEntryTransaction item, bool isItemBeingDeleted = false)
        {
            // Writes go through the repository, inside the caller's data session, rather than the
            // service's update path.
            var timesheetEntryRepo = ((ITimesheetEntryRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPITimesheetEntry>());

            // A transaction with no lines changes nothing. Two lines that point at the same entry
            // are each applied in turn, so both amounts count.
            foreach (var transactionLine in item.Lines)
            {
                // Each entry is reloaded inside the caller's session so the change joins that
                // session's pending work.
                var timeSheet = (ISAPITimesheetEntry)TimeSheetEntryService.GetItemById(ds, transactionLine.TimeSheetEntryId);
                if (isItemBeingDeleted)
                {
                    timeSheet.HoursPaid -= transactionLine.HoursPaid;
                }
                else
                {
                    timeSheet.HoursPaid += transactionLine.HoursPaid;
                }
                // The session is cast to a unit of work because the repository update needs one;
                // the save is left to the caller.
                timesheetEntryRepo.Update((VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork)ds, timeSheet);
            }
        }
    }
}
