/*
 * Builds the rule set for a deduction payroll category: the constructor registers each
 * BusinessRule against a property key, and every key is a static string obtained from a lambda
 * over an IDeductionPayrollCategory member. Enum fields get paired integer minimum and maximum
 * rules, and percentages and amounts get bound and precision rules. Name uniqueness, exempt tax
 * categories, referenced payroll categories and the account are checked by other delegates. Every
 * rule is High severity except the liability-account check on AccountId, which is Low.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
		public class DeductionPayrollCategoryRuleCollection : RuleCollection<IDeductionPayrollCategory>
		{
				#region Compile time constants
				/// <summary>
				/// Each key comes from a lambda over the member rather than a literal, so renaming
				/// or removing that member breaks the build instead of leaving a stale key. As
				/// static readonly fields, the keys are evaluated once per type.
				/// </summary>
				private static readonly string PROPERTY_CalculationBasis = ObjectDescriber.GetName<IDeductionPayrollCategory, VALNEVIK.Huxley.API.Enums.Payroll.DeductionCalculationBasis>(e => e.CalculationBasis);
				private static readonly string PROPERTY_CalculationBasisPeriod = ObjectDescriber.GetName<IDeductionPayrollCategory, VALNEVIK.Huxley.API.Enums.Payroll.DeductionCalculationBasisPeriod>(e => e.CalculationBasisPeriod);
				private static readonly string PROPERTY_CalculationBasisPercentage = ObjectDescriber.GetName<IDeductionPayrollCategory, decimal>(e => e.CalculationBasisPercentage);
				private static readonly string PROPERTY_CalculationBasisAmount = ObjectDescriber.GetName<IDeductionPayrollCategory, decimal>(e => e.CalculationBasisAmount);
				private static readonly string PROPERTY_LimitType = ObjectDescriber.GetName<IDeductionPayrollCategory, VALNEVIK.Huxley.API.Enums.Payroll.PayrollCategoryLimit>(e => e.LimitType);
				private static readonly string PROPERTY_LimitBasisPeriod = ObjectDescriber.GetName<IDeductionPayrollCategory, VALNEVIK.Huxley.API.Enums.Payroll.PayrollLimitBasisPeriod>(e => e.LimitBasisPeriod);
				private static readonly string PROPERTY_LimitPercentage = ObjectDescriber.GetName<IDeductionPayrollCategory, decimal>(e => e.LimitPercentage);
				private static readonly string PROPERTY_LimitAmount = ObjectDescriber.GetName<IDeductionPayrollCategory, decimal>(e => e.LimitAmount);
				private static readonly string PROPERTY_Description = ObjectDescriber.GetName<IDeductionPayrollCategory, string>(e => e.Description);
				private static readonly string PROPERTY_ExemptTaxpayrollCategories = ObjectDescriber.GetName<IDeductionPayrollCategory, IList<IDeductionExemptPayrollCategoryRef>>(e => e.ExemptTaxpayrollCategories);
				private static readonly string PROPERTY_CALCULATIONBASIS_PAYROLL_CATEGORY = ObjectDescriber.GetName<IDeductionPayrollCategory, IDeductionCalculationBasisPayrollCategoryRef>(e => e.CalculationBasisPayrollCategory);
				private static readonly string PROPERTY_LIMIT_PAYROLL_CATEGORY = ObjectDescriber.GetName<IDeductionPayrollCategory, IDeductionLimitPayrollCategoryRef>(e => e.LimitPayrollCategory);
				private static readonly string PROPERTY_ACCOUNT_ID = ObjectDescriber.GetName<IDeductionPayrollCategory, int?>(e => e.AccountId);
				#endregion

				public DeductionPayrollCategoryRuleCollection()
				{
						// CalculationBasis is an enum checked with the integer min and max rules.
						// The two are separate rules sharing one message, so falling below or
						// above the range gives the same text. The other enum fields below follow
						// this pattern.
						this.Add(new BusinessRule(CommonBusinessRules.IntegerMinValue,
								Severity.High,
								PROPERTY_CalculationBasis,
								"Calculation basis value is not in the range."));
						this.Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue,
								Severity.High,
								PROPERTY_CalculationBasis,
								"Calculation basis value is not in the range."));

						this.Add(new BusinessRule(CommonBusinessRules.IntegerMinValue,
								Severity.High,
								PROPERTY_CalculationBasisPeriod,
								"Calculation basis period value is not in the range."));
						this.Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue,
								Severity.High,
								PROPERTY_CalculationBasisPeriod,
								"Calculation basis period value is not in the range."));

						// By their messages, the percentage band is 0% to 1000% with precision 5.
						// The limit percentage below repeats these three rules and messages, so a
						// change to one group should be mirrored in the other.
						this.Add(new BusinessRule(CommonBusinessRules.DecimalMinValue,
								Severity.High,
								PROPERTY_CalculationBasisPercentage,
								"Percent may not be less than 0%."));
						this.Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue,
								Severity.High,
								PROPERTY_CalculationBasisPercentage,
								"Percent may not be greater than 1000%."));
						this.Add(new BusinessRule(CommonBusinessRules.DecimalPrecision,
								Severity.High,
								PROPERTY_CalculationBasisPercentage,
								"Percent precision is 5."));
						// The calculation basis amount gets only a precision rule and no bound
						// rule is registered for it here, whereas the limit amount below also gets
						// a minimum, which its message gives as 0.
						this.Add(new BusinessRule(CommonBusinessRules.DecimalPrecision,
								Severity.High,
								PROPERTY_CalculationBasisAmount,
								"Calculation basis amount precision is 2."));
						this.Add(new BusinessRule(CommonBusinessRules.IntegerMinValue,
								Severity.High,
								PROPERTY_LimitType,
								"Limit type value is not in the range."));
						this.Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue,
								Severity.High,
								PROPERTY_LimitType,
								"Limit type value is not in the range."));

						this.Add(new BusinessRule(CommonBusinessRules.IntegerMinValue,
								Severity.High,
								PROPERTY_LimitBasisPeriod,
								"Limit basis period value is not in the range."));
						this.Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue,
								Severity.High,
								PROPERTY_LimitBasisPeriod,
								"Limit basis period value is not in the range."));

						this.Add(new BusinessRule(CommonBusinessRules.DecimalMinValue,
								Severity.High,
								PROPERTY_LimitPercentage,
								"Percent may not be less than 0%."));
						this.Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue,
								Severity.High,
								PROPERTY_LimitPercentage,
								"Percent may not be greater than 1000%."));
						this.Add(new BusinessRule(CommonBusinessRules.DecimalPrecision,
								Severity.High,
								PROPERTY_LimitPercentage,
								"Percent precision is 5."));

						this.Add(new BusinessRule(CommonBusinessRules.DecimalMinValue,
								Severity.High,
								PROPERTY_LimitAmount,
								"Limit amount may not be less than 0."));
						this.Add(new BusinessRule(CommonBusinessRules.DecimalPrecision,
								Severity.High,
								PROPERTY_LimitAmount,
								"Limit amount precision is 2."));

						// Uniqueness is keyed on Description, so the duplicate-name message is
						// reported on the description field.
						this.Add(new BusinessRule(DeductionPayrollCategoryValidation.ValidateNameUnique,
								Severity.High,
								PROPERTY_Description,
								"You already have a deduction category with this name."));

						// Keyed on the whole exempt list, so one message covers the list rather
						// than naming an entry in it.
						this.Add(new BusinessRule(DeductionPayrollCategoryValidation.ValidateExemptListAreValidTaxCategory,
								Severity.High,
								PROPERTY_ExemptTaxpayrollCategories,
								"Exemption type in deduction category must be all of tax category"));

						// The two category references use separate delegates and keys, so a
						// missing calculation basis category and a missing limit category are
						// reported on different fields.
						this.Add(new BusinessRule(DeductionPayrollCategoryValidation.ValidCalculationBasisPayrollCategory,
								Severity.High,
								PROPERTY_CALCULATIONBASIS_PAYROLL_CATEGORY,
								"Calculation Basis Payroll Category does not exist."));

						this.Add(new BusinessRule(DeductionPayrollCategoryValidation.ValidLimitPayrollCategory,
								Severity.High,
								PROPERTY_LIMIT_PAYROLL_CATEGORY,
								"Limit Payroll Category does not exist."));

						// AccountId carries two rules under one key: a High-severity existence
						// check, then a Low-severity check with an advisory message. A
						// non-liability account is therefore reported at a lower severity than an
						// account id that does not exist.
						this.Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired,
								Severity.High,
								PROPERTY_ACCOUNT_ID,
								"Account Id does not exist."));
						this.Add(new BusinessRule(DeductionPayrollCategoryValidation.IsLiabilityAccount,
								Severity.Low,
								PROPERTY_ACCOUNT_ID,
								"The account for deductions withheld is usually a liability account."));
				}
		}
}
