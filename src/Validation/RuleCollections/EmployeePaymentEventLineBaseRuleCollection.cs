/*
 * Declares the rule collection for the base payment event line type. Its constructor registers no
 * rules, so an instance holds only what the base RuleCollection constructor adds, if anything.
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
		public class EmployeePaymentEventLineBaseRuleCollection : RuleCollection<IEmployeePaymentEventLineBase>
		{
				public EmployeePaymentEventLineBaseRuleCollection()
				{

				}
		}
}
