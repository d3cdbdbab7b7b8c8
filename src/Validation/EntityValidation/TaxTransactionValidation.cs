/*
 * Validates tax transactions against their tax codes and against the accounts of their components.
 * GetTaxCode loads a code through the rule context, sets TaxCodeDoesNotExist when it finds none,
 * and injects each calculation child into the context. A code with children is expanded to the ids
 * of its calculation children before the collected/paid behaviour check. Whether an account is
 * postable is cached in the context under a key made from a fixed prefix and the account id, so
 * the account service is asked once per key.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation;

public static class TaxTransactionValidation
{
	public static bool ValidationTaxCodeIsCollected(object businessObject, BusinessRuleArgs args)
	{
		if (businessObject is ISAPITaxTransaction taxTransaction)
		{
			// For a collected transaction, a code whose CollectedBehaviour is CollectedTax fails.
			// For a paid transaction, a code whose PayedBehaviour is CollectedTax fails. The first
			// code that fails ends the loop.
			foreach (int taxCodeId in GetTaxCodeList(args, taxTransaction.TaxCodeId))
			{
				ISAPITaxCode taxCode = GetTaxCode(args, taxCodeId);
				if (taxTransaction.IsCollected)
				{
					if (taxCode.CollectedBehaviour != TransactionType.CollectedTax)
					{
						continue;
					}
					args.Result.Code = ValidationCodes.TaxCodeIsPayableTax;
					return false;
				}
				if (taxCode.PayedBehaviour == TransactionType.CollectedTax)
				{
					args.Result.Code = ValidationCodes.TaxCodeIsCollectedTax;
					return false;
				}
			}
		}
		return true;
	}

	private static IEnumerable<int> GetTaxCodeList(BusinessRuleArgs args, int taxCodeId)
	{
		List<int> taxCodeIds = new List<int>();
		ISAPITaxCode taxCode = GetTaxCode(args, taxCodeId);
		if (taxCode != null)
		{
			// A code without children yields only its own id. An unknown code yields an empty
			// list, so the caller's loop does nothing.
			if (taxCode.Children.Count > 0)
			{
				taxCodeIds.AddRange(taxCode.ChildrenCalculationCollection.Select((ITaxCode s) => s.Id));
			}
			else
			{
				taxCodeIds.Add(taxCodeId);
			}
		}
		return taxCodeIds;
	}

	private static ISAPITaxCode GetTaxCode(BusinessRuleArgs args, int id)
	{
		ISAPITaxCode taxCode = (ISAPITaxCode)args.Context.GetObjectById<IIntTaxCodeService, ITaxCode>(args.DataSession, id);
		if (taxCode == null)
		{
			args.Result.Code = ValidationCodes.TaxCodeDoesNotExist;
			return null;
		}
		if (taxCode.ChildrenCalculationCollection.Any())
		{
			taxCode.ChildrenCalculationCollection.ForEach(delegate(ITaxCode s)
			{
				args.Context.InjectObjectIntoContext(s);
			});
		}
		return taxCode;
	}

	public static bool ValidationComponentAccount(object businessObject, BusinessRuleArgs args)
	{
		if (businessObject is ISAPITaxTransaction taxTransaction)
		{
			foreach (ISAPITaxTransactionComponent component in taxTransaction.Component)
			{
				if (!(component is IPostableComponent postableComponent))
				{
					continue;
				}
				bool? isPostable = null;
				// Example: account 42 gives the key "PostedAccount_$$__42".
				string key = string.Format("{0}_{1}", POSTABLE_ACCOUNT_CACHE_KEY, postableComponent.AccountId);
				if (!args.Context.TryGetFromCache(key, out var cachedValue))
				{
					isPostable = args.Context.GetService<ISAPIAccountService>().IsPostableAccount(args.DataSession, postableComponent.AccountId);
					args.Context.SaveInCache(key, isPostable);
				}
				else
				{
					isPostable = (bool?)cachedValue;
				}
				// A null result is treated as a missing account. It is an error only when the tax
				// code's behaviour is neither CollectedTax nor FreightTax, where the behaviour is
				// the collected or the paid one depending on the transaction.
				if (!isPostable.HasValue)
				{
					ISAPITaxCode taxCode = GetTaxCode(args, component.TaxCodeId);
					if (!IsPostableAccountRequiredForComponent(taxTransaction.IsCollected ? taxCode.CollectedBehaviour : taxCode.PayedBehaviour))
					{
						continue;
					}
					args.Result.Code = ValidationCodes.AccountIsMissing;
					return false;
				}
				if (!isPostable.Value)
				{
					args.Result.Code = ValidationCodes.AccountIsNotPostable;
					return false;
				}
			}
		}
		return true;
	}

	public static bool ValidationTaxCodeExists(object businessObject, BusinessRuleArgs args)
	{
		ISAPITaxTransaction taxTransaction = (ISAPITaxTransaction)businessObject;
		if (taxTransaction != null)
		{
			ISAPITaxCode taxCode = GetTaxCode(args, taxTransaction.TaxCodeId);
			if (taxCode == null)
			{
				args.Result.Code = ValidationCodes.TaxCodeDoesNotExist;
				return false;
			}
			// Only calculation codes are checked for null entries among their calculation
			// children. Any null child fails with the same code as a missing parent.
			if (taxCode.CodeType == TaxCodeType.Calculation)
			{
				foreach (ITaxCode childrenCalculation in taxCode.ChildrenCalculationCollection)
				{
					if (childrenCalculation == null)
					{
						args.Result.Code = ValidationCodes.TaxCodeDoesNotExist;
						return false;
					}
				}
			}
		}
		return true;
	}

	private static bool IsPostableAccountRequiredForComponent(TransactionType transactionType)
	{
		return transactionType != TransactionType.CollectedTax && transactionType != TransactionType.FreightTax;
	}

	/// <summary>
	/// Prefix shared by every postable-account cache key.
	/// </summary>
	private static string POSTABLE_ACCOUNT_CACHE_KEY = "PostedAccount_$$_";
}
