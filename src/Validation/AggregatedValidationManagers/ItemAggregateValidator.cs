/*
 * Validates an item and the parts that belong to it. The root item and its custom field values are
 * always checked. The sold, purchased and inventoried parts are checked only when the matching
 * flag is set, and any child collections of those parts with them. History lines are checked last.
 * Every object goes through the same service's Validate call, and all results are appended to one
 * list in visiting order.
 */
namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.API;
    using VALNEVIK.Huxley.Utilities;

    [RegisterAggregateValidator(typeof(ISAPIItem))]
    public class ItemAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public ItemAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var completeValidationResult = new List<IValidationResult>();
            // The direct cast throws InvalidCastException if the created service does not
            // implement ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(_companyFile);

            // A root that is not an IItem throws InvalidCastException before any validation.
            var item = (IItem)aggregateRoot;
            completeValidationResult.AddRange(validationService.Validate(item, _companyFile, dataSession));

            // Custom field values are validated for every item, whatever its sold, purchased or
            // inventoried flags.
            item.CustomFieldValues.ForEach(fieldValue =>
            {
                completeValidationResult.AddRange(validationService.Validate(fieldValue, _companyFile, dataSession));
            });

            // The flags decide which parts are visited. An item that is sold but not inventoried
            // is checked for the item, its fields, the sold part, each price matrix entry and its
            // history lines, while its InventoriedItem is never read.
            if (item.IsSold)
            {
                var soldItem = item.SoldItem;
                completeValidationResult.AddRange(validationService.Validate(soldItem, _companyFile, dataSession));

                // Price matrix entries are reached only through the sold part, so an item that is
                // not sold skips them entirely.
                soldItem.PriceMatrix.ForEach(priceMatrix =>
                {
                    completeValidationResult.AddRange(validationService.Validate(
                        priceMatrix,
                        _companyFile,
                        dataSession));
                });
            }

            // Only the purchased part itself is validated; nothing beneath it is visited.
            if (item.IsPurchased)
            {
                var purchasedItem = item.PurchasedItem;
                completeValidationResult.AddRange(validationService.Validate(
                    purchasedItem,
                    _companyFile,
                    dataSession));
            }

            if (item.IsInventoried)
            {
                var inventoriedItem = item.InventoriedItem;
                completeValidationResult.AddRange(validationService.Validate(
                    inventoriedItem,
                    _companyFile,
                    dataSession));

                // The auto build and its lines are optional: when ItemAutoBuild is null both steps
                // are skipped and only the inventoried part's own results are added.
                if (inventoriedItem.ItemAutoBuild != null)
                {
                    completeValidationResult.AddRange(validationService.Validate(
                        inventoriedItem.ItemAutoBuild,
                        _companyFile,
                        dataSession));

                    // Each auto build line is validated after its parent auto build, so its
                    // results follow the parent's in the list.
                    inventoriedItem.ItemAutoBuild.ItemAutoBuildLine.ForEach(itemAutoBuildLine =>
                    {
                        completeValidationResult.AddRange(validationService.Validate(
                            itemAutoBuildLine,
                            _companyFile,
                            dataSession));
                    });
                }
            }

            // History lines are visited last for every item, after all the flagged parts.
            item.HistoryLines.ForEach(itemHistoryLine =>
            {
                completeValidationResult.AddRange(validationService.Validate(
                    itemHistoryLine,
                    _companyFile,
                    dataSession));
            });

            return completeValidationResult;
        }
    }
}
