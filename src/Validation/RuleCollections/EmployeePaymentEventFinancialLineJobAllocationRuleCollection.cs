/*
 * Declares the rules for a job allocation on a payment event financial line: its single rule ties
 * the JobId key to EmployeePaymentEventFinancialLineJobAllocationValidation.ValidateJobExists at
 * High severity.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.ValueObjects.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.EntityValidation.Payroll;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
		public class EmployeePaymentEventFinancialLineJobAllocationRuleCollection : RuleCollection<IEmployeePaymentEventFinancialLineJobAllocation>
		{
				#region Compile time constants

				private static readonly string PROPERTY_JOB_ID = ObjectDescriber.GetName<IEmployeePaymentEventFinancialLineJobAllocation, int>(e => e.JobId);

				#endregion

				public EmployeePaymentEventFinancialLineJobAllocationRuleCollection()
				{
						// Only job existence is checked; no other member of the allocation has a
						// rule in this collection.
						this.Add(new BusinessRule(EmployeePaymentEventFinancialLineJobAllocationValidation.ValidateJobExists, Severity.High, PROPERTY_JOB_ID,
								"Job id does not exists"));
				}
		}
}
