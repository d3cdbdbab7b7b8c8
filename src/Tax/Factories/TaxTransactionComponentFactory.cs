/*
 * Creates an empty tax transaction component for one side of a tax code. The isCollected flag
 * picks which of the code's behaviours and accounts apply, and that behaviour then picks the
 * concrete component class.
 */
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Tax.Factories
{
    internal class TaxTransactionComponentFactory
    {
        private readonly ISAPICompanyFile _companyFile;

        public TaxTransactionComponentFactory(ISAPICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public ISAPITaxTransactionComponent CreateTaxTransactionComponent(ITaxCode taxCode, bool isCollected)
        {
            var transactionType = isCollected ? taxCode.CollectedBehaviour : taxCode.PayedBehaviour;
            // If the tax code has no account for the chosen side, the account id becomes 0 instead
            // of null.
            var accountId = isCollected
                                ? taxCode.CollectedAccountId ?? 0
                                : taxCode.PaidAccountId ?? 0;
            
            return CreateTaxTransactionComponent(transactionType, taxCode.Id, accountId);
        }

        private static ISAPITaxTransactionComponent CreateTaxTransactionComponent(TransactionType transactionType,
                                                                                            int taxCodeId, int accountId)
        {
            ISAPITaxTransactionComponent taxComponent;

            // Collected maps to ClaimableComponent, Payed to WithheldComponent, Expensed to
            // ExpensedComponent and PostEvent to PostEventComponent. Any other behaviour returns
            // null, so callers must check the result.
            switch (transactionType)
            {
                case TransactionType.Collected:
                    taxComponent = new ClaimableComponent { TaxCodeId = taxCodeId, AccountId = accountId };
                    break;
                case TransactionType.Payed:
                    taxComponent = new WithheldComponent() { TaxCodeId = taxCodeId, AccountId = accountId };
                    break;
                case TransactionType.Expensed:
                    // An expensed component gets only the tax code id, and the account id passed
                    // in is not used.
                    taxComponent = new ExpensedComponent() { TaxCodeId = taxCodeId };
                    break;
                case TransactionType.PostEvent:
                    taxComponent = new PostEventComponent() { TaxCodeId = taxCodeId, AccountId = accountId };
                    break;
                default:
                    return null;
            }

            return taxComponent;
        }
    }
}
