/*
 * Rules that stop the PurchaseEventId and JobId of a pay-bill-to-purchase-event line from being
 * changed. Each rule hands ValidationUtility.PropertyNotUpdatable the line, a deferred check of
 * whether the named property is dirty on the line's ISAPI form, args, and the code to report. The
 * pass-or-fail result comes from that utility.
 */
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

  public static class PayBillToPurchaseEventLineValidation
  {
    /// <summary>
    /// The names come from property expressions rather than string literals, so renaming a property
    /// keeps these values in step. They are computed once, when the type is initialised.
    /// </summary>
    private static readonly string _payBillLinePurchaseEventIdName = ObjectDescriber.GetName((IPayBillToPurchaseEventLine b) => b.PurchaseEventId);
    private static readonly string _payBillLineJobIdName = ObjectDescriber.GetName((IPayBillToPurchaseEventLine b) => b.JobId);
  
    /// <summary>
    /// Validates that the PurchaseEventId property can't be changed.
    /// </summary>
    /// <param name="businessObject">The business object.</param>
    /// <param name="args">The args.</param>
    public static Boolean PurchaseEventIdNotUpdatable(Object businessObject, BusinessRuleArgs args)
    {
      // The dirty check is passed as a lambda, so the cast to ISAPIPayBillToPurchaseEventLine
      // happens only if the utility invokes it.
      return ValidationUtility.PropertyNotUpdatable(
        (IPayBillToPurchaseEventLine) businessObject,
        () => ((ISAPIPayBillToPurchaseEventLine) businessObject).IsPropertyDirty(_payBillLinePurchaseEventIdName), args,
        ValidationCodes.PayBillToPurchaseEventLinePurchaseEventIdNotUpdatable);
    }

    /// <summary>
    /// Validates that the JobId property can't be changed.
    /// </summary>
    /// <param name="businessObject">The business object.</param>
    /// <param name="args">The args.</param>
    public static Boolean JobIdNotUpdatable(Object businessObject, BusinessRuleArgs args)
    {
      return ValidationUtility.PropertyNotUpdatable(
        (IPayBillToPurchaseEventLine) businessObject,
        () => ((ISAPIPayBillToPurchaseEventLine) businessObject).IsPropertyDirty(_payBillLineJobIdName), args,
        ValidationCodes.PayBillToPurchaseEventLineJobIdNotUpdatable);
    }
  }
}
