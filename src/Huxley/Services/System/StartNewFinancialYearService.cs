/*
 * Starts a new financial year for a company file in two stages. First, when the last month is
 * valid, it prepares the account registers inside a unit of work: it recalculates the register
 * header from a chosen date and creates future earnings registers. Then it runs the year-end
 * process through RunNewStack under the name "InvokeStartNewFinancialYearProcess", passing a
 * dynamic container that carries the last month. Any error in the returned validation results
 * throws HuxleyValidationException. Warnings either make the call return false or are ignored,
 * depending on haltOnWarnings. The shorter overloads differ: one discards results and ignores
 * warnings, the other returns results and halts on warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALNEVIK.ARLive.Dynamic;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ApplicationServices.Container;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Exceptions;

using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Core;

using VALNEVIK.Huxley.Services.ARLiveBridge;

using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.API.Services.Entities;

using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.System;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.System;
using VALNEVIK.Huxley.Utilities;


namespace Huxley.Services.System
{
    [EndpointContract(typeof (IStartNewFinancialYearService))]
    [RegisterProfiledType(typeof (IStartNewFinancialYearService))]
    public class StartNewFinancialYearService : VALNEVIK.Huxley.Services.Core.Service, ISAPIStartNewFinancialYearService
    {
        public StartNewFinancialYearService(ICompanyFile cf) : base(cf) { }

        public bool StartNewFinancialYear(int lastMonth, bool removeAuditTrailEntries)
        {
            IEnumerable<IValidationResult> warnings;
            return StartNewFinancialYear(lastMonth, removeAuditTrailEntries, out warnings, false);
        }

        public bool StartNewFinancialYear(int lastMonth, bool removeAuditTrailEntries, out IEnumerable<IValidationResult> results)
        {
            return StartNewFinancialYear(lastMonth, removeAuditTrailEntries, out results, true);
        }

        public bool StartNewFinancialYear(int lastMonth, bool removeAuditTrailEntries, out IEnumerable<IValidationResult> results, bool haltOnWarnings)
        {
            // Only a month from 1 to 12 triggers register preparation; any other value goes
            // straight to the new-stack run below.
            if (lastMonth >= 1 && lastMonth <= 12)
            {
                using (IUnitOfWork unitOfWork = CompanyFile.GetNewUnitOfWork(false))
                {
                    IAccountingProperties props = CompanyFile.AccountingProperties;

                    int startyear = props.CurrentFiscalYear;
                    int startmonth = props.LastFiscalMonth;

                    DateTime currentDate = props.ConvertDate.Date;

                    // Gives the first day of a twelve-month year ending in lastMonth. With
                    // startmonth 6 and lastMonth 12, the year stays startyear, and December 1
                    // minus 11 months gives January 1 of startyear. With startmonth 12 and
                    // lastMonth 6, including equal months, the year becomes startyear+1, and June
                    // 1 minus 11 months gives July 1 of startyear.
                    DateTime newEarningsDate = new DateTime((startmonth < lastMonth ? startyear : startyear + 1), lastMonth, 1).AddMonths(-11);
                    
                    
                    ISAPIAccountRegisterService accountRegisterService =
                        (ISAPIAccountRegisterService)CompanyFile.Application.CreateService<IAccountRegisterService>(CompanyFile);

                    // The header is recalculated from the later of the conversion date and the new
                    // earnings start date.
                    accountRegisterService.RecalculateAccountRegisterHeader(unitOfWork,
                        (currentDate > newEarningsDate ? currentDate : newEarningsDate));
                        
                    accountRegisterService.CreateFutureEarningsAccountRegisters(unitOfWork);
                        
                }

               
            }

            return StartNewFinancialYearInNewStack(lastMonth, out results, haltOnWarnings);
        }

        public bool StartNewFinancialYearInNewStack(int lastMonth, out IEnumerable<IValidationResult> results, bool haltOnWarnings)
        {
            IStartNewFinancialYearContainer container = ARLiveDynamicType<IStartNewFinancialYearContainer>.NewInstance();

            container.LastMonth = lastMonth;

            // ignoreWarnings is the inverse of haltOnWarnings. ToList materialises the results so
            // the loop and both checks below all see the same list.
            results = RunInNewStack(CompanyFile, container, !haltOnWarnings).ValidationResults.ToList();


            // Clears each result's business object reference before the results are returned or
            // carried in the exception.
            results.ForEach(a => a.BusinessObject = null);

            // An error always throws, whatever the value of haltOnWarnings.
            if (results.Any(x => x.Severity == Severity.Error))
            {
                throw new HuxleyValidationException(results);
            }

            if (haltOnWarnings)
            {
                // When halting on warnings, a single warning makes the call return false.
                return results.Any(x => x.Severity == Severity.Warning) == false;
            }
            return true;
        }

        /// <summary>
        /// Static, so the year-end run can be started with just a company file and a container,
        /// without a service instance.
        /// </summary>
        public static StartNewFinancialYearContainerReturn RunInNewStack(ICompanyFile companyFile, IStartNewFinancialYearContainer container, bool ignoreWarnings)
        {
            return RunNewStack.Execute<StartNewFinancialYearContainerReturn>("InvokeStartNewFinancialYearProcess", companyFile, container, ignoreWarnings);
        }

        public class StartNewFinancialYearContainerReturn
        {
            public IEnumerable<IValidationResult> ValidationResults { get; set; }
        }

    }
}
