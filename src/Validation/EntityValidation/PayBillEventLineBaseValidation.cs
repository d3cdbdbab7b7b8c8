namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	using System;
	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Entities.Lines;
	using VALNEVIK.Huxley.ServiceModel.Validation;
	using VALNEVIK.Huxley.ValidationFramework;
  using VALNEVIK.Huxley.Utilities.Reflection;
  using Services.API.Events;
  using Services.Validation.Utilities;

  /// <summary>
  /// Validation that keeps bill payment lines from changing their account and amount.
  /// </summary>
  public static class PayBillEventLineBaseValidation
  {
    /// <summary>
    /// Property names are resolved from expressions once, so a rename stays in step with the
    /// dirty-flag lookup.
    /// </summary>
    private static readonly string PayBillLineBaseAmountName = ObjectDescriber.GetName((IPayBillEventLineBase b) => b.Amount);
    private static readonly string PayBillLineBaseAccountIdName = ObjectDescriber.GetName((IPayBillEventLineBase b) => b.AccountId);

    /// <summary>
    /// Validates that the AccountId property can't be changed.
    /// </summary>
    /// <param name="businessObject">The business object.</param>
    /// <param name="args">The args.</param>
    public static Boolean AccountIdNotUpdatable(Object businessObject, BusinessRuleArgs args)
    {
      // Whether AccountId changed is read from the line's dirty state. ValidationUtility decides
      // when a change counts as an error.
      return ValidationUtility.PropertyNotUpdatable(
        (IPayBillEventLineBase) businessObject, 
        () => ((ISAPIPayBillEventLineBase) businessObject).IsPropertyDirty(PayBillLineBaseAccountIdName), args, 
        ValidationCodes.PayBillEventLineBaseAccountIdNotUpdatable);
    }

    /// <summary>
    /// Validates that the Amount property can't be changed.
    /// </summary>
    /// <param name="businessObject">The business object.</param>
    /// <param name="args">The args.</param>
    public static Boolean AmountNotUpdatable(Object businessObject, BusinessRuleArgs args)
    {
      // Amount uses the same rule. The error code name says AmountId, but the rule checks Amount.
      return ValidationUtility.PropertyNotUpdatable(
        (IPayBillEventLineBase) businessObject,
        () => ((ISAPIPayBillEventLineBase) businessObject).IsPropertyDirty(PayBillLineBaseAmountName), args,
        ValidationCodes.PayBillEventLineBaseAmountIdNotUpdatable);
    }
  }
}
