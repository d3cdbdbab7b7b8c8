using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using VALNEVIK.Huxley.API.OperationConditions;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Performs aggregate validation for the <see cref="ISAPIEmployeePaymentSummary"/> class.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIEmployeePaymentSummary))]
    public class EmployeePaymentSummaryAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Set once in the constructor; the service creation in ValidateAggregate reads Application
        /// from it, so a null company file fails there rather than at construction.
        /// </summary>
        private readonly ICompanyFile _companyFile;

        public EmployeePaymentSummaryAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Validates the aggregate root and children for an <see cref="ISAPIEmployeePaymentSummary"/>
        /// </summary>
        /// <returns>Results of the validation.</returns>
        /// <param name="aggregateRoot">
        /// The aggregate root.
        /// </param>
        /// <param name="dataSession">
        /// The data Session.
        /// </param>
        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            //Create container for all results;
            List<IValidationResult> allResults = new List<IValidationResult>();

            //Create validation service.
            ISAPIValidationService validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);

            // The root is validated before its children so that root results come first in the
            // returned list, followed by ETP results and then line results.
            IEnumerable<IValidationResult> rootResults = validationService.Validate(aggregateRoot, _companyFile, dataSession);
            allResults.AddRange(rootResults);

            //Cast to ISAPIEmployeePaymentSummary
            var summary = (ISAPIEmployeePaymentSummary)aggregateRoot;

           
            //Validate EtpDetails
            IEtpDetails etpDetails = summary.EtpInformation;

            // ETP information is optional on a summary; when it is null no ETP results are added
            // and validation moves on to the lines.
            if (etpDetails != null)
            {
                IEnumerable<IValidationResult> etpResults = validationService.Validate(etpDetails, _companyFile, dataSession);
                allResults.AddRange(etpResults);
            }
            //validate lines
            foreach (IReportableEmployeePaymentSummaryField field in summary.Lines)
            {
                // Each line is validated on its own and its results are appended in line order; an
                // empty Lines collection adds nothing.
                IEnumerable<IValidationResult> fieldResults = validationService.Validate(field, _companyFile, dataSession);
                allResults.AddRange(fieldResults);
            }

            //Return results.
            return allResults;

        }
    }
}
