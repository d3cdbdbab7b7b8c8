/*
 * Checks a taxable line's tax transaction against a rule parameter that states whether its tax
 * must be collected.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation;

public static class TransferEventLineValidation
{
	public static bool ValidationTaxIsCollected(object businessObject, BusinessRuleArgs args)
	{
		ITaxableLine taxableLine = (ITaxableLine)businessObject;
		ITaxTransaction taxTransaction = null;
		if (taxableLine.TaxTransaction != null)
		{
			taxTransaction = taxableLine.TaxTransaction;
		}
		// The check runs only when the rule has exactly one parameter. A value that bool.TryParse
		// can't read becomes false, and a line without a tax transaction always passes.
		if (args.Rule.Parameters.Count() == 1)
		{
			bool.TryParse(args.Rule.Parameters.ElementAt(0).Value, out var isCollected);
			if (taxTransaction != null && taxTransaction.IsCollected != isCollected)
			{
				args.Result.Code = ValidationCodes.TaxIsCollected;
				return false;
			}
		}
		return true;
	}
}
