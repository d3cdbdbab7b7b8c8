/*
 * Business-rule callbacks for card entities: each casts the object to ICard, and on failure it
 * sets args.Result.Code and returns false. The count limits read their maximum from a single rule
 * parameter. The reference checks look up tags, custom list values, custom lists and currencies
 * through args.Context with the data session. The remaining rules check for duplicate indexes,
 * check identifier uniqueness through the card service, and require or forbid name fields
 * depending on whether the card is an individual.
 */
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services;
    using VALNEVIK.Huxley.API.Services.Accounting;
    using VALNEVIK.Huxley.API.Services.Entities;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.Events;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.API.ValueObjects;
    using VALNEVIK.Huxley.ValidationFramework;

    public static class CardValidation
    {
        /// <summary>
        /// The limit comes from the rule's parameter only when exactly one is given. With no
        /// parameter, several parameters, or a non-numeric value, maxCount stays 0 (TryParse writes
        /// 0 on failure), so any address at all fails. With the parameter "4", five addresses fail
        /// and four pass.
        /// </summary>
        public static bool AddressesMaxCount(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICard)businessObject;
            var maxCount = 0;
            if (args.Rule.Parameters.Count() == 1)
            {
                int.TryParse(args.Rule.Parameters.ElementAt(0).Value, out maxCount);
            }

            if (boEntity.Addresses.Count > maxCount)
            {
                args.Result.Code = ValidationCodes.CardAddressMaxCountExceeded;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same parameter handling as AddressesMaxCount, applied to the tag count.
        /// </summary>
        public static bool TagsMaxCount(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICard)businessObject;
            var maxCount = 0;
            if (args.Rule.Parameters.Count() == 1)
            {
                int.TryParse(args.Rule.Parameters.ElementAt(0).Value, out maxCount);
            }

            if (boEntity.Tags.Count > maxCount)
            {
                args.Result.Code = ValidationCodes.CardTagsMaxCountExceeded;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each tag id is looked up, and Any stops at the first id that resolves to null; one
        /// unknown tag is enough to fail the whole card.
        /// </summary>
        public static bool TagIdIsValid(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICard)businessObject;
            if (boEntity.Tags.Any())
            {
                var badTags = boEntity.Tags.Select(
                    tagId => args.Context.GetObjectById<ISAPITagService, ITag>(
                        args.DataSession,
                        tagId)).Any(tag => tag == null);

                if (badTags)
                {
                    args.Result.Code = ValidationCodes.CardTagIsInvalid;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies the same single-parameter limit as AddressesMaxCount to the custom list values.
        /// </summary>
        public static bool CustomListValuesMax(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICard)businessObject;
            var maxCount = 0;
            if (args.Rule.Parameters.Count() == 1)
            {
                int.TryParse(args.Rule.Parameters.ElementAt(0).Value, out maxCount);
            }

            if (boEntity.CustomListValues.Count > maxCount)
            {
                args.Result.Code = ValidationCodes.CardCustomListValuesMaxCountExceeded;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each custom list value must exist and belong to a custom list whose type name equals the
        /// card type's name. The list indexes collected along the way must then be distinct, so a
        /// card holds at most one value per list index.
        /// </summary>
        public static bool CustomListValueIdIsValid(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICard)businessObject;
            if (boEntity.CustomListValues.Count > 0)
            {
                IList<int> indexes = new List<int>();

                foreach (var clvInt in boEntity.CustomListValues)
                {
                    var clv = args.Context.GetObjectById<ISAPICustomListValueService, ICustomListValue>(args.DataSession, clvInt);

                    if (clv == null)
                    {
                        args.Result.Code = ValidationCodes.CardCustomListValueIdIsInvalid;
                        return false;
                    }
                    
                    // If the owning custom list isn't found, the value is neither rejected nor
                    // counted toward the duplicate-index check.
                    var cl = args.Context.GetObjectById<ISAPICustomListService, ICustomList>(args.DataSession, clv.CustomListId);

                    // Test custom lists for Card Type
                    if (cl != null)
                    {
                        // Compares the two enums by member name, not by numeric value, so a
                        // CustomListType and a CardType match only when they share a name.
                        if (Enum.GetName(typeof(CustomListType), cl.Type) == Enum.GetName(typeof(CardType), boEntity.Type))
                        {
                            indexes.Add(cl.ListIndex);
                        }
                        else
                        {
                            args.Result.Code = ValidationCodes.CardCustomListValueIdIsInvalid;
                            return false;
                        }
                    }
                }

                // Tests for duplicate indexes
                if ((from i in indexes
                        group i by i
                        into g
                     where g.Count() > 1
                     select g.Key).Count() > 0)
                {
                    // Reached when any list index occurs more than once; for example, indexes 1,
                    // 2, 1 produce a group for 1 with a count of 2.
                    args.Result.Code = ValidationCodes.CardCustomListValuesDuplicateListIndexInCollection;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies the same single-parameter limit as AddressesMaxCount to the custom field values.
        /// </summary>
        public static bool CustomFieldValuesMax(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICard)businessObject;
            var maxCount = 0;
            if (args.Rule.Parameters.Count() == 1)
            {
                int.TryParse(args.Rule.Parameters.ElementAt(0).Value, out maxCount);
            }

            if (boEntity.CustomFieldValues.Count > maxCount)
            {
                args.Result.Code = ValidationCodes.CardCustomFieldValuesMaxCountExceeded;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Groups the custom field values by Index, and any index shared by two or more values
        /// fails. Indexes 1, 2, 2 fail, while an empty collection passes.
        /// </summary>
        public static bool CustomFieldValuesNoDuplicateIndex(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICard)businessObject;
            if((from c in boEntity.CustomFieldValues group c by c.Index into g where g.Count() > 1 select g.Key).Count() > 0)
            {
                args.Result.Code = ValidationCodes.CardCustomFieldValuesDuplicateIndexInCollection;
                return false;
            }

            return true;
        }

        /// <summary>
        /// A card with no assigned currency passes; an id that is set must exist in the currency
        /// service.
        /// </summary>
        public static bool AssignedCurrencyIdIsValid(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICard)businessObject;
            if (boEntity.AssignedCurrencyId.HasValue)
            {
                if (!args.Context.ItemExists<ISAPICurrencyService, ICurrency>(args.DataSession, boEntity.AssignedCurrencyId.Value))
                {
                    args.Result.Code = ValidationCodes.CardAssignedCurrencyIdIsInvalid;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Any card whose IsVisible is false fails with CardInvisibleForAllUsers; no other
        /// condition is checked.
        /// </summary>
        public static bool IsVisibleIsFalseWarning(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICard)businessObject;
            if (!boEntity.IsVisible)
            {
                args.Result.Code = ValidationCodes.CardInvisibleForAllUsers;
                return false;
            }

            return true;
        }

        /// <summary>
        /// An optional single parameter supplies the card's previous identifier. When the
        /// identifier is empty, or equals the previous one after upper-casing both, no lookup is
        /// made; for example, old "ab12" and new "AB12" skip the lookup. Otherwise the card service
        /// finds the card holding this identifier, and the rule fails only when that is a different
        /// card.
        /// </summary>
        public static bool IdentifierIsUnique(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICard)businessObject;
            var oldIdentifier = string.Empty;

            if (args.Rule.Parameters.Count() == 1)
            {
                oldIdentifier = args.Rule.Parameters.ElementAt(0).Value;
            }

            if (!string.IsNullOrEmpty(boEntity.Identifier)
                && (boEntity.Identifier.ToUpper() != oldIdentifier.ToUpper()))
            {
                var existingCardId = args.CompanyFile.Application
                    .CreateService<ICardService>(args.CompanyFile)
                    .GetCardIdByIdentifier(boEntity.Identifier);

                // A null or 0 result means no card holds the identifier, and a match on this
                // card's own Id is not a duplicate.
                if (existingCardId != null && existingCardId != 0 && existingCardId != boEntity.Id)
                {
                    args.Result.Code = ValidationCodes.CardIdentifierDuplicated;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A company card (IsIndividual false) may not carry Name2; individuals may.
        /// </summary>
        public static bool Name2IgnoredForCompany(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICard)businessObject;
            if (!boEntity.IsIndividual && !string.IsNullOrEmpty(boEntity.Name2))
            {
                args.Result.Code = ValidationCodes.CardOtherNameNotAvailableForCompany;
                return false;
            }

            return true;
        }

        /// <summary>
        /// A company card needs a CompanyName; both null and empty fail with the generic IsRequired
        /// code.
        /// </summary>
        public static bool CompanyNameRequiredForCompany(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICard)businessObject;
            if(!boEntity.IsIndividual && string.IsNullOrEmpty(boEntity.CompanyName))
            {
                args.Result.Code = ValidationCodes.IsRequired;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mirrors CompanyNameRequiredForCompany: an individual card needs a Name.
        /// </summary>
        public static bool NameRequiredForIndividual(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICard)businessObject;
            if (boEntity.IsIndividual && string.IsNullOrEmpty(boEntity.Name))
            {
                args.Result.Code = ValidationCodes.IsRequired;
                return false;
            }
            return true;
        }

        public static bool ImageMaxLength(object businessObject, BusinessRuleArgs args)
        {
            return true;
        }
    }
}
