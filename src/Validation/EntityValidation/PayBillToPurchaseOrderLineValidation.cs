/*
 * Stops the PurchaseOrderId of a pay-bill-to-purchase-order line from being changed. It passes
 * ValidationUtility.PropertyNotUpdatable the line, a deferred dirty check for that property on the
 * line's ISAPI form, args, and the code to report.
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

  public static class PayBillToPurchaseOrderLineValidation
  {
    /// <summary>
    /// The property name is read once from an expression over IPayBillToPurchaseOrderLine and
    /// reused by every call to the dirty check.
    /// </summary>
    private static readonly string _payBillLinePurchaseOrderIdName = ObjectDescriber.GetName((IPayBillToPurchaseOrderLine b) => b.PurchaseOrderId);
  
    /// <summary>
    /// Validates that the PurchaseOrderId property can't be changed.
    /// </summary>
    /// <param name="businessObject">The business object.</param>
    /// <param name="args">The args.</param>
    public static Boolean PurchaseOrderIdNotUpdatable(Object businessObject, BusinessRuleArgs args)
    {
      return ValidationUtility.PropertyNotUpdatable(
        (IPayBillToPurchaseOrderLine) businessObject,
        () => ((ISAPIPayBillToPurchaseOrderLine) businessObject).IsPropertyDirty(_payBillLinePurchaseOrderIdName), args,
        ValidationCodes.PayBillToPurchaseOrderLinePurchaseOrderIdNotUpdatable);
    }
  }
}
