/*
 * Assembles the rules checked on an employee payment event: pay period dates, lines, employee
 * card, payment allocations, address, event number and occurrence date. Each rule pairs a
 * validation delegate, mostly from EmployeePaymentEventValidation, with a severity, a property key
 * and a message. The two date-required rules also carry RuleType.Traditional and a validation
 * code. Only the duplicate cheque number rule is Low severity.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.ValueObjects.PayrollAU;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.API.ValueObjects.ValidationContext.Payroll;
using VALNEVIK.Huxley.Services.Validation.EntityValidation.Payroll;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
		public class EmployeePaymentEventRuleCollection :
				RuleCollection<IEmployeePaymentEvent>
		{
				#region Compile time constants

				/// <summary>
				/// Keys are derived from lambdas over IEmployeePaymentEvent, with the generic
				/// argument set to each member's declared type, such as DateTime? for the pay
				/// period dates and DateTime for DateOccurred.
				/// </summary>
				private static readonly string PROPERTY_PAY_PERIOD_START = ObjectDescriber.GetName<IEmployeePaymentEvent, DateTime?>(e => e.PayPeriodStart);
				private static readonly string PROPERTY_PAY_PERIOD_END = ObjectDescriber.GetName<IEmployeePaymentEvent, DateTime?>(e => e.PayPeriodEnd);
				private static readonly string PROPERTY_LINES = ObjectDescriber.GetName<IEmployeePaymentEvent, IList<IEmployeePaymentEventLineBase>>(e => e.Lines);
				private static readonly string PROPERTY_ALLOCATIONS = ObjectDescriber.GetName<IEmployeePaymentEvent, IDictionary<int, IEmployeePaymentEventAllocation>>(e => e.EmployeePaymentEventAllocations);
				private static readonly string PROPERTY_CARD = ObjectDescriber.GetName<IEmployeePaymentEvent, int?>(e => e.CardId);
				private static readonly string PROPERTY_ADDRESS = ObjectDescriber.GetName<IEmployeePaymentEvent, string>(e => e.Address);
				private static readonly string PROPERTY_EVENTID = ObjectDescriber.GetName<IEmployeePaymentEvent, string>(e => e.EventId);
				private static readonly string PROPERTY_DATEOCCURRED = ObjectDescriber.GetName<IEmployeePaymentEvent, DateTime>(e => e.DateOccurred);

				#endregion

				public EmployeePaymentEventRuleCollection()
				{
						// Both required-date rules share
						// ValidationCodes.PayrollEventCaptionRequired, so a missing start and a
						// missing end produce the same code and differ only by property key and
						// message.
						Add(new BusinessRule(CommonBusinessRules.DateTimeRequired, Severity.High, PROPERTY_PAY_PERIOD_START, "Pay Period Start Date required.", RuleType.Traditional, ValidationCodes.PayrollEventCaptionRequired));
						Add(new BusinessRule(CommonBusinessRules.DateTimeRequired, Severity.High, PROPERTY_PAY_PERIOD_END, "Pay Period End Date required.", RuleType.Traditional, ValidationCodes.PayrollEventCaptionRequired));
						// The end-after-start check is registered once per date key, so a reversed
						// period is reported against both PayPeriodStart and PayPeriodEnd.
						Add(new BusinessRule(EmployeePaymentEventValidation.ValidatePayPeriodEndAfterStart, Severity.High, PROPERTY_PAY_PERIOD_START,
								"Pay Period End cannot be before Pay Period Start"));
						Add(new BusinessRule(EmployeePaymentEventValidation.ValidatePayPeriodEndAfterStart, Severity.High, PROPERTY_PAY_PERIOD_END,
								"Pay Period End cannot be before Pay Period Start"));
						// Two separate delegates are keyed on Lines: one for payroll category ids
						// repeated across lines, one for hourly wage lines with linked
						// entitlements.
						Add(new BusinessRule(EmployeePaymentEventValidation.LinesHaveUniquePayrollCategoryId, Severity.High, PROPERTY_LINES,
								"PayrollCategory Id's may only appear on a single line."));
						Add(new BusinessRule(EmployeePaymentEventValidation.HourlyWagesLinesWithLinkedEntitlementsHaveEntitlementsAssigned, Severity.High, PROPERTY_LINES,
								"Hourly Wages lines with multiple entitlements should have an entitlement assigned."));
						Add(new BusinessRule(EmployeePaymentEventValidation.EmployeeIdExists, Severity.High, PROPERTY_CARD,
								"CardId must refer to a valid employee and not be null."));
						// Three rules are keyed on the allocations dictionary. By their messages
						// they cover a total percentage ceiling of 100%, allocations required for
						// an electronic payment method, and, last, a minimum amount that applies
						// when the event is not a reversal.
						Add(new BusinessRule(EmployeePaymentEventValidation.ValidateTotalPercentage, Severity.High, PROPERTY_ALLOCATIONS,
								"Allocations have percentages with a total more than 100%."));
						Add(new BusinessRule(EmployeePaymentEventValidation.ValidateElectronicPaymentMethodHasPaymentAllocations, Severity.High, PROPERTY_ALLOCATIONS,
								"Electronic payment method requires payment allocations."));

						Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.High, PROPERTY_ADDRESS, "Address exceeds maximum length."));
						// The duplicate cheque number check comes from BaseTransferEventValidation
						// rather than EmployeePaymentEventValidation, and is Low severity with a
						// warning message.
						Add(new BusinessRule(BaseTransferEventValidation.ValidationDuplicateChequeNumber, Severity.Low, PROPERTY_EVENTID,
								"Duplicate journal number warning"));
						Add(new BusinessRule(EmployeePaymentEventValidation.ValidateCurrentPayrollYear, Severity.High, PROPERTY_DATEOCCURRED,
								"You may only enter paycheques for your current payroll year."));
						Add(new BusinessRule(EmployeePaymentEventValidation.ValidateMinimumAllocationAmount, Severity.High, PROPERTY_ALLOCATIONS,
								"Allocation Amount < 0 when event is not a reversal."));
				}
		}
}
