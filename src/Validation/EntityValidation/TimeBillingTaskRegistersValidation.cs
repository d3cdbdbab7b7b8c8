/*
 * Checks that the register's TimeBillingTaskId exists. It is looked up as an ISAPIActivity through
 * the shared EntityIdExists helper, with the data session cast to a unit of work, and a failure
 * sets InvalidTimeBillingTask.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation;

public static class TimeBillingTaskRegistersValidation
{
	public static bool TimeBillingTaskIdExists(object entity, BusinessRuleArgs args)
	{
		if (!EntityValidation.EntityIdExists<VALNEVIK.Huxley.Services.API.TimeBilling.ISAPIActivity>(args.CompanyFile, (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork)args.DataSession, ((ITimeBillingTaskRegisters)entity).TimeBillingTaskId))
		{
			args.Result.Code = ValidationCodes.InvalidTimeBillingTask;
			return false;
		}
		return true;
	}
}
