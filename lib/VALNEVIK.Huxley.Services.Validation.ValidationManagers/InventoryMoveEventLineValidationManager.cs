/*
 * Validates inventory move event lines; the registered interface matches the generic argument, and
 * one rule collection is loaded at construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of InventoryMoveEventLineRuleCollection on IInventoryMoveEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IInventoryMoveEventLine))]
    public class InventoryMoveEventLineValidationManager : ValidationManager<IInventoryMoveEventLine>
    {
        /// <summary>
        /// companyFile goes to the base unchanged; this class keeps no fields of its own.
        /// </summary>
        public InventoryMoveEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new InventoryMoveEventLineRuleCollection is created without the company file, and
            // only its Rules are handed to AddBusinessRules after the base has been set up.
            AddBusinessRules(new InventoryMoveEventLineRuleCollection().Rules);
        }
    }
}
