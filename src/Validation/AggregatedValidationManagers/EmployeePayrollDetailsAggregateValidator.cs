/*
 * Validates an employee payroll details aggregate by running the validation service on the root
 * object and then on each of its standard pay lines. All results are returned together in one
 * list. The attribute registers the class for ISAPIEmployeePayrollDetails. The company file given
 * to the constructor is used to create the service and is passed to every Validate call.
 */
namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.API;
    using VALNEVIK.Huxley.Utilities.Extensions;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

    [RegisterAggregateValidator(typeof(ISAPIEmployeePayrollDetails))]
    public class EmployeePayrollDetailsAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Company file supplied at construction; each call to ValidateAggregate uses it to create
        /// a service and passes it to every Validate call.
        /// </summary>
        private ICompanyFile _companyFile;

        public EmployeePayrollDetailsAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var completeValidationResult = new List<IValidationResult>();
            // A new service is created on every call. The direct cast throws InvalidCastException
            // if the created service does not implement ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(_companyFile);

            var parentResult = validationService.Validate(aggregateRoot, _companyFile, dataSession);
            completeValidationResult.AddRange(parentResult);

            // Any root that is not an IEmployeePayrollDetails makes this cast throw
            // InvalidCastException, but only after the root's own results have been gathered.
            var employeePayrollDetails = (IEmployeePayrollDetails)aggregateRoot;
            // Root results come first, then line results in enumeration order. With an empty
            // StandardPay only the root results are returned, and a null StandardPay makes the
            // foreach throw NullReferenceException.
            foreach (var employeePayrollDetailsLine in employeePayrollDetails.StandardPay)
            {
                var childResult = validationService.Validate(employeePayrollDetailsLine, _companyFile, dataSession);
                completeValidationResult.AddRange(childResult);
            }

            return completeValidationResult;
        }
    }
}
