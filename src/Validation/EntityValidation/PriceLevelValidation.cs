using System;
using System.Linq;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework;

using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Price levels must each hold their own index and have names that differ regardless of case.
    /// </summary>
    public static class PriceLevelValidation
    {
        #region Duplicate Price Level Test
        /// <summary>
        /// Prevent duplicate lines
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static Boolean DuplicatePriceLevelTest(Object businessObject, BusinessRuleArgs e)
        {
            bool toReturn = true;
            IPriceLevel priceLevel = (IPriceLevel)businessObject;

            // Try and find a conflict
            IPriceLevel conflictingPriceLevel = e
               .CompanyFile
               .Application
               .CreateService<IPriceLevelService>(e.CompanyFile)
               .GetPriceLevelByIndex(priceLevel.Index);

            // If we found one, but it's not us then product error.
            if (conflictingPriceLevel != null && priceLevel.Id != conflictingPriceLevel.Id)
            {
                // Another price level already uses this index; the one with the same Id is the
                // record itself.
                e.Result.Code = ValidationCodes.DuplicatedPriceLevelError;
                toReturn = false;
            }

            return toReturn;
        }
        #endregion

        #region Validate Unique Name
        /// <summary>
        /// Validate unique Name, Search name in other price levels before updating
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static Boolean NameInUsePriceLevelTest(Object businessObject, BusinessRuleArgs e)
        {
            // Every price level is loaded and filtered in memory, so the cost grows with the
            // number of price levels.
            bool toReturn = true;
            IPriceLevel priceLevel = (IPriceLevel)businessObject;

            // Retrieve a count of other price level names with the same name.
            int count = e.CompanyFile.Application.CreateService<IPriceLevelService>(e.CompanyFile).GetAllItems()
                .Where(l => string.Compare(l.Name, priceLevel.Name, true) == 0 && l.Id != priceLevel.Id)
                .Count();

            // The number of results should never be greater than zero.
            if (count > 0)
            {
                // "Retail" and "retail" on two price levels count as a clash.
                e.Result.Code = ValidationCodes.DuplicatedPriceLevelNameError;
                toReturn = false;
            }

            return toReturn;
        }
        #endregion

    }
}
