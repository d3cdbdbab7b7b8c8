/*
 * Validates a card aggregate by combining several checks into one list. It first runs a
 * domain-object check on the card itself, then checks the parts that belong to its card type, then
 * each address, and finally each custom field value. The results keep that order, so card-level
 * problems come before type-specific ones, and both come before address and custom-field problems.
 * Each check goes through one validation service, which is created per call from the company file.
 * The company file also supplies the compliance region used in the employee branch.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// The attribute registers this class as the aggregate validator for ISAPICard roots.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICard))]
    public class CardAggregateValidator :
        ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public CardAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }
        
        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            List<IValidationResult> completeValidationResult = new List<IValidationResult>();
            ISAPIValidationService validationService = (ISAPIValidationService) _companyFile.Application.CreateService<IValidationService>(_companyFile);

            // This cast throws InvalidCastException if the root is not an ICard. The later casts
            // to ICustomer, ISupplier and IEmployee rely on the card's Type matching its runtime
            // type.
            var card = (VALNEVIK.Huxley.API.Entities.ICard)aggregateRoot;
            // The card is validated as a plain domain object rather than as an aggregate, so this
            // validator decides which child objects are checked.
            completeValidationResult.AddRange(validationService.Validate((IDomainObject)card, _companyFile, dataSession));

            // There is no default branch. For any other card type, only the card-level, address
            // and custom-field checks run.
            switch (card.Type)
            {
                case VALNEVIK.Huxley.API.Entities.CardType.Customer:
                    var customer = (VALNEVIK.Huxley.API.Entities.ICustomer) card;
                    // SellingDetails is dereferenced without a null check on this line and the
                    // next, so a customer must carry selling details that include credit terms.
                    completeValidationResult.AddRange(validationService.Validate((IDomainObject)customer.SellingDetails, _companyFile, dataSession));
                    completeValidationResult.AddRange(validationService.Validate((IDomainObject)customer.SellingDetails.CreditTerms, _companyFile, dataSession));

                    if (customer.SellingDetails.ABN != null)
                    {
                        completeValidationResult.AddRange(validationService.Validate((IDomainObject)customer.SellingDetails.ABN, _companyFile, dataSession));
                    }
                    
                    // Payment details are validated only when their PaymentMethodId does not
                    // report IsNew.
                    if (!customer.PaymentDetails.PaymentMethodId.IsNew())
                    {
                        completeValidationResult.AddRange(validationService.Validate((IDomainObject)customer.PaymentDetails, _companyFile, dataSession));
                    }
                    break;
                case VALNEVIK.Huxley.API.Entities.CardType.Supplier:
                    var supplier = (VALNEVIK.Huxley.API.Entities.ISupplier) card;
                    // For suppliers, BuyingDetails and its CreditTerms must be present. The ABN
                    // and bank details are optional, and each is checked only when it is non-null.
                    completeValidationResult.AddRange(validationService.Validate((IDomainObject)supplier.BuyingDetails, _companyFile, dataSession));
                    completeValidationResult.AddRange(validationService.Validate((IDomainObject)supplier.BuyingDetails.CreditTerms, _companyFile, dataSession));

                    if (supplier.BuyingDetails.ABN != null)
                    {
                        completeValidationResult.AddRange(validationService.Validate((IDomainObject)supplier.BuyingDetails.ABN, _companyFile, dataSession));
                    }

                    // Unlike the customer branch, supplier PaymentDetails are validated without
                    // any condition. The refund details are the ones gated on IsNew.
                    completeValidationResult.AddRange(validationService.Validate((IDomainObject)supplier.PaymentDetails, _companyFile, dataSession));
                    if (supplier.PaymentDetails.BankDetails != null)
                    {
                        completeValidationResult.AddRange(validationService.Validate((IDomainObject)supplier.PaymentDetails.BankDetails, _companyFile, dataSession));
                    }
                    
                    if (!supplier.RefundDetails.PaymentMethodId.IsNew())
                    {
                        completeValidationResult.AddRange(validationService.Validate((IDomainObject)supplier.RefundDetails, _companyFile, dataSession));
                    }

                    break;
                case VALNEVIK.Huxley.API.Entities.CardType.Employee:
                    var employee = (VALNEVIK.Huxley.API.Entities.IEmployee) card;

                    // Pay allocations are checked when the employee is paid by electronic funds,
                    // or in every case when the company file's compliance region is New Zealand.
                    // For example, an employee paid another way in a New Zealand file still has
                    // each allocation checked.
                    if (employee.PaymentMethod == VALNEVIK.Huxley.API.Entities.PayMethod.ElectronicFunds
                        || _companyFile.ProductProfile.ComplianceRegion == VALNEVIK.Huxley.API.Configuration.ComplianceRegion.NewZealand)
                    {
                        foreach (var allocation in employee.PayAllocations)
                        {
                            // Casting to object selects the Validate overload that takes no
                            // company file or session. The banking details on the next line use
                            // the full overload instead.
                            completeValidationResult.AddRange(validationService.Validate((object)allocation.Value));
                            completeValidationResult.AddRange(validationService.Validate((IDomainObject)allocation.Value.BankingDetails, _companyFile, dataSession));
                        }
                    }

                    break;
            }

            // Addresses
            card.Addresses.ForEach(kvp =>
            {
                // Each address entry contributes the results for its Value, which is validated as
                // a domain object.
                completeValidationResult.AddRange(validationService.Validate((IDomainObject)kvp.Value, _companyFile, dataSession));
            });

            // Custom Field Value
            card.CustomFieldValues.ForEach(fieldValue =>
            {
                // Custom field values are validated one by one, and they are the last results
                // added before the list is returned.
                completeValidationResult.AddRange(validationService.Validate((IDomainObject)fieldValue, _companyFile, dataSession));
            });

            return completeValidationResult;
        }
    }
}
