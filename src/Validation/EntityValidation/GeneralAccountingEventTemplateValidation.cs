/*
 * Business rules for general accounting event templates; each takes the object under validation
 * plus the rule arguments and returns true to pass or false with args.Result.Code set. The tax
 * rule checks every line's tax code type against the template's IsCollected flag. The balance rule
 * first builds a real event from the template through the template service, then compares total
 * debits with total credits, tax included. Each rule returns true when there are no lines to
 * inspect.
 */
using System;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class GeneralAccountingEventTemplateValidation
	{
		/// <summary>
		/// Every line that carries a tax code id is checked, with the code resolved through the
		/// validation context; an id that resolves to null is skipped, and the first forbidden code
		/// ends the scan with false.
		/// </summary>
		public static bool ValidationTaxCode(object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
		{
			VALNEVIK.Huxley.API.Entities.IGeneralAccountingEventTemplate businessEvent = (VALNEVIK.Huxley.API.Entities.IGeneralAccountingEventTemplate)businessObject;
			if ((object)businessEvent != null && businessEvent.Lines.Count > 0)
			{
				foreach (VALNEVIK.Huxley.API.Entities.IGeneralAccountingEventLineTemplate eventLine in businessEvent.Lines)
				{
					if (eventLine.TaxCodeId.HasValue)
					{
						VALNEVIK.Huxley.API.Entities.ITaxCode taxCode = args.Context.GetObjectById<VALNEVIK.Huxley.Services.API.EntityServices.ISAPITaxCodeService, VALNEVIK.Huxley.API.Entities.ITaxCode>(args.DataSession, eventLine.TaxCodeId.Value);
						if ((object)taxCode != null)
						{
							// Collected templates reject use-tax and income-tax codes, while other
							// templates reject only fuel tax, so a non-collected template with a
							// use-tax line passes.
							if (businessEvent.IsCollected)
							{
								if (taxCode.CodeType == VALNEVIK.Huxley.API.Entities.TaxCodeType.UseTax || taxCode.CodeType == VALNEVIK.Huxley.API.Entities.TaxCodeType.IncomeTax)
								{
									args.Result.Code = ValidationCodes.TaxNotAppliedToReceivableOrPayableAccount;
									return false;
								}
							}
							else if (taxCode.CodeType == VALNEVIK.Huxley.API.Entities.TaxCodeType.FuelTax)
							{
								args.Result.Code = ValidationCodes.TaxNotAppliedToReceivableOrPayableAccount;
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		public static bool ValidateAmountBalance(object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
		{
			VALNEVIK.Huxley.API.Entities.IGeneralAccountingEventTemplate businessEvent = (VALNEVIK.Huxley.API.Entities.IGeneralAccountingEventTemplate)businessObject;
			// The balance is checked on the event the template would produce, so the lines and tax
			// amounts are the ones the template service computes rather than the raw template
			// lines.
			VALNEVIK.Huxley.API.Entities.IGeneralAccountingEvent generalJournalTransaction = ((VALNEVIK.Huxley.API.Services.EventTemplates.IEventTemplateService<VALNEVIK.Huxley.API.Entities.IGeneralAccountingEventTemplate, VALNEVIK.Huxley.API.Entities.IGeneralAccountingEvent>)(VALNEVIK.Huxley.Services.API.EntityServices.ISAPIGeneralAccountingEventTemplateService)(object)args.CompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.EventTemplates.IGeneralAccountingEventTemplateService>(args.CompanyFile)).CreateEventFromTemplate(businessEvent);
			decimal totalDebits = 0;
			decimal totalCredits = 0;
			if ((object)generalJournalTransaction != null && generalJournalTransaction.Lines.Count > 0)
			{
				foreach (VALNEVIK.Huxley.API.Entities.IGeneralAccountingEventLine eventLine in generalJournalTransaction.Lines)
				{
					// The line's own effective tax amount is used first, then its tax
					// transaction's, then zero; the tax is added to the line amount on the side
					// the line posts to, so a 100 debit with 10 tax balances a 110 credit with
					// none.
					decimal taxAmount = eventLine.EffectiveTaxAmount != null ? eventLine.EffectiveTaxAmount.Value : (eventLine.TaxTransaction != null ? eventLine.TaxTransaction.EffectiveTaxAmount.Value : System.Decimal.Zero);
					if (eventLine.IsCredit)
						totalCredits += eventLine.Amount.Value + taxAmount;
					else
						totalDebits += eventLine.Amount.Value + taxAmount;
				}
				// The totals are compared exactly, with no rounding, so any difference at all
				// fails the rule.
				if (totalDebits != totalCredits)
				{
					args.Result.Code = ValidationCodes.StockMovementAndExpenseDifferent;
					return false;
				}
			}
			return true;
		}
	}
}
