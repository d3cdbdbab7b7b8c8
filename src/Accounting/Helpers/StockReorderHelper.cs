/*
 * Computes how much stock to reorder so the projected level reaches a minimum, rounded up to whole
 * batches of the default order quantity. Non-positive unit sizes and order quantities are replaced
 * with 1 first, which also keeps the final divisor above zero.
 */
using System;

namespace VALNEVIK.Huxley.Services.Accounting.Helpers
{
    internal class StockReorderHelper
    {

        #region Public Methods

        /// <summary>
        /// Example: minimum 20, on hand 5, 2 on order at 3 items per buying unit, 1 committed at 2
        /// per selling unit, default 4: forecast 5+6-2=9, shortfall 11, 11/(4*3) rounds up to 1
        /// batch, returning 4.
        /// </summary>
        public static decimal GetReorderQuantity(decimal minimumLevelRestockingAmount, decimal quantityOnHand,
                                                 decimal quantityOnOrder,
                                                 decimal numberOfItemsPerBuyingUnit, decimal quantityCommittedToSales,
                                                 decimal numberofItemsPerSellingUnit, decimal defaultOrderQuantity)
        {
            numberofItemsPerSellingUnit  = MassageNumberofItemsPerSellingUnit(numberofItemsPerSellingUnit);
            numberOfItemsPerBuyingUnit   = MassageNumberOfItemsPerBuyingUnit(numberOfItemsPerBuyingUnit);
            defaultOrderQuantity         = MassageDefaultOrderQuantity(defaultOrderQuantity);

            decimal forecastQuantityOnHand = quantityOnHand + (quantityOnOrder * numberOfItemsPerBuyingUnit)
                                             - (quantityCommittedToSales*numberofItemsPerSellingUnit);

            decimal amountToRestock = minimumLevelRestockingAmount - forecastQuantityOnHand;

            // A forecast at or above the minimum returns 0, since Ceiling of 0 is 0.
            if (amountToRestock < 0M)
            {
                amountToRestock = 0M;
            }

            return Math.Ceiling(amountToRestock/(defaultOrderQuantity*numberOfItemsPerBuyingUnit))*
                   defaultOrderQuantity;
        }

        #endregion


        #region Utility Methods

        /// <summary>
        /// All three massage methods share one rule: zero or negative becomes 1, anything else
        /// passes through unchanged, fractions included.
        /// </summary>
        private static decimal MassageDefaultOrderQuantity(decimal defaultOrderQuantity)
        {
            if (defaultOrderQuantity <= 0M)
            {
                defaultOrderQuantity = 1;
            }

            return defaultOrderQuantity;
        }

        private static decimal MassageNumberOfItemsPerBuyingUnit(decimal numberOfItemsPerBuyingUnit)
        {
            if (numberOfItemsPerBuyingUnit <= 0M)
            {
                numberOfItemsPerBuyingUnit = 1;
            }

            return numberOfItemsPerBuyingUnit;
        }

        private static decimal MassageNumberofItemsPerSellingUnit(decimal numberofItemsPerSellingUnit)
        {
            if (numberofItemsPerSellingUnit <= 0M)
            {
                numberofItemsPerSellingUnit = 1;
            }

            return numberofItemsPerSellingUnit;
        }

        #endregion
    }
}
