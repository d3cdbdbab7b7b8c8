using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.Core.Data;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.Core
{
    /// <summary>
    /// Helper functions for performing changes against the database
    /// </summary>
    public static class DatabaseHelper
    {
        /// <summary>
        /// Apply database changes within a new unit of work and submit them.
        /// </summary>
        internal static bool ApplyDatabaseChange(this VALNEVIK.Huxley.API.Core.ICompanyFile companyFile, Action<IUnitOfWork> code)
        {
            // Both arguments are checked before a unit of work is opened, so a bad call never
            // creates one.
            if(companyFile == null)
                throw new ArgumentNullException("companyFile");
            if (code == null)
                throw new ArgumentNullException("code");
            using (var uow = ((ISAPICompanyFile)companyFile).GetNewUnitOfWork())
            {
                // If the callback throws, SubmitChanges is skipped and the unit of work is still
                // disposed. The returned value is whatever SubmitChanges reports.
                code(uow);
                return uow.SubmitChanges();
            }
        }
    }
}
