/*
 * Business rules that decide whether two cards may form a card pair. The rules cast the business
 * object to ICardPair and load the primary card, and where needed the secondary card, through the
 * card service on args.DataSession, treating a null card as absent. TypesAreCompatible and
 * CannotCombineEmployeeCardFiles reduce each card's type to a compatibility class through the
 * static CompatibleTypes map, while others compare card ids, visibility and default account and
 * tax settings. A failing rule writes its reason to args.Result.Code and returns false; apart from
 * the read-only map the rules share no state.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class CardPairValidation
    {
        /// <summary>
        /// Compatibility classes that card types are reduced to; two cards count as the same kind
        /// when their classes are equal, and PersonalInfo cards map to Personal.
        /// </summary>
        enum CompatibleCardTypes
        {
            Unknown = -1,
            Customer,
            Employee,
            Supplier,
            Personal
        }

        /// <summary>
        /// Lookup from card type to compatibility class, filled once by the static constructor
        /// before any rule can run and only read afterwards, so the rules can share it.
        /// </summary>
        static readonly Dictionary<CardType, CompatibleCardTypes> CompatibleTypes
            = new Dictionary<CardType, CompatibleCardTypes>();

        static CardPairValidation()
        {
            CompatibleTypes[CardType.Unknown] = CompatibleCardTypes.Unknown;
            CompatibleTypes[CardType.Customer] = CompatibleCardTypes.Customer;
            CompatibleTypes[CardType.PersonalInfo] = CompatibleCardTypes.Personal;
            CompatibleTypes[CardType.Supplier] = CompatibleCardTypes.Supplier;
            CompatibleTypes[CardType.Employee] = CompatibleCardTypes.Employee;
        }

        /// <summary>
        /// Loads the pair's primary card by PrimaryCardId through ISAPICardService in the rule's
        /// data session; the cast throws if the object is not an ICardPair, and callers handle a
        /// null card.
        /// </summary>
        private static ICard GetPrimaryCard(object businessObject, BusinessRuleArgs args)
        {
            var cardPairEntity = (ICardPair)businessObject;
            return args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, cardPairEntity.PrimaryCardId);
        }

        /// <summary>
        /// Secondary-card counterpart of GetPrimaryCard, keyed by SecondaryCardId.
        /// </summary>
        private static ICard GetSecondaryCard(object businessObject, BusinessRuleArgs args)
        {
            var cardPairEntity = (ICardPair)businessObject;
            return args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, cardPairEntity.SecondaryCardId);
        }

        /// <summary>
        /// Passes when both cards reduce to the same class: Customer with Customer passes, Customer
        /// with Supplier fails with CardsMustBeSameType, and a missing card counts as Unknown, so
        /// two missing cards pass while one missing card against a Customer fails.
        /// </summary>
        public static bool TypesAreCompatible(object businessObject, BusinessRuleArgs args)
        {
            var primaryCard = GetPrimaryCard(businessObject, args);
            var secondaryCard = GetSecondaryCard(businessObject, args);

            var primaryType = CompatibleCardTypes.Unknown;
            if (primaryCard != null)
                CompatibleTypes.TryGetValue(primaryCard.Type, out primaryType);

            var secondaryType = CompatibleCardTypes.Unknown;
            if (secondaryCard != null)
                CompatibleTypes.TryGetValue(secondaryCard.Type, out secondaryType);

            if (primaryType != secondaryType)
            {
                args.Result.Code = ValidationCodes.CardsMustBeSameType;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects the pair when either card reduces to Employee, whatever the other card is, so
        /// even two employee cards fail with CannotCombineEmployeeCardFiles.
        /// </summary>
        public static bool CannotCombineEmployeeCardFiles(object businessObject, BusinessRuleArgs args)
        {
            var primaryCard = GetPrimaryCard(businessObject, args);
            var secondaryCard = GetSecondaryCard(businessObject, args);

            var primaryType = CompatibleCardTypes.Unknown;
            if (primaryCard != null)
                CompatibleTypes.TryGetValue(primaryCard.Type, out primaryType);

            var secondaryType = CompatibleCardTypes.Unknown;
            if (secondaryCard != null)
                CompatibleTypes.TryGetValue(secondaryCard.Type, out secondaryType);

            if (primaryType == CompatibleCardTypes.Employee || secondaryType == CompatibleCardTypes.Employee)
            {
                args.Result.Code = ValidationCodes.CannotCombineEmployeeCardFiles;
                return false;
            }

            return true;
        }

        public static bool CardsMustBothBeLocalCurrency(object businessObject, BusinessRuleArgs args)
        {
            return true;
        }

        /// <summary>
        /// Compares the loaded cards' ids; the rule only fires when both cards were found, so a
        /// missing card passes here.
        /// </summary>
        public static bool CardNotCombinedWithItself(object businessObject, BusinessRuleArgs args)
        {
            var primaryCard = GetPrimaryCard(businessObject, args);
            var secondaryCard = GetSecondaryCard(businessObject, args);

            if (primaryCard != null && secondaryCard != null && primaryCard.Id == secondaryCard.Id)
            {
                args.Result.Code = ValidationCodes.CannotCombineCardPairWithSelf;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Treats a primary card whose IsVisible is false as inactive; the secondary card is not
        /// checked, and a missing primary card passes.
        /// </summary>
        public static bool PrimaryCardNotInactive(object businessObject, BusinessRuleArgs args)
        {
            var primaryCard = GetPrimaryCard(businessObject, args);

            if (primaryCard != null && !primaryCard.IsVisible)
            {
                args.Result.Code = ValidationCodes.CannotCombineInactiveCard;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only same-type pairs are compared: customer with customer uses selling details, supplier
        /// with supplier uses buying details, and any other combination, or a missing card, passes.
        /// The casts rely on the card's Type agreeing with its interface.
        /// </summary>
        public static bool DifferentDefaultAccountOrTaxCode(object businessObject, BusinessRuleArgs args)
        {
            var primaryCard = GetPrimaryCard(businessObject, args);
            var secondaryCard = GetSecondaryCard(businessObject, args);

            if (primaryCard != null && secondaryCard != null)
            {
                if(primaryCard.Type == CardType.Customer && secondaryCard.Type == CardType.Customer)
                {
                    var primaryCustomer = (ICustomer)primaryCard;
                    var secondaryCustomer = (ICustomer)secondaryCard;

                    // The both-differ test comes first; without it a pair differing in both fields
                    // would be reported by the income-account branch alone. Example: income
                    // accounts 10 and 11 with equal tax codes fail with
                    // CannotCombineCardsWithDifferentIncomeAccount.
                    if (primaryCustomer.SellingDetails.IncomeAccountId != secondaryCustomer.SellingDetails.IncomeAccountId
                        && primaryCustomer.SellingDetails.TaxCodeId != secondaryCustomer.SellingDetails.TaxCodeId)
                    {
                        args.Result.Code = ValidationCodes.CannotCombineCardsWithDifferentAccountAndTaxCode;
                        return false;
                    }
                    else if (primaryCustomer.SellingDetails.IncomeAccountId != secondaryCustomer.SellingDetails.IncomeAccountId)
                    {
                        args.Result.Code = ValidationCodes.CannotCombineCardsWithDifferentIncomeAccount;
                        return false;
                    }
                    else if (primaryCustomer.SellingDetails.TaxCodeId != secondaryCustomer.SellingDetails.TaxCodeId)
                    {
                        args.Result.Code = ValidationCodes.CannotCombineCardsWithDifferentTaxCode;
                        return false;
                    }

                }
                else if (primaryCard.Type == CardType.Supplier && secondaryCard.Type == CardType.Supplier)
                {
                    var primarySupplier = (ISupplier)primaryCard;
                    var secondarySupplier = (ISupplier)secondaryCard;

                    // Same ordering as the customer branch, comparing expense account and tax
                    // code; a difference in tax code only reuses
                    // CannotCombineCardsWithDifferentTaxCode.
                    if (primarySupplier.BuyingDetails.ExpenseAccountId !=
                        secondarySupplier.BuyingDetails.ExpenseAccountId
                        && primarySupplier.BuyingDetails.TaxCodeId !=
                        secondarySupplier.BuyingDetails.TaxCodeId)
                    {
                        args.Result.Code = ValidationCodes.CannotCombineCardsWithDifferentExpenseAccountAndTaxCode;
                        return false;
                    }
                    else if (primarySupplier.BuyingDetails.ExpenseAccountId !=
                        secondarySupplier.BuyingDetails.ExpenseAccountId)
                    {
                        args.Result.Code = ValidationCodes.CannotCombineCardsWithDifferentExpenseAccount;
                        return false;
                    }
                    else if (primarySupplier.BuyingDetails.TaxCodeId !=
                             secondarySupplier.BuyingDetails.TaxCodeId)
                    {
                        args.Result.Code = ValidationCodes.CannotCombineCardsWithDifferentTaxCode;
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
