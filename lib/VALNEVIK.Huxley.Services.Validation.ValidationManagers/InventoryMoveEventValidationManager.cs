/*
 * Validates inventory move events, the header side of the move lines handled by their own manager,
 * by registering one rule collection during construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of InventoryMoveEventRuleCollection on IInventoryMoveEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IInventoryMoveEvent))]
    public class InventoryMoveEventValidationManager : ValidationManager<IInventoryMoveEvent>
    {
        /// <summary>
        /// The base constructor takes companyFile and runs before this body.
        /// </summary>
        public InventoryMoveEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rule collection takes no arguments and is created fresh for each manager
            // instance; its object is not stored.
            AddBusinessRules(new InventoryMoveEventRuleCollection().Rules);
        }
    }
}
