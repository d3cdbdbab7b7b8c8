/*
 * Checks that a transfer event's card exists according to the card service reached through the
 * rule context. A null CardId passes, and a card that does not exist sets CardDoesNotExist.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation;

public static class TransferEventValidation
{
	public static bool ValidationCardExists(object businessObject, BusinessRuleArgs args)
	{
		ITransferEvent transferEvent = (ITransferEvent)businessObject;
		if (transferEvent.CardId.HasValue && !args.Context.ItemExists<ISAPICardService, VALNEVIK.Huxley.API.Entities.ICard>(args.DataSession, transferEvent.CardId.Value))
		{
			args.Result.Code = ValidationCodes.CardDoesNotExist;
			return false;
		}
		return true;
	}
}
