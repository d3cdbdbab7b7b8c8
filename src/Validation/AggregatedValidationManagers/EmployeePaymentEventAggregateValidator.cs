/*
 * Validates an employee payment event together with its parts: the event root, every line, the job
 * allocations of each financial line, and each payment allocation with its banking details. Every
 * piece goes through the same service's Validate method, and all results are gathered into one
 * list in that order. An event with no lines and no allocations yields only the root's results.
 */
namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.API;
    using System.Collections.Generic;

    /// <summary>
    /// A validator for a <see cref="ISAPIEmployeePaymentEvent"/> aggregate object.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIEmployeePaymentEvent))]
    public class EmployeePaymentEventAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Readonly company file, assigned once. It creates the service and is passed to it as
        /// context for every Validate call below.
        /// </summary>
        private readonly ICompanyFile _companyFile;

        /// <inheritdoc />
        public EmployeePaymentEventAggregateValidator(ICompanyFile companyFile)
        {
            // Not null-checked. A null value throws NullReferenceException when ValidateAggregate
            // creates the service.
            _companyFile = companyFile;
        }

        /// <inheritdoc />
        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // Accumulates the results of every Validate call, in the order the calls are made.
            var validationResults = new List<IValidationResult>();

            // One service instance is created per call and reused for the root and every child
            // object.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);
            // The root is checked first, so its results always head the returned list.
            var aggregateRootResults = validationService.Validate(aggregateRoot, _companyFile, dataSession);
            validationResults.AddRange(aggregateRootResults);

            // The cast comes after the root check, so a root of another type throws
            // InvalidCastException here, after the service has already run once.
            var employeePaymentEvent = (ISAPIEmployeePaymentEvent)aggregateRoot;
            
            // Validate lines
            foreach (var line in employeePaymentEvent.Lines)
            {
                // Every line is checked whatever its concrete type.
                var lineResults = validationService.Validate(line, _companyFile, dataSession);
                validationResults.AddRange(lineResults);

                // Only lines that are ISAPIEmployeePaymentEventFinancialLine carry a
                // JobAllocationList. Other line types get just their own check.
                if (line is ISAPIEmployeePaymentEventFinancialLine financialLine)
                {
                    foreach (var jobAllocation in financialLine.JobAllocationList)
                    {
                        // Job allocation results directly follow their line's results. For
                        // example, a line with three allocations adds its own results, then three
                        // more result sets.
                        var jobAllocationResults = validationService.Validate(jobAllocation, _companyFile, dataSession);
                        validationResults.AddRange(jobAllocationResults);
                    }
                }
            }

            // Validate payment Allocations
            foreach (var allocation in employeePaymentEvent.EmployeePaymentEventAllocations)
            {
                // Each entry's Value holds the allocation; the entry key is not used here.
                var item = allocation.Value;
                var employeePaymentEventAllocationResults = validationService.Validate(item, _companyFile, dataSession);
                validationResults.AddRange(employeePaymentEventAllocationResults);

                // Banking details are checked immediately after their allocation, so results
                // alternate: allocation, banking, allocation, banking.
                var bankingResults = validationService.Validate(item.BankingDetails, _companyFile, dataSession);
                validationResults.AddRange(bankingResults);
            }

            // Worked count: a root with two lines, one of them financial with three job
            // allocations, plus one payment allocation, makes 1+2+3+2 = 8 Validate calls.
            return validationResults;
        }
    }
}
