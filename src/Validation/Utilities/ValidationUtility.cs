/*
 * Helps rules that forbid changing a property on an already saved entity. It returns false and
 * sets args.Result.Code to the given code only when the entity is not new and the dirty check
 * returns true.
 */
namespace VALNEVIK.Huxley.Services.Validation.Utilities
{
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using System;

    public static class ValidationUtility
    {
        public static bool PropertyNotUpdatable<T>(T entity, Func<bool> dirtyCondition, BusinessRuleArgs args, ValidationCodes resultCode) where T : IBusinessObject
        {
            // For a new entity the && short-circuits, so dirtyCondition is not called at all.
            if (!entity.IsNew && dirtyCondition())
            {
                args.Result.Code = resultCode;
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
